/*
 * Declares the controls of the asset risk lookup user control so the page framework can bind them
 * by name. AssetRiskLookupApplet finds NavBar, btnSelect, gAssetRisk and the failure, rating and
 * asset type boxes by these names, so the field names must stay in step with the names the applet
 * searches for.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Risk.Mgmt;

namespace Welririx.AssetManagement.Risk.Mgmt 
{
	public class AssetRisk_Lookup : System.Web.UI.UserControl
	{
		#region Controls
		protected Welririx.UI.Web.Controls.SearchGridLayout sglAssetRisk;
		protected Welririx.UI.Web.Controls.GroupBox gbAssetRisk;
		protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
		protected Welririx.UI.Web.Controls.EditBox EBRiskBook;
		protected Welririx.UI.Web.Controls.EditBox EBAssetID;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFailure;
		protected Welririx.UI.Web.Controls.DropDownBox ddbRating;
		/// <summary>
		/// This is the grid whose selected rows supply AssetRiskKey values in OnSelect and whose
		/// columns lose their Zoom settings in lookup mode.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gAssetRisk;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetRiskKey;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetKey;
		protected Welririx.UI.Web.Controls.GridColumn gcUnitID;
		protected Welririx.UI.Web.Controls.GridColumn gcHighFailDefn;
		protected Welririx.UI.Web.Controls.GridColumn gcTotalRiskScore;
		protected Welririx.UI.Web.Controls.GridColumn gcCompleted;
		protected Welririx.UI.Web.Controls.GridColumn gcUseRisk;
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
		#endregion
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		// Get/Set properties
		public Welririx.UI.Web.Controls.DropDownBox dDBAssetType
		{
			// Lets outside code read the asset type drop-down or swap in another control.
			get {return ddbAssetType;}
			set {ddbAssetType = value;}
		}
		
		
		


		#region Web Form Designer generated code

		/// <summary>
		/// Page_Load is attached during Init, ahead of the Load event it handles.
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
