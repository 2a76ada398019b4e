/*
 * Code-behind for the risk history search control. It declares the search layout, the filter edit
 * boxes, the gRiskHistory grid with its columns and the navigation buttons as protected fields.
 * The lookup applet finds NavBar, btnSelect, btnAction and gRiskHistory by these IDs and
 * dereferences them, so renaming them in the markup breaks that applet. The control itself only
 * wires an empty Load handler.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{

    public class RiskHistory_Lookup : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.SearchGridLayout sglRiskHistory;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox EBRiskHistory;
        protected Welririx.UI.Web.Controls.EditBox EBDescription;
        protected Welririx.UI.Web.Controls.EditBox ebDate;
        /// <summary>
        /// The lookup applet switches this grid to multi-select at runtime when it runs as a child
        /// lookup.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gRiskHistory;
        protected Welririx.UI.Web.Controls.GridColumn gcRiskHistoryKey;
        protected Welririx.UI.Web.Controls.GridColumn gcName;
        protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcDate;
        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
        protected Welririx.UI.Web.Controls.Button btnSelect;
        protected Welririx.UI.Web.Controls.Button btnAction;
        protected Welririx.UI.Web.Controls.Button btnSearch;
        protected Welririx.UI.Web.Controls.Button btnPrint;
        protected Welririx.UI.Web.Controls.Button btnSpace;
        protected Welririx.UI.Web.Controls.Button btnClear;
        protected Welririx.UI.Web.Controls.Button btnClose;



        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent registers the Load handler before base initialization runs.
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

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }

}
