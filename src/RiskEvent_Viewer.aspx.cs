using System;
using Welririx.Core;
using Welririx.UI.Data.Binding;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// ASCX page to view a RiskEvent's details.
	/// </summary>
	public class RiskEvent_Viewer : InfoViewerPage
	{
		#region Controls

		/// <summary>
		/// ASP.NET assigns these protected fields from the markup by control ID, so each name must
		/// match its ID.
		/// </summary>
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupBox bgRiskEventType;
		protected EditBox EBFailureDefinition;
		protected EditBox EBPoFType;
		protected EditBox EBPoFFormula;
		protected EditBox EBPoFNA;
		protected EditBox EBPoFMulti;
		protected EditBox EBCoFMulti;
		protected DropDownBox ddPoFRating;
		protected EditBox EBCoFGroup;
		protected Grid gCoFType;
		protected GridColumn gcCoFTypeKey;
		protected GridColumn gcMethod;
		protected GridColumn gcFormula;
		protected GridColumn gcCoFRatingKey;
		protected GridColumn gcCoFRating;
		protected GridColumn gcCoFRatingValue;
		protected DropDownBox ddbMethod;
		protected Grid gMitigations;
		protected EditBox EBPoFValue;
		protected EditBox ebTotalPoF;
		protected EditBox ebPoFDescription;
		protected EditBox EBCofValue;
		protected EditBox ebTotalCoF;
		protected EditBox ebCriticality;
		protected EditBox ebMaximumRiskScore;
		protected EditBox ebMitScore;
		protected EditBox ebRiskScore;
		protected EditBox ebRiskCost;
		protected EditBox ebRiskRating;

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
			// InitializeComponent sets the header title and subscribes Page_Load before
			// base.OnInit runs, so the title is already in place during the base page's
			// initialisation.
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
			//Set Page Title
			this.HeaderTitle = "Risk Event InfoViewer";
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

	}//End of Class RiskEvent_Viewer
}
