namespace Welririx.AssetManagement.Risk.Mgmt 
{
  #region CoFTypeViewerApplet

  using System;
  using System.Web;
  using System.Collections;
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
  ///		Methods for CoFTypeViewerApplet
  /// </summary>
  public class CoFTypeViewerApplet : Welririx.UI.Web.InfoViewerApplet
  {
    #region Methods

    #region Local Declarations 

    /// <summary>CoFType component</summary>
    protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.CoFType";

    /// <summary>
    ///		CoFType Item Component name
    /// </summary>
    protected const string _COMPONENT_ITEM = "Welririx.AssetManagement.Risk.Mgmt.CoFTypeItem";

    /// <summary>
    ///		The CoFType identifier
    /// </summary>
    protected const string _COFTYPE = "CoFType";

    /// <summary>
    /// Local Constant for the method options page
    /// </summary>
    protected const string _PAGE_VIEWER = "/Configuration/CoFType_Viewer.aspx";

    /// <summary>Formula popup applet</summary>
    protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";

    //--- local controls

    /// <summary>Formula edit box</summary>
    private const string _CONTROL_EDITBOX_FORMULA = "EBFormula";

    /// <summary>Constant that stores the applet source id</summary>
    private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";

    #endregion Local Declarations

    #region SetDefaultValues

    /// <summary>
    /// Sets the initial values for this applet
    /// </summary>
    /// <returns>Success/Failure</returns>
    protected override Result SetDefaultValues()
    {
      // The CoFType component is registered under _COFTYPE here. Every later GetByID(_COFTYPE) in
      // this applet depends on it.
      Result result = base.SetDefaultValues();
      if (CompList != null)
      {
        ICoFType xCoFType = (ICoFType)base.NewComponent(_COMPONENT, CurrentUser);
        if (xCoFType != null)
        {
          CompList.Add(xCoFType, _COFTYPE);
        }
      }
      return result;
    }
    #endregion SetDefaultValues

    #region InitialLoad

    /// <summary>
    /// Load Components
    /// </summary>
    /// <returns>Success/Failure</returns>
    protected override Result InitialLoad()
    {
      Result results = Result.Success;

      try
      {

        results = base.InitialLoad();

        // After the base load, the formula and default-value controls are set to match the stored
        // Method. Any exception goes to the error box.
        ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

        //---show/hide the default value/formula controls based on the method.

        results += OnMethodChanged(xCoFType.Method.ToString());
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }

      return results;
    }

    #endregion InitialLoad

    #region InitView

    /// <summary>
    /// Open the viewer page without allowing the user
    /// to edit any of the fields
    /// </summary>
    /// <returns>Result of the method</returns>
    public Result InitView(int CoFTypeKey)
    {
      // The viewer window (800 x 636) opens only if the record loads by key successfully.
      Result results = Result.Success;

      //--- 
      //--- Set up the Breadcrumb control
      //---
      base.InitInfoViewer(CoFTypeKey, _COFTYPE);

      ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

      if (xCoFType != null)
      {
        xCoFType.CoFTypeKey = CoFTypeKey;
        //--- Retrieve the  selected Template for viewing
        results += xCoFType.LoadByKey();

        if (results.IsSuccess)
        {
          ICoFTypeItemCollection items = xCoFType.CoFTypeItems;

          //---Open the view-only page
          results = OpenWindow(PagePath + _PAGE_VIEWER, 800, 636);
        }
      }

      return results;
    }

    #endregion InitView

    #region CleanUpStateSettings

    /// <summary>
    /// Clean up the page
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      try
      {
        // The popup source ID saved by SelectEventKey is cleared before base cleanup. A failure is
        // shown with the exception text appended.
        ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);

