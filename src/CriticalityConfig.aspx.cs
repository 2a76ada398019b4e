namespace Welririx.AssetManagement.Risk.Mgmt 
{
  #region Welririx.AssetManagement.Risk.Mgmt.CriticalityConfig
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
	
	#region CriticalityConfig

	/// <summary>
	/// Methods for CriticalityConfig
	/// </summary>
	public class CriticalityConfig : Page
	{
		#region Variables

    protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
    protected Welririx.UI.Web.Controls.EditBox ebDescription;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.GroupArea GACriticality;
    protected Welririx.UI.Web.Controls.Grid gCriticality;
    protected Welririx.UI.Web.Controls.Button button3;
		/// <summary>
		/// Wired to Load in InitializeComponent. It does nothing at present.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
    }

		#endregion Variables

    #region Control Event Handlers
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the header title and the Load
			// handler are set before the base page initialises.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      base.HeaderTitle = "Criticality";

			this.Load += new System.EventHandler(this.Page_Load);
    }
		#endregion
	}
	#endregion CriticalityConfig
  #endregion
}
