using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Preference;
using Welririx.UI.Data.Binding;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// ASCX page to update and edit a RiskEventCoF's details.
	/// </summary>
	public class RiskEventCoF_Popup : Page
	{
		#region Controls

		/// <summary>
		/// Nothing in this class assigns or reads these control fields, and Page_Load is empty, so
		/// the page's behaviour comes from its markup and base class.
		/// </summary>
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea GACoFTypeRating;
		protected EditBox EBCoFType;
		protected EditBox EBDescription;
		protected EditBox EBDefaultValue;
		protected EditBox ebMethod;
		protected DropDownBox ddbRating;

		#endregion

		#region Event Handlers

		/// <summary>
		/// When the page loads, it will handle all the 
		/// set up and preparation work that's needed before the page can be viewed
		/// </summary>
		/// <param name="sender">An Object type parameter that tells you which Object raised the event that calls this Object.</param>
		/// <param name="e">An EventArgs type parameter that contains the event data.</param>
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Event handler called when the page is initialising
		/// </summary>
		/// <param name="e">EventArgs eventargs synthax</param>
		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so the header title is set and
			// Page_Load is attached to Load before the base class does its own initialisation.
			InitializeComponent();
			base.OnInit( e );
		}

		#endregion

		#region Form Designer Stuff

        /// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// The special method InitializeComponent() gets automatically changed every time
		///  you modify the layout of the page with the HTML designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Risk Event Type's Consequence of Failure Type Rating";
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

	}//End of Class RiskEventCoF_Popup
}
