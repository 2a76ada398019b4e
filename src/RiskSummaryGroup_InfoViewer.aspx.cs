namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using System.Web;
  using System.Web.UI;
  using Welririx.UI.Web.Controls;

  /// <summary>
  /// Summary description for RiskSummaryGroup.
  /// </summary>
  public class RiskSummaryGroup_InfoViewer : InfoViewerPage
  {
    #region Controls
    protected NavigationBar NavBar;
    protected Button butAction;
    protected Button btnSave;
    protected Button btnSpace;
    protected Button btnClose;
    protected GroupArea GASummaryGroup_Info;
    protected EditBox ebName;
    protected EditBox EBDescription;
    protected EditBox ebType;
    /// <summary>
    /// The name ebRiskHistoy must match _CONTROL_EDITBOX_HIST in the applet, which shows this box
    /// only for History groups.
    /// </summary>
    protected EditBox ebRiskHistoy;
    protected Grid gMatrix;
    protected GridColumn gcGroupKey;
    protected GridColumn gcName;
    protected GridColumn gcDesc;
    /// <summary>
    /// These must match the first two columns of the table OnBuildMatrix fills. The criticality
    /// columns are added at run time.
    /// </summary>
    protected GridColumn gcPoFDescriptionKey;
    protected GridColumn gcPoFDescriptionName;
    /// <summary>
    /// Set by OnBuildMatrix to the unit of the matrix values.
    /// </summary>
    protected EditBox EBMatrixUOM;
    #endregion

    #region Events
    private void Page_Load(object sender, System.EventArgs e)
    {
      HeaderTitle = "Risk Summary Group InfoViewer";
    }
    #endregion

    #region Overrides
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
    
    #region Required Stuff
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
