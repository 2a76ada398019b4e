namespace Welririx.AssetManagement.Risk.Mgmt 
{
  #region LikelihoodApplet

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
/// Methods for LikelihoodApplet
/// </summary>
public class LikelihoodApplet : Welririx.UI.Web.VisualApplet
{
  #region Methods

  #region Local Declarations

  /// <summary>
  /// Likelihood Object
  /// </summary>
  protected const string _LIKELIHOOD = "Likelihood";

  /// <summary>
  /// Collection of Likelihoods
  /// </summary>
  protected const string _LIKELIHOODS = "LikelihoodCollection";

  /// <summary>
  /// Likelihood Component
  /// </summary>
  protected const string _COMPONENT_LIKELIHOOD = "Welririx.AssetManagement.Risk.Mgmt.Likelihood";

  /// <summary>
  /// Likelihoods Component
  /// </summary>
  protected const string _COMPONENT_LIKELIHOODS = "Welririx.AssetManagement.Risk.Mgmt.LikelihoodCollection";

  /// <summary>
  /// the main likelihood page
  /// </summary>
  protected const string _PAGE = "/Configuration/LikelihoodConfig.aspx";

    #endregion Local Declarations

    #region SetDefaultValues

    /// <summary>
    /// Sets the initial values for the applet
    /// </summary>
    /// <returns>Success/Failure</returns>
    protected override Result SetDefaultValues()
    {
      // Base defaults run first so that CompList exists before the likelihood components are
      // registered in it.
      Result results = base.SetDefaultValues();

      if (CompList != null)
      {
        //--- Create the Likelihoods collection
        ILikelihoodCollection xLikelihoods = (ILikelihoodCollection)NewComponent(_COMPONENT_LIKELIHOODS);
        // NewComponent may return null. The collection is then not registered, and InitialLoad
        // skips loading it.
        if(xLikelihoods != null)
        {
          // With paging off, the whole list loads in one pass. MaxRecords caps that single load at
          // the system unpaged-lookup limit.
          xLikelihoods.AutoPage = false;
          xLikelihoods.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;
          CompList.Add(xLikelihoods, _LIKELIHOODS);
        }

        // This single Likelihood component backs the edit form. OnSaveLikelihood looks it up by
        // _LIKELIHOOD.
        ILikelihood xLikelihood = (ILikelihood)NewComponent(_COMPONENT_LIKELIHOOD);
        if (xLikelihood != null)
          CompList.Add(xLikelihood, _LIKELIHOOD);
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
        ILikelihoodCollection xLikelihoods = (ILikelihoodCollection)CompList.GetByID(_LIKELIHOODS);
        if (xLikelihoods != null)
        {
          // The collection loads only when it is empty, so rows already held are not loaded again
          // on a later InitialLoad.
          if (xLikelihoods.Count == 0)
          {
            results += xLikelihoods.Load();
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

    #region OnSaveLikelihood
    /// <summary>
    /// Save clicked
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnSaveLikelihood()
    {
      Result results = Result.Success;

      // A failed page validation adds nothing and still returns Success. Only Add changes results.
      bool passedTest = true;

      ILikelihood xLikelihood = (ILikelihood)CompList.GetByID(_LIKELIHOOD);

      if (xLikelihood != null)
      {
        //---Execute the local validation the form.
        if (!ValidatePageControls())
        {
          passedTest = false;
        }

        if (passedTest)
        {
          // Set before Add so the recursive collection processing applies to this save.
          xLikelihood.ProcessCollectionsRecursively = true;

          // The save always calls Add, never Update, so each save creates a new record.
          results = xLikelihood.Add();

          //--- go back to the default content panel
          if (results.IsSuccess)
          {
            // CleanUpStateSettings clears this same "CurrentPage" key when the applet closes.
            SaveStateValue("CurrentPage", "Likelihood.aspx");
            results += SetViewPage(PagePath + _PAGE);
          }
        }
      }
      return results;
    }
    #endregion OnSaveLikelihood

    #region OnRowChange
    /// <summary>
    /// called when Likelihoods grid's OnChangeRow event fires
    /// </summary>
    public Result OnRowChange()
    {
      Result results = Result.Success;

      return results;
    }
    #endregion OnRowChange

    #region Open_Infoviewer
    /// <summary>
    /// Load the Likelihood viewer at the selected Likelihood
    /// </summary>
    /// <returns>Success or Failure</returns>
    public Result OpenInfoviewer()
    {
      Result results = Result.Success;

      ILikelihood xLikelihood = (ILikelihood)CompList.GetByID(_LIKELIHOOD);
      if (xLikelihood == null)
      {
        return results;
      }

      return results;
    }
    #endregion Open_Infoviewer

      #endregion Event Handlers
    }
  #endregion LikelihoodApplet
}
