namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using System.Data;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;
  using System.Web.UI.WebControls;
  using Welririx.Core;
  using UILib=Welririx.UI.Web;
  using UIControls=Welririx.UI.Web.Controls;
  using UIEvents=Welririx.UI.Web.Events;
  using Core;
  using Core.Business;
  using Core.Data;
  using Welririx.Core.Prefs;
  using Welririx.UI.Web.Controls;

  /// <summary>
  /// Summary description for RiskSummaryGroupInfoViewerApplet.
  /// </summary>
  public class RiskSummaryGroupInfoViewerApplet : Welririx.UI.Web.InfoViewerApplet
  {
    #region Variables
    /// <summary>
    /// Monikers that NewComponent creates. The keys below are the IDs under which SetDefaultValues
    /// stores the results in CompList.
    /// </summary>
    protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.SummaryGroup";
    protected const string _COMPONENT_CRITS = "Welririx.AssetManagement.Risk.Mgmt.CriticalityCollection";
    protected const string _COMPONENT_POFDESCS = "Welririx.AssetManagement.Risk.Mgmt.PoFDescriptionCollection";
    protected const string _PAGE_INFOVIEWER = "/RiskSummaryGroup/RiskSummaryGroup_InfoViewer.aspx";    

    // Object Keys
    protected const string _SUMMARYGROUP = "SummaryGroup";
    /// <summary>
    /// Every CompList.GetByID in this class uses these keys, so they must stay the same as the ones
    /// SetDefaultValues adds with.
    /// </summary>
    protected const string _CRITICALITIES = "CriticalityCollection";
    protected const string _POFDESCS = "PoFDescriptionCollection";
    #endregion

    #region UI Stuff
    // Controls
    protected const string _CONTROL_EDITBOX_HIST = "ebRiskHistoy";

    // Applets
    protected const string _APPLET_INFOVIEWER = "Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupInfoViewerApplet";
    #endregion

    #region Overrides
    #region SetDefaultValues
    /// <summary>
    /// The SetDefaultValues sets the default values for all the fields associated with the queury
    /// </summary>
    /// <returns>True or False</returns>
    protected override Result SetDefaultValues()
    {
      // Runs the base defaults first, then adds the summary group and the two lookup collections,
      // but only when CompList exists. Later methods read all three from CompList without a null
      // check on the list.
      Result res = base.SetDefaultValues();
      if (CompList != null)
      {
        ISummaryGroup oSummaryGroupComp = (ISummaryGroup)NewComponent(_COMPONENT);
        if (oSummaryGroupComp != null)
          CompList.Add(oSummaryGroupComp, _SUMMARYGROUP);
        ICriticalityCollection oCritComp = (ICriticalityCollection)NewComponent(_COMPONENT_CRITS, CurrentUser);
        if (oCritComp != null)
        {
          // Paging is off and the limit is set to MaximumUnPagedLookups, so one load fetches every
          // criticality and PoF description up to that limit. The matrix needs a column for each
          // criticality and a row for each description.
          oCritComp.AutoPage = false;
          oCritComp.MaxRecords = Welririx.Core.ServerApplication.SysConfig.MaximumUnPagedLookups;
          res += oCritComp.LoadSorted(true);
          CompList.Add(oCritComp, _CRITICALITIES);
        }

        IPoFDescriptionCollection oPoFDescsComp = (IPoFDescriptionCollection)NewComponent(_COMPONENT_POFDESCS, CurrentUser);
        if (oPoFDescsComp != null)
        {
          oPoFDescsComp.AutoPage = false;
          oPoFDescsComp.MaxRecords = Welririx.Core.ServerApplication.SysConfig.MaximumUnPagedLookups;
          res += oPoFDescsComp.LoadSorted(false);
          CompList.Add(oPoFDescsComp, _POFDESCS);
        }
      }

      return res;
    }
    #endregion
    #endregion

    #region Methods
    #region InitView
    /// <summary>
    /// Loads the summary group by key and all of its asset groups. The window opens only when the
    /// load succeeded. If the group was never added to CompList, nothing loads and the result of
    /// InitInfoViewer is returned.
    /// </summary>
    public Result InitView(int SummaryGroupKey)
    {
      Result res = Result.Success;

      //Setup the infoviewer
      res = InitInfoViewer(SummaryGroupKey, _SUMMARYGROUP);
      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      if (oSummaryGroup != null)
      {
        oSummaryGroup.SummaryGroupKey = SummaryGroupKey;
        res += oSummaryGroup.LoadByKey();
        if (res.IsSuccess)
        {
          //Set Status flag to processing
          SaveStateValue("Status", "Processing");

          // Make sure we retrieve all the records, we need it to display correctly
          oSummaryGroup.AssetGroups.MaxRecords = 0;
          oSummaryGroup.MatrixItems.MaxRecords = 0;
          res += oSummaryGroup.AssetGroups.Load();


          // Sets the MatrixItems Component synched so that once it goes back to the OLD it is different
          ISummaryGroupMatrixCollection oSummaryGroupMatrixItems = oSummaryGroup.MatrixItems;
          if (oSummaryGroupMatrixItems != null)
          {
            oSummaryGroupMatrixItems.SetClean();

            foreach (ISummaryGroupMatrix oSummaryGroupMatrix in oSummaryGroupMatrixItems)
            {
              int iCriticality = oSummaryGroupMatrix.SummaryGroupMatrixKey;
            }
          }

          // Open the infoviewer page in its own window with the given width and height
          res += OpenWindow(PagePath + _PAGE_INFOVIEWER, 800, 816);
        }
      }
      return res;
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

      res += base.InitialLoad();

      // Get stuff that's not already on the infoviewer
      EditBox ebRiskHistory = FindControl(_CONTROL_EDITBOX_HIST) as EditBox;

      // Relies on SetDefaultValues having added the summary group; a missing group throws at the
      // SelectionType check. This visibility rule must match the one in the Next and Previous
      // handlers.
      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      // Show the edit history, but only for history summary groups
      if (ebRiskHistory != null)
      {
        if (oSummaryGroup.SelectionType == RiskSummaryGroupMethod.History)
        {
          ebRiskHistory.Visible = true;
        }
        else
        {
          ebRiskHistory.Visible = false;
        }
      }
      // Build the matrix grid
      res += OnBuildMatrix();

      return res;
    }
    #endregion

    #region CleanUpStateSettings
    /// <summary>
    /// CleanUpStateSettings
    /// This function is called when the page is complete to handle any clean-up.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      // A failure here is shown in a message box instead of being thrown. If ClearStateValue
      // throws, the base cleanup is skipped.
      try
      {
        //Clear the "Processing" flag
        ClearStateValue("Status");
        base.CleanUpStateSettings();
      }
      catch (Exception ex)
      {
        string strMessage = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
        OpenMessageBox(strMessage + " " + ex.ToString());
      }
    }
    #endregion
    #endregion

    #region Info Button Handling
    /// <summary>
    /// The base call moves to the next stored record first, so the checks below apply to the newly
    /// shown group. Its result replaces the initial Success.
    /// </summary>
    public override Result InfoNextButtonClicked(object val, bool windowClosed)
    {
      Result res = Result.Success;
      res = base.InfoNextButtonClicked(val, windowClosed);

      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      // History summary groups cannot be actioned
      if (oSummaryGroup.SelectionType == RiskSummaryGroupMethod.History)
      {
        // "butAction" must match the button name on the InfoViewer page.
        res += Page.AddCommand(new UIControls.CmdSetControlAttribute("butAction", "enabled", false));
        res += SetControlAttribute(_CONTROL_EDITBOX_HIST, "Visible", true);
      }
      else
      {
        res += Page.AddCommand(new UIControls.CmdSetControlAttribute("butAction", "enabled", true));
        res += SetControlAttribute(_CONTROL_EDITBOX_HIST, "Visible", false);
      }

      res += OnBuildMatrix();

      return res;
    }

    /// <summary>
    /// Mirror of InfoNextButtonClicked for the previous record. Keep the two in step.
    /// </summary>
    public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
    {
      Result res = Result.Success;
      res = base.InfoPreviousButtonClicked(val, windowClosed);

      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      // History summary groups cannot be actioned
      if (oSummaryGroup.SelectionType == RiskSummaryGroupMethod.History)
      {
        res += Page.AddCommand(new UIControls.CmdSetControlAttribute("butAction", "enabled", false));
        res += SetControlAttribute(_CONTROL_EDITBOX_HIST, "Visible", true);
      }
      else
      {
        res += Page.AddCommand(new UIControls.CmdSetControlAttribute("butAction", "enabled", true));
        res += SetControlAttribute(_CONTROL_EDITBOX_HIST, "Visible", false);
      }

      // Update the grid with the data
      res += OnBuildMatrix();

      return res;
    }

    /// <summary>
    /// Only EventQuery groups are recalculated; every other selection type gets a message instead.
    /// One temporary recalculation is built with a single criterion pointing at this group. If
    /// validation fails, it returns before anything is calculated. Exceptions go to an error box,
    /// and res is returned as it stands.
    /// </summary>
    public Result OnRecalculateRisk()
    {
      Result res = Result.Success;
      try
      {
        //Load up the SummaryGroups of Interest
        ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
        if (oSummaryGroup != null)
        {
          // Calculate the risk for a summary group
          if (oSummaryGroup.SelectionType == RiskSummaryGroupMethod.EventQuery)
          {
            // Set up the components used in recalculating risk
            IRecalculateRisk oRecalcRisk = (IRecalculateRisk)
              ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk", CurrentUser.UserInfo);
            IRecalculateRiskCriteria oRecalcRiskCrit = (IRecalculateRiskCriteria)
              ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", CurrentUser.UserInfo);

            oRecalcRiskCrit.SummaryGroup.SummaryGroupKey = oSummaryGroup.SummaryGroupKey;
            oRecalcRisk.Name = "temp";
            oRecalcRisk.IsTempRecalc = true;
            res += oRecalcRisk.RecalculateRiskCriterias.Add(oRecalcRiskCrit);
            oRecalcRisk.SelectionType = RiskCalculationType.RecalculateRisk;

            res += oRecalcRisk.ValidateData();
            if (!res.IsSuccess)
              return res;
            oRecalcRisk.IsScheduled = false;
            res += oRecalcRisk.CalculateRisk();

            // Throw up the Recalc Risk results
            string strMessage = null;
            strMessage = "Finished calculating Risk:";
            strMessage += "\n  Assets";
            strMessage += "\n         Total: " + oRecalcRisk.AssetTotalCount.ToString();
            strMessage += "\t    Successful: " + oRecalcRisk.AssetSuccessCount.ToString();
            strMessage += "\n        Failed: " + oRecalcRisk.AssetFailCount.ToString();
            strMessage += "\t       Skipped: " + oRecalcRisk.AssetSkippedCount.ToString();
            strMessage += "\n  Events";
            strMessage += "\n         Total: " + oRecalcRisk.EventTotalCount.ToString();
            strMessage += "\t    Successful: " + oRecalcRisk.EventSuccessCount.ToString();
            strMessage += "\n        Failed: " + oRecalcRisk.EventFailCount.ToString();
            strMessage += "\t       Skipped: " + oRecalcRisk.EventSkippedCount.ToString();
            strMessage += "\n         Added: " + oRecalcRisk.EventAddedCount.ToString();
            strMessage += "\t       Updated: " + oRecalcRisk.EventUpdatedCount.ToString();

            res += OpenMessageBox(strMessage);

            // This check comes after the message, so the counts are shown even when res is no
            // longer a success. In that case the summary and grid are not rebuilt.
            if (!res.IsSuccess)
              return res;
            
            // Rebuild the summary to get the recalculated information
            res += OnRecompileSummary();
          }
          else
          {
            string strSummGrpTypeMsg = "RecalcRiskOnHistSummGrpError";
            res += OpenMessageBox(LoadLocalString(strSummGrpTypeMsg, strSummGrpTypeMsg));
          }
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }

      return res;
    }

    /// <summary>
    /// Rebuilds the group's matrix data, then refreshes the grid, but only when the rebuild
    /// succeeded. Exceptions go to an error box.
    /// </summary>
    public Result OnRecompileSummary()
    {
      Result res = Result.Success;
      try
      {
        //Load up the SummaryGroups of Interest
        ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);

        if (oSummaryGroup != null)
        {
          // Create the summary group
          res += CreateSummaryNow(oSummaryGroup);

          if (!res.IsSuccess)
            return res;

          res += OnBuildMatrix();
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }

      return res;
    }
    #endregion

    #region Save
    /// <summary>
    /// Saves only when no other group has the same name. Keeping the group's own name does not
    /// count as a clash. On a clash, a validation message is set on ebName and nothing is saved.
    /// </summary>
    public Result OnSaveSummaryGroup()
    {
      Result res = Result.Success;
      try
      {
        ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
        if (oSummaryGroup != null)
        {
          if (!DoesSummaryGroupNameExist(oSummaryGroup.Name, oSummaryGroup.SummaryGroupKey))
          {
            res = DefaultUpdateRule();
          }
          else
          {
            String sKey = "SumGrpNameExists";
            String sMessage = LoadLocalString(sKey, "SumGrpNameExists");
            res += SetValidationMessage("ebName", sMessage);
          }
        }
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }

      return res;
    }
    #endregion

    #region Matrix
    /// <summary>
    /// Table layout: gcPoFDescriptionKey, gcPoFDescriptionName, then one "gc" + CriticalityKey
    /// column per criticality in collection order. For example, criticality keys 3 and 7 give gc3
    /// and gc7. Values are double when UseAssetLength is set, otherwise int. OnLoadMatrix must
    /// return its values in this same order.
    /// </summary>
    private Result OnBuildMatrix()
    {
      Result res = Result.Success;

      // Get the grid state if the grid is already there
      GridState gsMatrix = GetControlValue("gMatrix") as GridState;

      DataTable oTable = new DataTable();

      //Load up the SummaryGroups of Interest
      ICriticalityCollection oCritColl = (ICriticalityCollection)CompList.GetByID(_CRITICALITIES);
      IPoFDescriptionCollection oPoFDescColl = (IPoFDescriptionCollection)CompList.GetByID(_POFDESCS);
      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      int iColCount = 1;
      // Without criticalities no table is built, but the unit label below is still set. The
      // summary group is dereferenced without a null check.
      if (oCritColl != null)
      {
        // Add a name column as the first one
        // and don't forget to make a column for each criticallity
        oTable.Columns.Add("gcPoFDescriptionKey", typeof(int));
        oTable.Columns.Add("gcPoFDescriptionName", typeof(string));

        foreach (ICriticality oCrit in oCritColl)
        {
          // now add a grid column for each criticality found for use display
          if (oSummaryGroup.UseAssetLength)
            oTable.Columns.Add("gc" + oCrit.CriticalityKey, typeof(double));
          else
            oTable.Columns.Add("gc" + oCrit.CriticalityKey, typeof(int));
          iColCount++;
        }

        if (oPoFDescColl != null)
        {
          // Now add a row to the data, for each PoFDescription;
          foreach (IPoFDescription oPoFDesc in oPoFDescColl)
          {
            // We need to add a row for each PoFDescription.
            oTable.Rows.Add(OnLoadMatrix(oPoFDesc));
          }
        }

        // CREATE the Grid controls or specify what is already there if we know what it's key is
        if (gsMatrix == null)
        {
          // With no grid state yet, this is the first build. The criticality columns are added to
          // the grid here, once, and the key and name columns come from the page. Later calls only
          // replace the data.
          Grid oMatrix = (Grid)FindControl("gMatrix");
          if (oMatrix != null)
          {
            iColCount = 1;
            // Add a grid column for each criticality
            foreach (ICriticality oCrit in oCritColl)
            {
              GridColumn gcTemp = new GridColumn();
              gcTemp.ID = "gc" + oCrit.CriticalityKey;
              gcTemp.DataType = UILib.Controls.DataType.Text;
              gcTemp.DisplayName = oCrit.Name;
              oMatrix.Columns.Add(gcTemp);
              iColCount++;
            }
            res += oMatrix.AddData(oTable);
          }
        }
        else if (gsMatrix != null)
        {
          // Redraw the grid
          res += gsMatrix.ClearData();
          res += gsMatrix.AddData(oTable);
        }
      }

      // Change the UOM text as well
      UserPreferences prefs = CurrentUser.Preferences;
      // A missing preference counts as feet. The comparison ignores case, and any other unit is
      // labelled meters.
      String sUnit = (String)prefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
      if (sUnit == null)
        sUnit = "Feet";

      // Without asset length, the cells hold counts of events rather than lengths.
      if (!oSummaryGroup.UseAssetLength)
        res += SetControlValue("EBMatrixUOM", "Asset Events");
      else if (sUnit.ToUpper() == "FEET")
        res += SetControlValue("EBMatrixUOM", "Feet (Length of Events)");
      else
        res += SetControlValue("EBMatrixUOM", "Meters (Length of Events)");

      return res;
    }
    #endregion
    #region Other Actions
    private Result CreateSummaryNow(ISummaryGroup oSummGrp)
    {
      Result res = Result.Success;

      // Now go ahead and create the matrix
      res += oSummGrp.CreateMatrix();

      return res;
    }

    /// <summary>
    /// Loads a fresh component by name. Returns true only when a group with that name exists under
    /// a different key. For example, while saving group 5 named "X", another group 9 named "X"
    /// gives true; if only group 5 has that name, the result is false. A failed load gives false.
    /// </summary>
    protected bool DoesSummaryGroupNameExist(string Name, int key)
    {
      Result oResult = Result.Success;
      bool retval = false;

      ISummaryGroup oSummaryGroup = (ISummaryGroup)NewComponent(_COMPONENT);
      oSummaryGroup.Name = Name;
      oResult = oSummaryGroup.LoadByID();
      if (oResult.IsSuccess && (!oResult.IsNoDataFound))
      {
        if (oSummaryGroup.SummaryGroupKey != key)
          retval = true;
      }

      return retval;
    }

    /// <summary>
    /// One grid row: the PoF description key, its name, then per criticality the AssetLength or
    /// AssetCount of the matching matrix item, or 0 when there is none. For example, description 2
    /// with criticality keys 3 and 7, and an item (2, 7) with count 4, gives {2, name, 0, 4}.
    /// Without the summary group, only the first two values are returned.
    /// </summary>
    private object[] OnLoadMatrix(IPoFDescription oPoFDesc)
    {
      object[] saRetVal = new object[0];
      int iCounter = 0;

      bool bFoundPair = false;

      // Load up the components we need.
      ISummaryGroup oSummaryGroup = (ISummaryGroup)CompList.GetByID(_SUMMARYGROUP);
      ICriticalityCollection oCritColl = (ICriticalityCollection)CompList.GetByID(_CRITICALITIES);

      // First column will be PoFDescriptionKey
      iCounter++;
      Array.Resize(ref saRetVal, iCounter);
      saRetVal[iCounter - 1] = oPoFDesc.PoFDescriptionKey;

      // Second column will be PofDescription name
      iCounter++;
      Array.Resize(ref saRetVal, iCounter);
      saRetVal[iCounter - 1] = oPoFDesc.Name;

      if (oSummaryGroup != null)
      {
        foreach (ICriticality oCrit in oCritColl)
        {
          bFoundPair = false;
          // Mark the matrix items clean
          oSummaryGroup.MatrixItems.SetClean();
          foreach (ISummaryGroupMatrix oSummGrpMat in oSummaryGroup.MatrixItems)
          {
            if ((oSummGrpMat.PoFDescription.PoFDescriptionKey == oPoFDesc.PoFDescriptionKey) &&
              (oSummGrpMat.Criticality.CriticalityKey == oCrit.CriticalityKey))
            {
              iCounter++;
              Array.Resize(ref saRetVal, iCounter);
              if (oSummaryGroup.UseAssetLength)
                saRetVal[iCounter - 1] = oSummGrpMat.AssetLength;
              else
                saRetVal[iCounter - 1] = oSummGrpMat.AssetCount;
              bFoundPair = true;
              // The first matching item wins; any further items for the same pair are ignored.
              break;
            }
          }
          if (!bFoundPair)
          {
            iCounter++;
            Array.Resize(ref saRetVal, iCounter);
            saRetVal[iCounter - 1] = 0;
          }
        }
      }
      return saRetVal;
    }
    #endregion
    #region Constructor
    public RiskSummaryGroupInfoViewerApplet() : base() { }
    #endregion
  }
}
