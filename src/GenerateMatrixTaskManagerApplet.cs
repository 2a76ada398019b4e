namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using Welririx.Core;
  using Welririx.Core.BatchProcessing;
  using Welririx.Core.Data;
  using Welririx.UI.Web;
  using UIControls=Welririx.UI.Web.Controls;

  /// <summary>
  /// Summary description for GenerateMatrixTaskManagerApplet.
  /// </summary>
  [Serializable]
  public class GenerateMatrixTaskManagerApplet : Welririx.UI.Web.ContainedVisualApplet, ITaskApplet
  {

    #region Declarations
    //Variable Declarations
    private string m_TaskConfigPageName = "GenerateMatrix_TaskManager.ascx";
    #endregion

    #region Constructor
    public GenerateMatrixTaskManagerApplet(){}
    #endregion

    #region Properties
    protected override string PageUrl
    {
      // For a PagePath of "Mgmt" this yields "Mgmt/TaskManager/GenerateMatrix_TaskManager.ascx",
      // the user control whose code-behind is GenerateMatrix_TaskManager.
      get{ return PagePath + "/TaskManager/" + TaskConfigPageName;}
    }

    public string TaskConfigPageName
    {
      // Read-only, and m_TaskConfigPageName is never reassigned in this class, so PageUrl always
      // ends with the same file name.
      get{ return m_TaskConfigPageName;}
    }

    public string TaskConfig
    {
      // The getter always returns an empty string and the setter discards its value, so nothing
      // assigned here is ever read back.
      get { return ""; }
      set
      {  }
    }
    #endregion

    #region Overrides
    #region CleanUpStateSettings

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
    }
    #endregion

    #region SetDefaultValues
    protected override Result SetDefaultValues()
    {
      Result res = base.SetDefaultValues();
      return res;
    }
    #endregion

    #region InitViewEx
    public override Result InitViewEx(object key, UIControls.UserControlContainer ucc)
    {
      Result res = Result.Success;
      res = base.InitViewEx(key, ucc);
      return res;
    }

    public override Result InitViewEx(object key, UIControls.UserControlContainer ucc, string sInspectionSource)
    {

      Result res = Result.Success;
      // Forwards to the two-argument base overload, so sInspectionSource is not passed on.
      res = base.InitViewEx(key, ucc);
      return res;
    }
    #endregion
    #endregion

    #region Other ITaskApplet Methods
    /// <summary>
    /// InitViewEx
    /// Called by the Task Creation Dialog to initialize the UI for this task.
    /// </summary>
    public Result InitViewEx(object key, string id, string sConfig)
    {
      // Returns success without using key, id or sConfig. Unlike the sInspectionSource overload,
      // this one never calls base.InitViewEx.
      Result res = Result.Success;
      return res;
    }

    public Result InitViewEx(object key, string id, string sConfig, string sInspectionSource)
    {
      Result res = Result.Success;
      // res is always Success at this point, so the base call always runs. Its Result is merged
      // into res with the += operator.
      if (res.IsSuccess)
      {
        res += base.InitViewEx(key, id);
      }
      return res;
    }

    public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
    {
      // taskKey is dropped, so this overload behaves exactly like the three-argument one,
      // including skipping base initialization.
      return InitViewEx(p_Key, p_Id, p_sConfig);
    }
    #endregion

    #region InitialLoad
    /// <summary>
    /// InitialLoad
    /// This function is called when the applet is loaded.  Typically this is
    /// called once, at the time of applet creation.  If your applet has multiple
    /// screens, this is called only when the applet is instantiated and not when
    /// you switch between screens.
    /// </summary>
    /// <returns>SUCCESS : the Result that represents the result of controlled</returns>
    protected override Result InitialLoad()
    {
      Result res = Result.Success;
      //In task manager it doesn't need to be loaded like an infoviewer
      // since there is no list component

      return res;
    }
    #endregion

    #region OnValidate
    public override Result OnValidate()
    {
      // Always returns success, so validation never blocks the task from being saved or run.
      Result res = Result.Success;   

      return res;
    }
    #endregion

    #region SetFieldValues
    /// <summary>
    /// SetFieldValues
    /// This function is called to transfer data from the BO to the control.
    /// </summary>
    /// <returns>SUCCESS : the Result that represents the result of controlled</returns>
    private Result SetFieldValues()
    {
      Result res = Result.Success;
      return res;
    }
    #endregion

    #region GetFieldValues
    private Result GetFieldValues()
    {
      Result res = Result.Success;
      return res;
    }
    #endregion	
		
    #region ViewMatchingSchedules
    public Result ViewMatchingSchedules()
    {
      Result res = Result.Success;
      return res;
    }
    #endregion

    #region Save
    /// <summary>
    /// SaveTaskInfo
    /// This function is called to handle any changes required after record insert.
    /// </summary>
    /// <returns>SUCCESS : the Result that represents the result of controlled</returns>
    public Result SaveTaskInfo()
    {
      Result res = Result.Success;
      return res;
    }
    #endregion
  }
}
