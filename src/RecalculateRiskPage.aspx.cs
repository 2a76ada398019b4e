/*
 * Code-behind for the asset-risk recalculation page. It declares the navigation bar, save and
 * close buttons, method and asset-type drop-downs, an add button and a criteria grid with its
 * columns as protected fields that match the controls in the markup. It holds no logic of its own:
 * initialization only sets the header title and wires an empty Load handler.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class RecalculateRiskPage : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
        protected Welririx.UI.Web.Controls.Button btnSave;
        protected Welririx.UI.Web.Controls.Button btnSpace;
        protected Welririx.UI.Web.Controls.Button btnClose;
        protected Welririx.UI.Web.Controls.GroupArea GARecalculateRisk_Create;
        protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
        protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
        protected Welririx.UI.Web.Controls.Button butAddAssetType;
        protected Welririx.UI.Web.Controls.Grid gCriteria;
        protected Welririx.UI.Web.Controls.GridColumn gcRecalRiskCritKey;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gcName;
        protected Welririx.UI.Web.Controls.GridColumn gcDesc;
        protected Welririx.UI.Web.Controls.Label lbZoom;

        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent runs first, so the header title and the Load handler are set
            // before the base page initializes.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            base.HeaderTitle = "Recalculate Asset Risk";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }

}
