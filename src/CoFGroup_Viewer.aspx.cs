using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for CoFGroup_Viewer.
	/// </summary>
	public class CoFGroup_Viewer: Welririx.UI.Web.Controls.InfoViewerPage
	{
		//Controls
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		/// <summary>
		/// These protected fields are matched to controls in the page markup by name. Renaming one
		/// here without changing the markup leaves that field unbound.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox EBCoFGroup;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
		/// <summary>
		/// The grid columns below must stay in step with the columns declared for each grid in the
		/// markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gCoFType;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcDefaultValue;
		protected Welririx.UI.Web.Controls.GridColumn gcCoFTypeKey;
		protected Welririx.UI.Web.Controls.Grid gAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcUnitType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeature;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetCoFGroupKey;
		protected Welririx.UI.Web.Controls.GroupBox gbCoFType;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that the title and Load handler are already set
			// when the base page initializes.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Consequence of Failure Group InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
