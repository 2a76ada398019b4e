namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using System.ComponentModel;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Welririx.Core;
  using UILib=Welririx.UI.Web;
  using UIControls=Welririx.UI.Web.Controls;


  /// <summary>
  ///		Summary description for GenerateRiskHistory_TaskManager.
  /// </summary>
  public class GenerateRiskHistory_TaskManager : System.Web.UI.UserControl  
  {
    #region Events
    /// <summary>
    /// Attached to Load by InitializeComponent. It is empty, so page load adds no behaviour here.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
    }
    #endregion

    #region Others
    /// <summary>
    /// OnInit
    /// The OnInit method is called when the page is created.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is reqired by the Web Forms Designer
      //
      InitializeComponent();
      // InitializeComponent runs first, so Page_Load is attached before base.OnInit raises the
      // Init event.
      base.OnInit(e);
    }
    #endregion

    #region Required Stuffish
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
