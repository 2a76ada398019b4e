/*
 * Code-behind for the mitigation lookup control. ASP.NET binds each protected field to the control
 * with the same ID, including gMitigation, NavBar and btnSelect, which MitigationLookupApplet
 * finds by name to enable multi-select or to hide the select button. Page_Load is empty, so the
 * control adds no behaviour of its own.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class Mitigation_Lookup : System.Web.UI.UserControl
	{
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
        protected Welririx.UI.Web.Controls.EditBox EBMitigation;
        protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcMitigationKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
        protected Welririx.UI.Web.Controls.GridColumn gcDate;
        protected Welririx.UI.Web.Controls.GridColumn gcFormula;
        protected Welririx.UI.Web.Controls.GridColumn gcMethod;
        protected Welririx.UI.Web.Controls.GridColumn gcValue;
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
		/// <summary>
		/// The lookup applet reads the Mitigation.MitigationKey cell of each selected row in this
		/// grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gMitigation;
		protected Welririx.UI.Web.Controls.SearchGridLayout sglMitigation;

		private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
        /// Load event fires.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #region Web Form Designer generated code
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
