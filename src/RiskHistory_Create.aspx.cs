namespace Welririx.AssetManagement.Risk.Mgmt
{

    public class RiskHistory_Create : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Each field name must match its control ID for ASP.NET to assign it.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
        protected Welririx.UI.Web.Controls.Button btnSave;
        protected Welririx.UI.Web.Controls.Button btnSpace;
        protected Welririx.UI.Web.Controls.Button btnClose;
        protected Welririx.UI.Web.Controls.GroupArea GARiskHistory_Create;
        protected Welririx.UI.Web.Controls.EditBox ebName;
        protected Welririx.UI.Web.Controls.EditBox EBDescription;
        protected Welririx.UI.Web.Controls.EditBox ebHistoyDate;
        protected Welririx.UI.Web.Controls.Grid gAssetGroups;
        protected Welririx.UI.Web.Controls.GridColumn gcGroupKey;
        protected Welririx.UI.Web.Controls.GridColumn gcName;
        protected Welririx.UI.Web.Controls.GridColumn gcDesc;

        #region Web Form Designer generated code
        /// <summary>
        /// Calling InitializeComponent first sets the header title and subscribes Page_Load before
        /// the base page's own initialization runs.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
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
            base.HeaderTitle = "Create Risk History";
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Does nothing yet, so a load or postback leaves the form fields unchanged.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }

}
