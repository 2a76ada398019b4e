/*
 * Holds the control fields of the consequence-of-failure group search control, whose file name
 * matches the path CoFGroupLookupApplet loads. The page framework fills these fields by name, and
 * the only code here wires an empty Page_Load during OnInit.
 */
using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt 
{
	public class CoFGroup_Lookup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBCoFGroup;
		protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
		protected Welririx.UI.Web.Controls.GridColumn gcCoFGroupey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcDate;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
		/// <summary>
		/// Two grids and a SearchGridLayout are declared here, but the shown code reads none of
		/// them.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gAnalysis;
		protected Welririx.UI.Web.Controls.Grid gCoFGroup;
		protected Welririx.UI.Web.Controls.SearchGridLayout sglNeedsAnalysis;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		
		/// <summary>
		/// Page_Load is attached during Init, before the Load event it handles is raised.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
