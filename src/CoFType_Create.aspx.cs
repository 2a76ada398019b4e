/*
 * Code-behind for the page that creates a consequence-of-failure type. It declares the controls
 * that the page markup binds by name: the navigation bar, buttons, edit boxes, method drop-down
 * and item grid with its columns. OnInit sets the header title and attaches the empty Load handler
 * before the base initialization runs.
 */
using System;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.CMS.ServerApplication;
using Welririx.CMS;
using Welririx.Core.EnumeratedTypes;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class CoFType_Create : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NavBar;
        protected Welririx.UI.Web.Controls.Button btnSave;
        protected Welririx.UI.Web.Controls.Button btnSpace;
        protected Welririx.UI.Web.Controls.Button btnClose;
        protected Welririx.UI.Web.Controls.GroupArea GACoFType_Create;
        protected Welririx.UI.Web.Controls.EditBox EBCoFType;
        protected Welririx.UI.Web.Controls.EditBox EBDescription;
        protected Welririx.UI.Web.Controls.EditBox EBFormula;
        protected Welririx.UI.Web.Controls.EditBox EBDefaultValue;
        protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
        protected Welririx.UI.Web.Controls.Grid gCoFTypeItem;
        protected Welririx.UI.Web.Controls.GridColumn gcName;
        protected Welririx.UI.Web.Controls.GridColumn gcValue;
        protected Welririx.UI.Web.Controls.GridColumn gcCoFTypeItemKey;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit, so the title and Load handler are set
            // before the base page initializes.
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Sets the fixed English header title and subscribes Page_Load to the Load event.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "Create Consequence of Failure Type";
            this.Load += new System.EventHandler(this.Page_Load);
        }
      
    }
}
