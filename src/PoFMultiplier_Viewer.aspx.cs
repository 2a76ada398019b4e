/*
 * Code-behind for the PoF multiplier viewer page. It holds ASP.NET fields for the page's controls
 * and sets the header title. The IDs EBFormula, EBValue, ddbMethod and gAssetGroups match the
 * names the create applet reads or toggles.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
	using Welririx.Core;
	using Welririx.DAL;
	using Welririx.UI.Web.Controls;

	public class PoFMultiplier_Viewer : InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.GroupBox gbPoFMulti;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBPoFMultiplier;
		protected Welririx.UI.Web.Controls.EditBox EBFormula;
		protected Welririx.UI.Web.Controls.EditBox EBValue;
		/// <summary>
		/// The create applet reads this dropdown's value and parses it as the multiplier method.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcGroupKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDesc;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.Grid gAssetGroups;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Runs InitializeComponent, which sets the header title and wires Load, before the base
		/// OnInit.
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
			base.HeaderTitle="Probability of Failure Multiplier InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
