namespace Welririx.AssetManagement.Risk.Mgmt 
{
  #region Welririx.AssetManagement.Risk.Mgmt.Mitigation_Create
  using System;
  using System.Web;
  using System.ComponentModel;

  using Welririx.Core;
  using Welririx.Core.Logging;
  using Welririx.Core.Zoning;

  using Welririx.UI.Web;
  using Welririx.UI.Web.Page;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Controls;
	
	#region Mitigation_Create

	/// <summary>
	/// Methods for Mitigation_Create
	/// </summary>
	public class Mitigation_Create : Page
	{
		#region Variables

    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.GroupArea GAMitigation_Create;
    protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
    protected Welririx.UI.Web.Controls.EditBox EBMitigation;
    protected Welririx.UI.Web.Controls.EditBox EBFormula;
    protected Welririx.UI.Web.Controls.Grid gAssetGroups;
		protected void Page_Load(object sender, System.EventArgs e)
		{
    }

		#endregion Variables

    #region Control Event Handlers
		/// <summary>
		/// InitializeComponent runs first, so the header title and Load handler are in place when
		/// base.OnInit runs.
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
      base.HeaderTitle = "Create Mitigation";

			this.Load += new System.EventHandler(this.Page_Load);
    }
		#endregion
	}
	#endregion Mitigation_Create
  #endregion
}
