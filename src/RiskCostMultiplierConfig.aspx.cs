/*
 * Code-behind for the risk cost multiplier page: it sets the header title during init, hooks an
 * empty Page_Load, and exposes the unit rate edit box to other code through RateBox.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class RiskCostMultiplierConfig : UI.Web.Controls.Page
    {
      protected UI.Web.Controls.NavigationBar NavBar;
      protected UI.Web.Controls.Button btnSave;
      protected UI.Web.Controls.Button btnSpace;
      protected UI.Web.Controls.Button btnClose;
      protected UI.Web.Controls.GroupArea GARiskCostMultiplier;
      protected UI.Web.Controls.EditBox EBUnitRate;
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the title and Load handler are set
        /// before the base page's own init handling.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "Risk Cost Multiplier";
            this.Load += new System.EventHandler(this.Page_Load);
        }


        public UI.Web.Controls.EditBox RateBox
        {
            get
            {
                return EBUnitRate;
            }		
        }
    }
}
