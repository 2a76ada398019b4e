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
  ///		Summary description for RiskSummaryGroup_Lookup.
  /// </summary>
  public class RiskSummaryGroup_Lookup : System.Web.UI.UserControl  
  {
    #region Controls
    protected Welririx.UI.Web.Controls.SearchGridLayout sglSummaryGroup;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    protected Welririx.UI.Web.Controls.EditBox EBSummaryGroup;
    protected Welririx.UI.Web.Controls.EditBox EBDescription;
    protected Welririx.UI.Web.Controls.EditBox ebDate;
    /// <summary>
    /// The applet finds this grid and NavBar by these names. Lookup mode turns on multiselect here
    /// and clears the column zooms.
    /// </summary>
    protected Welririx.UI.Web.Controls.Grid gSummaryGroup;
    protected Welririx.UI.Web.Controls.GridColumn gcSummaryGroupKey;
    protected Welririx.UI.Web.Controls.GridColumn gcName;
    protected Welririx.UI.Web.Controls.GridColumn gcDescription;
    protected Welririx.UI.Web.Controls.GridColumn gcDate;
    protected Welririx.UI.Web.Controls.NavigationBar NavBar;
    /// <summary>
    /// The applet's InitialLoad hides btnSelect on the search page and btnAction in lookup mode.
    /// Renaming either button breaks that step.
    /// </summary>
    protected Welririx.UI.Web.Controls.Button btnSelect;
    protected Welririx.UI.Web.Controls.Button btnAction;
    protected Welririx.UI.Web.Controls.Button btnSearch;
    protected Welririx.UI.Web.Controls.Button btnPrint;
    protected Welririx.UI.Web.Controls.Button btnSpace;
    protected Welririx.UI.Web.Controls.Button btnClear;
    protected Welririx.UI.Web.Controls.Button btnClose;
    #endregion

    #region Events
    /// <summary>
    /// Left empty; the applet sets up the controls.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }
    #endregion

    #region Other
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
