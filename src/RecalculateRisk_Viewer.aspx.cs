using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	///		Summary description for RecalculateRisk_Viewer.
	/// </summary>
	public class RecalculateRisk_Viewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// ASP.NET binds these fields to the markup controls whose IDs match, so renaming a field
		/// means renaming its control too.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnRecalculateNow;
		protected Welririx.UI.Web.Controls.Button btnSchedule;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.GroupArea GARecalculateRisk;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
		protected Welririx.UI.Web.Controls.Button butAddAssetType;
		protected Welririx.UI.Web.Controls.Button butDeleteCriteria;
		protected Welririx.UI.Web.Controls.Grid gCriteria;
		protected Welririx.UI.Web.Controls.GridColumn gcRecalRiskCritKey;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDesc;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs first, so HeaderTitle and the Load handler are already set
			// when the base page's OnInit runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			base.HeaderTitle = "Recalculate Risk InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
