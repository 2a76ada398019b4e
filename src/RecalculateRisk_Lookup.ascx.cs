/*
 * Code-behind for the recalculate-risk lookup control. ASP.NET binds each protected field to the
 * markup control with the same ID, and OnInit hooks Page_Load onto Load.
 * RecalculateRiskLookupApplet supplies the behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    ///		Summary description for RecalculateRisk_Lookup.
    /// </summary>
    public class RecalculateRisk_Lookup : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.SearchGridLayout sglRecalculateRisk;
        protected Welririx.UI.Web.Controls.DropDownBox ddbSelectionType;
        protected Welririx.UI.Web.Controls.EditBox EBEffectiveDate;
        /// <summary>
        /// The applet finds this grid by the ID gRecalculateRisk. When the lookup is opened from a
        /// parent, it turns on multi-select and clears column zooms. It also reads the selected
        /// keys for delete and select, so the ID must not change.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gRecalculateRisk;
        protected Welririx.UI.Web.Controls.GridColumn gcRecalcRiskKey;
        protected Welririx.UI.Web.Controls.GridColumn gcDate;
        protected Welririx.UI.Web.Controls.GridColumn gcSelectionType;
        protected Welririx.UI.Web.Controls.GridColumn gcPercentComplete;
        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
        /// <summary>
        /// The applet hides this button, found through NavBar by this ID, when the lookup has no
        /// parent.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button btnSelect;
        protected Welririx.UI.Web.Controls.Button btnDelete;
        protected Welririx.UI.Web.Controls.Button btnSearch;
        protected Welririx.UI.Web.Controls.Button btnPrint;
        protected Welririx.UI.Web.Controls.Button btnSpace;
        protected Welririx.UI.Web.Controls.Button btnClear;
        protected Welririx.UI.Web.Controls.Button btnClose;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent runs first, so the Load handler is attached before base
            // initialization.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
