/*
 * Code-behind for the mitigation info viewer page. Its fields bind by ID to the page's edit boxes,
 * method drop-down and asset type and asset group grids, several of which share names with
 * controls the create applet addresses, such as EBFormula, EBDefaultValue, ddbMethod and
 * gAssetGroups. The page itself only sets a header title.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class Mitigation_Viewer: InfoViewerPage
	{

        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.EditBox EBMitigation;
        protected Welririx.UI.Web.Controls.EditBox EBDescription;
        protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
        protected Welririx.UI.Web.Controls.EditBox EBFormula;
        protected Welririx.UI.Web.Controls.EditBox EBDefaultValue;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.Grid gAssetType;
		protected Welririx.UI.Web.Controls.Grid gAssetGroups;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcUnitType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeature;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetMitigationKey;
		protected Welririx.UI.Web.Controls.GroupBox gbMitigation;

		private void Page_Load(object sender, System.EventArgs e)
            {
            }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Sets the header title before base.OnInit runs and wires up the empty Page_Load.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Mitigation InfoViewer";

            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
