using System;

using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class RiskEventType_Lookup : System.Web.UI.UserControl
	{
		protected SearchGridLayout sglRiskEventType;
		protected  Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected  Welririx.UI.Web.Controls.EditBox EBFailureDefinition;
		protected  Welririx.UI.Web.Controls.EditBox EBPoFType;
		protected  Welririx.UI.Web.Controls.EditBox EBCoFGroup;
		/// <summary>
		/// The applet finds this grid, "NavBar" and "btnSelect" by ID, so renaming them breaks the
		/// lookup.
		/// </summary>
		protected Grid gRiskEventType;
		/// <summary>
		/// The applet's OnSelect reads the "RiskEventTypeKey" cell of each selected row.
		/// </summary>
		protected GridColumn gcRiskEventTypeKey;
		protected GridColumn gcFailureDefinition;
		protected GridColumn gcPoFType;
		protected GridColumn gcCoFGroup;
		protected  Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;

		/// <summary>
		/// Left empty; nothing needs to run on Load.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Page_Load is wired up before the base Init runs.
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