        base.CleanUpStateSettings();
      }
      catch (Exception ex)
      {
        string strErr = Strings.LoadLocalString("PageCleanupFail", this);
        OpenMessageBox(strErr + " " + ex.ToString());
      }
    }

    #endregion CleanUpStateSettings

    #region InfoNextButtonClicked

    /// <summary>
    /// Resets the method controls after going to the next record
    /// </summary>
    /// <param name="val"></param>
    /// <param name="windowClosed"></param>
    /// <returns>Success/Failure</returns>
    public override Result InfoNextButtonClicked(Object val, bool windowClosed)
    {
      Result results = Result.Success;

      // Moving to the next record loads a different CoFType, so the method-dependent controls are
      // reapplied for it.
      results = base.InfoNextButtonClicked(val, windowClosed);

      ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

      //--- Reset controls for the method choice
      results += OnMethodChanged(xCoFType.Method.ToString());

      return results;
    }

    #endregion InfoNextButtonClicked

    #region InfoPreviousButtonClicked

    /// <summary>
    /// Resets the method controls after going to the previous record
    /// </summary>
    /// <param name="val"></param>
    /// <param name="windowClosed"></param>
    /// <returns>Success/Failure</returns>
    public override Result InfoPreviousButtonClicked(Object val, bool windowClosed)
    {
      Result results = Result.Success;

      // Same as the next button: the new record's Method decides which controls are shown.
      results = base.InfoPreviousButtonClicked(val, windowClosed);

      ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

      //--- Reset controls for the method choice
      results += OnMethodChanged(xCoFType.Method.ToString());

      return results;
    }

    #endregion InfoPreviousButtonClicked

    #endregion Methods

    #region Event handlers

    #region OnSaveCoFType

    /// <summary>
    /// Validate and save the CoFType
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnSaveCoFType()
    {
      Result results = Result.Success;

      try
      {
        ICoFType xCoFType = (ICoFType)base.CompList.GetByID(_COFTYPE);

        if (xCoFType != null)
        {
          //---RFS 41601: Do not save if the combo box is not filled in
          string strMethod = GetControlValue(GetControlName("ddbMethod")) as string;

          // An empty dropdown leaves the component's existing Method in place. A non-empty value
          // must be an exact RiskCoFTypeMethod name, or Enum.Parse throws and the error box is
          // shown.
          if (!string.IsNullOrEmpty(strMethod))
          {
            xCoFType.Method = (RiskCoFTypeMethod) Enum.Parse(typeof(RiskCoFTypeMethod),strMethod);
          }
          
          //--- First, validate the current records.
          results = xCoFType.ValidateData();
          // Validation runs before DefaultUpdateRule, so invalid data is never passed to the
          // update.
          if (!results.IsSuccess)
          {
            return results;
          }

          //--- Save any changed data on this page
          results = DefaultUpdateRule();
          if (!results.IsSuccess)
          {
            return results;
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }

      return results;
    }
    #endregion OnSaveCoFType

    #region OnUpdateCoFItem
    /// <summary>
    /// Updates an edited item in the CoFTypeItem collection
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnUpdateCoFItem()
    {
      Result results = Result.Success;

      try
      {
        bool passed= true;
        ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

        if (xCoFType!= null)
        {
          GridState grdDataHolder = (GridState)GetControlValue("gCoFTypeItem");

          if (grdDataHolder != null)
          {
            ICoFTypeItem xCoFTypeItem = (ICoFTypeItem)NewComponent(_COMPONENT_ITEM);

            if (xCoFTypeItem != null)
            {
              // Only the first updated row is read. Cells are matched by the suffix of their bind
              // path, so a bind ending in Name, Value or Key sets the matching field.
              foreach (GridState.GridCell xCell in grdDataHolder.UpdatedRows[0].Cells)
              {
                if (xCell.Column.Bind.ToString().EndsWith("Name"))
                {
                  //---gcName
                  xCoFTypeItem.Name = (string)xCell.Value;
                }
                else if (xCell.Column.Bind.ToString().EndsWith("Value"))
                {
                  //---gcValue
                  xCoFTypeItem.Value = Converter.CastToDouble(xCell.Value.ToString());
                }
                else if (xCell.Column.Bind.ToString().EndsWith("Key"))
                {
                  //---gcKey
                  xCoFTypeItem.CoFTypeItemKey = Converter.CastToInt(xCell.Value.ToString());
                }
              }

              foreach (ICoFTypeItem xItem in xCoFType.CoFTypeItems)
              {
                // The item's own key is excluded, so saving an unchanged row does not count as a
                // duplicate. Values are compared as doubles with exact equality. The first
                // conflict stops the scan, so only one message is set.
                if (xItem.Name == xCoFTypeItem.Name && xItem.CoFTypeItemKey != xCoFTypeItem.CoFTypeItemKey)
                {
                  //---in use error
                  passed = false;
                  const string SV_DuplicateName = "DuplicateEntryFound";
                  results += SetValidationMessage("gCoFTypeItem!gcName", LoadLocalString(SV_DuplicateName, SV_DuplicateName));
                  break;
                }
                else if (xItem.Value == xCoFTypeItem.Value && xItem.CoFTypeItemKey != xCoFTypeItem.CoFTypeItemKey)
                {
                  //---in use error
                  passed = false;
                  const string SV_DuplicateValue = "DuplicateValueFound";
                  results += SetValidationMessage("gCoFTypeItem!gcValue", LoadLocalString(SV_DuplicateValue, SV_DuplicateValue));
                  break;
                }
              }

              // Only the in-memory item in the collection is changed here; no Add or Update call
              // is made.
              if (passed)
              {
                //---update its counterpart item in the collection 
                foreach (ICoFTypeItem xItem in xCoFType.CoFTypeItems)
                {
                  if (xItem.CoFTypeItemKey == xCoFTypeItem.CoFTypeItemKey)
                  {
                    xItem.Name = xCoFTypeItem.Name;
                    xItem.Value = xCoFTypeItem.Value;

                    //--- refresh so the grid displayes the changed 
                    results += grdDataHolder.Refresh(true);
                    break;
                  }
                }

              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return results;
    }
    #endregion OnUpdateCoFItem

    #region OnFormulaPopupClosed

    /// <summary>
    /// Sets the hash key and display name in the applet
    /// </summary>
    /// <param name="val">The handler key and the formula name</param>
    /// <returns>Success/Failure</returns>
    public Result FormulaPopupClosed(params object[] val)
    {
      Result result = Result.Success;

      try
      {
        // The popup returns exactly [int key, string title]. Any other length is ignored.
        if (val.Length == 2)
        {
          ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

          int iKey = (int)val[0];
          // A key of 0 leaves the current HandlerKey in place, but the title is still written to
          // the edit box.
          if (xCoFType != null && iKey != 0)
          {
            xCoFType.Formula.HandlerKey = iKey;
          }

          string sTitle = (string)val[1];
          result = SetControlValue(GetDecoratedName(_CONTROL_EDITBOX_FORMULA), sTitle);
        }
      }
      catch (Exception ex)
      {
        // Errors are returned in the Result rather than shown in an error box.
        result += new Result(0, ResultSeverity.Error, ex.Message, ex);
      }

      return result;
    }
    #endregion OnFormulaPopupClosed

    #region OnAddCoFItem
    /// <summary>
    /// Adds a new item to the CoFTypeItem collection
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnAddCoFItem()
    {
      Result results = Result.Success;

      try
      {
        bool passed = true;
        int iKey = 0;
        ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

        if (xCoFType!= null)
        {
          GridState grdDataHolder = (GridState)GetControlValue("gCoFTypeItem");

          if (grdDataHolder != null)
          {
            ICoFTypeItem xCoFTypeItem = (ICoFTypeItem)NewComponent(_COMPONENT_ITEM);

            if (xCoFTypeItem != null)
            {
              // Only the first added row is read. No key is taken from the grid because the item
              // is new.
              foreach (GridState.GridCell xCell in grdDataHolder.AddedRows[0].Cells)
              {
                if (xCell.Column.Bind.ToString().EndsWith("Name"))
                {
                  //---gcName
                  xCoFTypeItem.Name = (string)xCell.Value;
                }
                else if (xCell.Column.Bind.ToString().EndsWith("Value"))
                {
                  //---gcValue
                  xCoFTypeItem.Value = Converter.CastToDouble(xCell.Value.ToString());
                }
              }

              // A new item is rejected if its name or value already exists in the collection
              // (values compared exactly as doubles).
              foreach (ICoFTypeItem xItem in xCoFType.CoFTypeItems)
              {
                if (xItem.Name == xCoFTypeItem.Name)
                {
                  //---duplicate name error
                  passed = false;
                  const string SV_DuplicateName = "DuplicateEntryFound";
                  results += SetValidationMessage("gCoFTypeItem!gcName", LoadLocalString(SV_DuplicateName, SV_DuplicateName));
                  break;
                }
                else if (xItem.Value == xCoFTypeItem.Value)
                {
                  //---in use error
                  passed = false;
                  const string SV_DuplicateValue = "DuplicateValueFound";
                  results += SetValidationMessage("gCoFTypeItem!gcValue", LoadLocalString(SV_DuplicateValue, SV_DuplicateValue));
                  break;
                }
                else if (xItem.CoFTypeItemKey > iKey)
                {
                  iKey = xItem.CoFTypeItemKey;
                }
              }

              if (passed)
              {
                xCoFTypeItem.CoFType.CoFTypeKey = xCoFType.CoFTypeKey;
                // Add persists the item, and the collection is reloaded so it picks up the new
                // item.
                results += xCoFTypeItem.Add();

                if (results.IsSuccess)
                {
                  results += xCoFType.CoFTypeItems.Load();
                }

                if (results.IsSuccess)
                {
                  // The grid's pending edits are accepted before the refresh, so the added row is
                  // not submitted again.
                  results += grdDataHolder.AcceptEdits();
                  //--- refresh so the grid displayes the changed 
                  results += grdDataHolder.Refresh(true);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return results;
    }
    #endregion OnAddCoFItem

    #region OnClosePage

    /// <summary>
    /// Handles the close page event
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnClosePage()
    {
      Result rResult = Result.Success;

      try
      {
        // Cleanup failures are reported inside CleanUpStateSettings, so this normally returns
        // Success.
        this.CleanUpStateSettings();
      }
      catch (Exception e)
      {
        OpenErrorBox(e);
      }

      return rResult;
    }
    #endregion OnClosePage

    #region OnFormulaChanged

    /// <summary>
    /// Uses the name of the formula to retrieve the key for the event and assign it 
    /// to the CoFType object.
    /// </summary>
    public void OnFormulaChanged()
    {
      Result result = Result.Success;

      ICoFType xCoFType = (ICoFType)base.CompList.GetByID(_COFTYPE);
      string strEventHandlerName = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
      int iKey = this.GetEventHandlerKeyByName(strEventHandlerName);

      // GetEventHandlerKeyByName returns 0 when no handler has that display name.
      if (iKey == 0)
      {
        result += SetValidationMessage(_CONTROL_EDITBOX_FORMULA, Strings.LoadLocalString("FormulaNameNotFound", this));
      }

      //--- Always set the key, in case it has been cleared.
      xCoFType.Formula.HandlerKey = iKey;
    }

    #endregion OnFormulaChanged

    #region OnFormulaSelect

    /// <summary>
    /// Handles the on select event for the formula
    /// </summary> 
    /// <returns>Success/Failure</returns>
    public Result OnFormulaSelect()
    {
      Result result = Result.Success;

      try
      {
        //--- get the key of the selected event handler
        result += SelectEventKey(_COMPONENT, "CoFTypeFormula", "Set Consequence of Failure Type Formula", new EventDelegate(FormulaPopupClosed));

      }
      catch (Exception ex)
      {
        return new Result(0, ResultSeverity.Error, ex.Message, ex);
      }
      return result;
    }

    #endregion OnFormulaSelect

    #region OnMethodChanged

    /// <summary>
    /// Handles the change event of the Method dropdown
    /// </summary>
    /// <returns>Success/Failure</returns>
    public Result OnMethodChanged()
    {
      Result results = Result.Success;

      // This reads the raw dropdown value and applies the same visibility rules as on load and
      // navigation.
      string sMethod = (string)GetControlValue("ddbMethod");

      results = OnMethodChanged(sMethod);

      return results;
    }
    #endregion OnMethodChanged

    #region OnMethodChanged(sMethod)

    /// <summary>
    /// Logic for changing which controls are visible base on the method chosen.
    /// </summary>
    /// <param name="sMethod">The chosen method</param>
    /// <returns>Success/Failure</returns>
    public Result OnMethodChanged(string sMethod)
    {
      Result results = Result.Success;

      GridState gCoFTypeItem = base.GetControlValueContaining<GridState>("gCoFTypeItem");
      Grid gGrid = base.FindControl<Grid>("gCoFTypeItem");

      ICoFType xCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

      // A null, empty or "1" value leaves every control as it is. Any other value must parse as a
      // RiskCoFTypeMethod name, or Enum.Parse throws.
      if (xCoFType != null && sMethod != null && sMethod != "" && sMethod != "1")
      {
        RiskCoFTypeMethod eMethod = (RiskCoFTypeMethod)Enum.Parse(typeof(RiskCoFTypeMethod), sMethod);

        switch (eMethod)
        {
          case RiskCoFTypeMethod.Calculated:
            //---Show formula controls
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", true);
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", true);

            results += SetControlAttribute("EBDefaultValue", "Visible", false);

            //---disable the grid
            if (gCoFTypeItem != null)
            {
              gCoFTypeItem.CanAdd = false;
              gCoFTypeItem.CanDelete = false;
              gCoFTypeItem.CanEdit = false;
              gCoFTypeItem.Refresh(true);
            }
            else if (gGrid != null)
            {
              gGrid.CanAdd = false;
              gGrid.CanDelete = false;
              gGrid.CanEdit = false;
            }

            break;

          case RiskCoFTypeMethod.Response:
            //---Show EB Default Value
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);

            results += SetControlAttribute("EBDefaultValue", "Visible", true);

            //---enable the grid
            if (gCoFTypeItem != null)
            {
              gCoFTypeItem.CanAdd = true;
              gCoFTypeItem.CanDelete = true;
              gCoFTypeItem.CanEdit = true;
              gCoFTypeItem.Refresh(true);
            }
            else if (gGrid != null)
            {
              gGrid.CanAdd = true;
              gGrid.CanDelete = true;
              gGrid.CanEdit = true;
            }

            break;

          // Other methods hide both inputs but leave the grid's add, edit and delete flags
          // unchanged.
          default:
            //---HIDE ALL
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
            results += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);

            results += SetControlAttribute("EBDefaultValue", "Visible", false);

            break;
        }
      }

      return results;
    }

    #endregion OnMethodChanged(sMethod)

    #endregion Event handlers

    #region Functions

    #region GetControlName

    /// <summary>
    /// returns the control name of the requested control on any page
    /// </summary>
    /// <param name="sName">The end of the control name</param>
    /// <returns>The full control name</returns>
    private string GetControlName(string sName)
    {
      string name="";

      // The first control key ending in sName is returned. If several match, whichever the
      // enumerator yields first wins. Returns an empty string when none match.
      IDictionaryEnumerator Enumerator= VContext.ControlValues.GetEnumerator();

      if (Enumerator!=null)
      {
        while(Enumerator.MoveNext())
        {
          if(Enumerator.Key.ToString().EndsWith(sName))
          {
            name= Enumerator.Key.ToString();
            break;
          }
        }
      } 
      return name;
    }

    #endregion GetControlName()

    #region GetEventHandlerNameByKey

    /// <summary>
    /// This is a helper function allowing the user to get the name of 
    /// eventhandler given its key
    /// </summary>
    /// 
    /// <param name="EventKey">Event Key</param>
    /// <returns>EventName name string</returns>
    private string GetEventHandlerNameByKey(int EventKey)
    {
      Result result = Result.Success;

      IEventHandler xHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
      xHandler.PrimaryKey = EventKey;
      result = xHandler.LoadByKey();

      // Returns an empty string when no handler has this key.
      if (result.IsSuccess)
        return xHandler.HandlerDisplayName;

      return "";
    }

    #endregion GetEventHandlerNameByKey

    #region GetEventHandlerKeyByName

    /// <summary>
    /// This is a helper function allowing the user to get the key of eventhandler
    /// given its name
    /// 
    /// </summary>
    /// <param name="EventName">Event Name</param>
    /// <returns>Key Value</returns>
    private int GetEventHandlerKeyByName(string EventName)
    {
      Result result = Result.Success;

      IEventHandler xHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
      xHandler.HandlerDisplayName = EventName;
      // The handler is looked up by its display name. A failed load returns 0, which callers treat
      // as not found.
      result = xHandler.LoadByID();

      if (result.IsSuccess)
        return xHandler.HandlerKey;

      return 0;
    }

    #endregion GetEventHandlerKeyByName

    #region SelectEventKey

    /// <summary>
    /// can call up an event popup screen
    /// </summary>
    /// <param name="BusinessObjectMoniker">business object moniker</param>
    /// <param name="MethodSignature">method signature</param>
    /// <param name="ScreenTitle">popup title</param>
    /// <param name="oDelegate">called when the popup closes</param>
    /// <returns>Success/Failure</returns>
    public Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
    {
      Result result = Result.Success;

      // The current source ID is stored for the popup session. CleanUpStateSettings clears it.
      SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);

      // Arguments are passed to the formula popup by position, so their order must not change.
      result += CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate
        , true
        , BusinessObjectMoniker
        , MethodSignature
        , -1 
        , ScreenTitle
        , 0
        , 0
        , 0
        );

      return result;
    }
    #endregion SelectEventKey

    #region SavePopupSelectionToState
    /// <summary>
    /// Save Grid selection to state
    /// </summary>
    /// <param name="oGridState">The popup grid state</param>
    public void SavePopupSelectionToState(GridState oGridState)
    {
      string sKey;

      sKey = "";
      if (oGridState != null && oGridState.SelectedKey != null && sKey != null)
      {
        int iKey = int.Parse(oGridState.SelectedKey.ToString());
        string sDisplayName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
      }
    }
    #endregion SavePopupSelectionToState

    #endregion Functions
  }
  #endregion CoFTypeViewerApplet
}
