using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for RiskHistory_Viewer.
	/// </summary>
	public class RiskHistory_Viewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// ASP.NET fills these fields from the page markup, so each name must match its control ID
		/// exactly as spelled.
		/// </summary>
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea GARiskHistory_Viewer;
		protected EditBox ebName;
		protected EditBox EBDescription;
		protected EditBox ebHistoyDate;
		protected Grid gAssetGroups;
		protected GridColumn gcGroupKey;
		protected GridColumn gcName;
		protected GridColumn gcDesc;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// InitializeComponent runs first so the title and Load handler are set before the base
		/// page initializes.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
            base.HeaderTitle = "Risk History InfoViewer";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
