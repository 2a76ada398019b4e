/*
 * Code-behind for the PoF multiplier lookup user control. ASP.NET binds each protected field to
 * the markup control with the same ID, and the lookup applet reads the grid selection from the
 * control named gPoFMultiplier.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using Welririx.Core;
	using Welririx.DAL;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Services.Searching;

	public class PoFMultiplier_Lookup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.SearchGridLayout sglPoFMultiplier;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox EBPoFMultiplier;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
		/// <summary>
		/// The lookup applet finds the selected multiplier through this grid's name when deleting,
		/// so renaming the grid breaks that lookup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gPoFMultiplier;
		protected Welririx.UI.Web.Controls.GridColumn gcPoFMultiplierKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcFormula;
		protected Welririx.UI.Web.Controls.GridColumn gcMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcValue;
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;

		/// <summary>
		/// Wired to Load in InitializeComponent; nothing runs here when the control loads.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches the Load handler through InitializeComponent before the base initialization
		/// runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
