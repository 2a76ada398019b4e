namespace Welririx.AssetManagement.Risk.Mgmt 
{
  #region CriticalityApplet

  using System;
  using System.Web;
  using System.ComponentModel;
  
  using Welririx.Core;
  using Welririx.Core.Zoning;
  using Welririx.Core.Cultures;
  using Welririx.Core.Logging;
  using Welririx.Core.Scripting;
  using Welririx.Core.Formatting;
  using Welririx.Core.Scripting.CustomLogic;
  using Welririx.Core.ServerApplication;
  using Welririx.Core.Business.Collection;

  using Welririx.Core.Data;
  using Welririx.Core.Data.Query;
  using Welririx.Core.Data.Paging;
  using Welririx.Core.Data.Persistence;

  using Welririx.UI.Web;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Controls;
  using Welririx.UI.Web.Alm.ProcessFlow;

  using Welririx.IntegrationFramework;

  using Welririx.AssetManagement.Risk.Mgmt;
  using Welririx.AssetManagement.FieldCollection;

/// <summary>
/// Methods for CriticalityApplet
/// </summary>
public class CriticalityApplet : Welririx.UI.Web.VisualApplet
{
  #region Methods

  #region Local Declarations

  /// <summary>
  /// Criticality Object
  /// </summary>
  protected const string _CRITICALITY = "Criticality";

  /// <summary>
  /// Collection of Criticalitys
  /// </summary>
  protected const string _CRITICALITIES = "CriticalityCollection";

  /// <summary>
  /// Criticality Component
  /// </summary>
  protected const string _COMPONENT_CRITICALITY = "Welririx.AssetManagement.Risk.Mgmt.Criticality";

  /// <summary>
  /// Criticalitys Component
  /// </summary>
  protected const string _COMPONENT_CRITICALITIES = "Welririx.AssetManagement.Risk.Mgmt.CriticalityCollection";

  /// <summary>
  /// the main criticality page
  /// </summary>
  protected const string _PAGE = "/Configuration/CriticalityConfig.aspx";

    #endregion Local Declarations

    #region SetDefaultValues

    /// <summary>
    /// Sets the initial values for the applet
    /// </summary>
    /// <returns>Success/Failure</returns>
    protected override Result SetDefaultValues()
    {
      // Base defaults run first so that CompList exists before the criticality components are
      // registered in it.
      Result results = base.SetDefaultValues();

      if (CompList != null)
      {
        //--- Create the Criticalitys collection
        ICriticalityCollection xCriticalitys = (ICriticalityCollection)NewComponent(_COMPONENT_CRITICALITIES);
        // NewComponent may return null. The collection is then not registered, and InitialLoad
        // skips loading it.
        if(xCriticalitys != null)
        {
          // With paging off, the whole list loads in one pass. MaxRecords caps that single load at
          // the system unpaged-lookup limit.
          xCriticalitys.AutoPage = false;
          xCriticalitys.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;
          CompList.Add(xCriticalitys, _CRITICALITIES);
        }

        // This single Criticality component backs the edit form. OnSaveCriticality looks it up by
        // _CRITICALITY.
        ICriticality xCriticality = (ICriticality)NewComponent(_COMPONENT_CRITICALITY);
        if (xCriticality != null)
          CompList.Add(xCriticality, _CRITICALITY);
      }

      return results;
    }
    #endregion SetDefaultValues

    #region InitView

    /// <summary>
    /// Open a blank viewer page
    /// </summary>
    /// <returns>Result</returns>
    public override Result InitView()
    {
      Result results = Result.Success;

      //--- Let the standard handle it all.
      results += base.InitView();

      // The config page is set only when the base view initialised successfully.
      if (results.IsSuccess)
        results += base.SetViewPage(PagePath + _PAGE);

      return results;
    }
    #endregion InitView

    #region InitialLoad

    /// <summary>
    /// Load the applet component(s)
    /// </summary>
    /// <returns>Success/Failure</returns>
    protected override Result InitialLoad()
    {
      Result results = Result.Success;
      try
      {
        ICriticalityCollection xCriticalitys = (ICriticalityCollection)CompList.GetByID(_CRITICALITIES);
        if (xCriticalitys != null)
        {
          // The collection loads only when it is empty, so rows already held are not loaded again
          // on a later InitialLoad.
          if (xCriticalitys.Count == 0)
          {
            results += xCriticalitys.Load();
          }
        }
        
        // The base load runs after the collection load, and both results are combined.
        results += base.InitialLoad();
      }
      catch (Exception ex)
      {
        // Exceptions are shown to the user, not rethrown. The returned result then holds only what
        // was added before the throw.
        OpenErrorBox(ex);
      }

      return results;
    }

    #endregion InitialLoad

    #region CleanUpStateSettings

    /// <summary>
    /// Cleanup State settings
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      //---clear out the session variables on close
      ClearStateValue("CurrentPage");
    }
    #endregion CleanUpStateSettings

    #endregion Methods

    #region Event Handlers

    #region Close
    /// <summary>
    /// Click event for the Cancel button.
    /// 
    /// Close the View.
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result Close()
    {
      Result results = Result.Success;
      // The view is flagged clean before CloseView runs.
      IsClean = true;
      results = CloseView();
      return results;
    }
    #endregion Close

    #region OnSaveCriticality
    /// <summary>
    /// Save clicked
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnSaveCriticality()
    {
      Result results = Result.Success;

      // A failed page validation adds nothing and still returns Success. Only Add changes results.
      bool passedTest = true;

      ICriticality xCriticality = (ICriticality)CompList.GetByID(_CRITICALITY);

      if (xCriticality != null)
      {
        //---Execute the local validation the form.
        if (!ValidatePageControls())
        {
          passedTest = false;
        }

        if (passedTest)
        {
          // Set before Add so the recursive collection processing applies to this save.
          xCriticality.ProcessCollectionsRecursively = true;

          // The save always calls Add, never Update, so each save creates a new record.
          results = xCriticality.Add();

          //--- go back to the default content panel
          if (results.IsSuccess)
          {
            // CleanUpStateSettings clears this same "CurrentPage" key when the applet closes.
            SaveStateValue("CurrentPage", "Criticality.aspx");
            results += SetViewPage(PagePath + _PAGE);
          }
        }
      }
      return results;
    }
    #endregion OnSaveCriticality

    #region OnRowChange
    /// <summary>
    /// called when Criticalitys grid's OnChangeRow event fires
    /// </summary>
    public Result OnRowChange()
    {
      Result results = Result.Success;

      return results;
    }
    #endregion OnRowChange

    #region Open_Infoviewer
    /// <summary>
    /// Load the Criticality viewer at the selected Criticality
    /// </summary>
    /// <returns>Success or Failure</returns>
    public Result OpenInfoviewer()
    {
      Result results = Result.Success;

      ICriticality xCriticality = (ICriticality)CompList.GetByID(_CRITICALITY);
      if (xCriticality == null)
      {
        return results;
      }

      return results;
    }
    #endregion Open_Infoviewer

      #endregion Event Handlers
    }
  #endregion CriticalityApplet
}
