namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Welririx.UI.Web.Controls;
  using Core;
  using UILib = Welririx.UI.Web;
  using UIControls = Welririx.UI.Web.Controls;
  using UIEvents = Welririx.UI.Web.Events;

  /// <summary>
  ///		Summary description for GenerateMatrix_TaskManager.
  /// </summary>
  public class GenerateMatrix_TaskManager : System.Web.UI.UserControl
  {
    #region Events
    /// <summary>
    /// Wired to Load in InitializeComponent. It has no body, so loading this control does no work
    /// of its own.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
     	
    }
    #endregion

    #region Required Stuff
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is reqired by the Web Forms Designer
      //
      InitializeComponent();
      // InitializeComponent runs first, so Page_Load is attached before base.OnInit raises the
      // Init event and before Load can fire.
      base.OnInit(e);
    }		
		
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
  }
}
