namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;

	public class CoFType_Viewer : InfoViewerPage
	{
        /// <summary>
        /// Field names must match the control IDs in the page markup, or ASP.NET leaves them null.
        /// </summary>
        protected NavigationBar NavBar;
        protected Button btnSave;
        protected Button btnSpace;//navbar  spacer
        protected Button btnClose;
        protected GroupBox gbCoFType;
        protected EditBox EBCoFType;
        protected EditBox EBDescription;
        protected EditBox EBFormula;
        protected EditBox EBDefaultValue;
        protected DropDownBox ddbMethod;
        protected Grid gCoFTypeItem;
        protected GridColumn gcName;
        protected GridColumn gcValue;
        protected GridColumn gcCoFTypeItemKey;
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}


        /// <summary>
        /// InitializeComponent comes first, so HeaderTitle is already set and the Load handler
        /// attached when base.OnInit runs.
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
            this.HeaderTitle = "Consequence of Failure Type InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
