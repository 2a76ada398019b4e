using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core.DataAccess;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Utility;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for RiskSummaryGroup_Create.
	/// </summary>
	public class RiskSummaryGroup_Create : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field binds to the markup control with the same ID; renaming one here or in the
		/// markup breaks that binding.
		/// </summary>
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea GASummaryGroup_Create;
		protected EditBox ebName;
		protected EditBox EBDescription;
		protected EditBox ebRiskHistoy;
		protected DropDownBox ddbMethod;
		protected Grid gAssetGroups;
		protected GridColumn gcGroupKey;
		protected GridColumn gcName;
		protected GridColumn gcDesc;
	
		
		/// <summary>
		/// This runs only because InitializeComponent subscribes it to Load.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Keep InitializeComponent before base.OnInit so HeaderTitle is assigned before the base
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
            HeaderTitle = "Create Risk Summary Group";
			this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
