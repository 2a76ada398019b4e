/*
 * Drives a viewer page for one consequence-of-failure multiplier record. That record is kept in
 * the component list under one shared key. SetDefaultValues registers a fresh component under that
 * key, InitView loads it by its record key and opens the viewer page, and the handlers fetch it
 * again with CompList.GetByID. Initial load, next/previous navigation and the method drop-down all
 * go through OnMethodChanged to switch the formula and value edit boxes. Child applets and popups
 * return their selections through EventDelegate callbacks such as AddCoFMultiplierAssetGroups,
 * FormulaPopupClosed and OnSelectFailureDefn. OnSaveCoFMultiplier checks name uniqueness and asset
 * groups before it saves.
 */
using System;
using System.Collections;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.AssetManagement;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.CMS.ServerApplication;
using Welririx.CMS;
using Welririx.Core.EnumeratedTypes;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class CoFMultiplierViewerApplet : Welririx.UI.Web.InfoViewerApplet
    {
        #region Constants

        /// <summary>
        /// Key for storing and fetching the multiplier component in CompList; SetDefaultValues,
        /// InitView and the handlers must all use this same key or GetByID returns nothing.
        /// </summary>
        private const String _COFMULTI = "CoFMultiplier";
        private const string _ISASSETADD = "IsAssetAdd";
        protected const string _PAGE_VIEWER = "/Configuration/CoFMulitplier_Viewer.aspx";
        protected const string _COMPONENT_COFMULTI = "Welririx.AssetManagement.Risk.Mgmt.CoFMultiplier";
        protected const string _COMPONENT_ASSETCOFGROUP = "Welririx.AssetManagement.Risk.Mgmt.AssetTypeCoFGroup";        
        protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";
        private const string _CONTROL_EDITBOX_FORMULA = "ebFormula";
        /// <summary>
        /// State key for the source ID that SelectEventKey saves before opening the formula popup;
        /// CleanUpStateSettings clears it together with _ISASSETADD.
        /// </summary>
        private const String _STATE_VARIABLE_SESSION_POPUP = "PopupSession";

        #endregion

        /// <summary>
        /// Points the info viewer at the given key, then loads the registered component by that
        /// key. The window opens only when the load succeeds and finds data, so a missing key
        /// returns the no-data result without opening a page. If no component is registered,
        /// Success comes back and nothing opens.
        /// </summary>
        public Result InitView(int CoFMKey)
        {
            Result oResult = Result.Success;

            InitInfoViewer(CoFMKey, _COFMULTI);
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);

            if (oCoFMulti != null)
            {
                oCoFMulti.CoFMultiplierKey = CoFMKey;
                oResult = oCoFMulti.LoadByKey();
                if (oResult.IsSuccess && (!oResult.IsNoDataFound))
                {
                    // Opens the viewer page, built from PagePath plus the relative page path, in
                    // an 800 by 636 window; its result replaces the load result.
                    oResult = this.OpenWindow(PagePath + _PAGE_VIEWER, 800, 636);
                }
            }
            return oResult;
        }

        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            try
            {
                // The base load runs first so the component is in place before its method type is
                // read below.
                oResult = base.InitialLoad();

                //Get business component
                ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
                // The method type is passed in string form so it goes through the same parse and
                // switch as a value read from the drop-down; its result is merged into the base
                // result.
                oResult += OnMethodChanged(oCoFMulti.CoFMultiplierType.ToString());

            }
            catch (Exception ex)
            {
                // A throw from the base load, a missing component or a failed parse lands here and
                // is shown in an error box; oResult keeps whatever was set before the throw.
                OpenErrorBox(ex);
            }
            return oResult;
        }

        protected override Result SetDefaultValues()
        {
            Result oResult = Result.Success;
            oResult = base.SetDefaultValues();

            if (oResult.IsSuccess && CompList != null )
            {

                // The component is created for the current user and registered only when the base
                // defaults succeeded and CompList exists; every later GetByID on _COFMULTI depends
                // on this step.
                ICoFMultiplier oCoFMulti = (ICoFMultiplier)NewComponent(_COMPONENT_COFMULTI, CurrentUser);
                if (oCoFMulti != null)
                {
                    this.CompList.Add(oCoFMulti, _COFMULTI);
                }
            }
            return oResult;
        }

        protected override void CleanUpStateSettings()
        {
            try
            {
                // Popup and asset-add state are cleared before the base cleanup runs.
                ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
                ClearStateValue(_ISASSETADD);
                base.CleanUpStateSettings();
            }
            catch (Exception e)
            {
                // A cleanup failure is not rethrown; the localized text and the full exception
                // text are shown in a message box instead.
                string sErrText = Welririx.Core.ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
                OpenMessageBox(sErrText + " " + e.ToString());
            }
        }

        public override Result InfoNextButtonClicked(Object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            oResult = base.InfoNextButtonClicked(val, windowClosed);

            //Get business component
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
            // After the base moves to another record, the box visibility is applied again for that
            // record's method type.
            oResult += OnMethodChanged(oCoFMulti.CoFMultiplierType.ToString());

            return oResult;
        }

        public override Result InfoPreviousButtonClicked(Object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            oResult = base.InfoPreviousButtonClicked(val, windowClosed);

            //Get business component
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
            // Same as for Next: the edit boxes are reset to suit the method of the record now
            // shown.
            oResult += OnMethodChanged(oCoFMulti.CoFMultiplierType.ToString());

            return oResult;
        }

        public virtual Result NewItemOnGrid()
        {
            Result oResult = Result.Success;
            try
            {
                // Opens the asset group lookup; the group keys the user selects come back as the
                // items of AddCoFMultiplierAssetGroups.
                oResult += CallChildApplet(
                    "Welririx.AssetManagement.AssetGroupLookupApplet", 
                    new EventDelegate(AddCoFMultiplierAssetGroups), 
                    new object[] { true,true });
            }

            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return oResult;

        }
 
        #region Command Handlers

        /// <summary>
        /// Callback from the failure-definition popup search opened by OnFailureDefinitionPopup. It
        /// acts only when more than one item arrives, and it treats the first item as the grid
        /// state. Calls with zero or one item, or with no selected key, leave the component
        /// unchanged.
        /// </summary>
        public Result OnSelectFailureDefn(params object[] items)
        {
            Result oResult = Result.Success;
            int itemCount = items.Length;

            if (itemCount > 1)
            {
                GridState oGridState = (GridState)items[0];
                //Get component
                ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
                if (oGridState.SelectedKey != null)
                {
                    // The selected key must unbox to int; any other boxed type throws
                    // InvalidCastException, which is not caught here.
                    oCoFMulti.FailureDefinition.FailureDefinitionKey = (int)oGridState.SelectedKey;
                }
            }
            return oResult;
        }

        public Result OnMethodChanged()
        {
            Result oResult = Result.Success;

            // Reads the current drop-down value and hands it to the string overload, so both entry
            // points share the same rules.
            string sMethod = (string)GetControlValue("ddbMethod");
            oResult = OnMethodChanged(sMethod);
            return oResult;
        }
        /// <summary>
        /// This handles which controls are enabled/disabled depending on the COF Multiplier Method Chosen
        /// </summary>
        public Result OnMethodChanged(string sMethod)
        {
            Result oResult = Result.Success;

            //Get business component
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);

            if (oCoFMulti != null)
            {
                // Null, empty and "1" leave all three control attributes as they were. Any other
                // string must be a RiskCoFMultiplierMethod name or number, or Enum.Parse throws
                // ArgumentException.
                if (sMethod != null 
                    && sMethod != "" 
                    && sMethod != "1")
                {
                    RiskCoFMultiplierMethod CoFMethod = (RiskCoFMultiplierMethod)Enum.Parse(typeof(RiskCoFMultiplierMethod), sMethod);
                    // Whenever EBFormula is hidden, its Required flag is cleared as well, so a
                    // hidden formula box is never required; only FORMULA makes it both visible and
                    // required.
                    switch (CoFMethod)
                    {
                        case RiskCoFMultiplierMethod.FORMULA:
                            oResult += SetControlAttribute("EBFormula", "Visible", true);
                            oResult += SetControlAttribute("EBFormula", "Required", true);
                            oResult += SetControlAttribute("EBValue", "Visible", false);
                            break;
                        case RiskCoFMultiplierMethod.CONSTANT_VALUE:
                            oResult += SetControlAttribute("EBFormula", "Visible", false);
                            oResult += SetControlAttribute("EBFormula", "Required", false);
                            oResult += SetControlAttribute("EBValue", "Visible", true);
                            break;
                        default:
                            oResult += SetControlAttribute("EBFormula", "Visible", false);
                            oResult += SetControlAttribute("EBFormula", "Required", false);
                            oResult += SetControlAttribute("EBValue", "Visible", false);
                            break;
                    }

                }
            }
            return oResult;
        }

        /// <summary>
        /// Callback from the asset group lookup; each item is a group key. Keys already in
        /// AssetGroups are skipped, and each new link row is saved at once with Add. For example,
        /// with items {5, 7} and group 5 already linked, only 7 is added, bIsUpdated becomes true,
        /// and the list and grid are reloaded.
        /// </summary>
        public Result AddCoFMultiplierAssetGroups(params object[] items)
        {
            Result oResult = Result.Success;
            try
            {
                  //Get the current component
                ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
                bool bIsUpdated = false;
                if (oCoFMulti != null)
                {
                    foreach (object i in items)
                    {
                        // CheckForDuplicate returns true when the key is absent, so true here
                        // means the key may be added.
                        if (CheckForDuplicate(oCoFMulti, Converter.CastToInt(i)))
                        {
                            ICoFMultiplierAssetGroup oAssetGrp = NewComponent<ICoFMultiplierAssetGroup>();
                            if (i != null && oAssetGrp.AssetGroup != null)
                            {
                                oAssetGrp.CoFMultiplier.CoFMultiplierKey = oCoFMulti.CoFMultiplierKey;
                                oAssetGrp.AssetGroup.GroupKey = Converter.CastToInt(i);
                                oResult += oAssetGrp.Add();
                                // The loop stops at the first failed add; rows added earlier in
                                // the loop stay saved.
                                if (!oResult.IsSuccess) break;
                                bIsUpdated = true;
                            }
                        }
                    }

                    if (bIsUpdated)
                    {
                        // Reloading AssetGroups lets later duplicate checks and the save check see
                        // the new rows. The grid is refreshed only after a successful reload and
                        // only when its state exists.
                        oResult += oCoFMulti.AssetGroups.Load();
                        if (oResult.IsSuccess)
                        {
                            GridState oGridState = (GridState)GetControlValue("gAssetGroups");
                            if (oGridState != null)
                            {
                                oResult += oGridState.Refresh(true);
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception is shown with its full text in a message box, and that result is
                // merged in.
                oResult += OpenMessageBox(ex.ToString());
            }
            return oResult;
        }

        //Receives information from the Formula Popup
        public Result FormulaPopupClosed(params object[] val)
        {
            // Called when the formula popup closes. It expects exactly two values, an int handler
            // key and a string display name, and ignores any other count. A key of 0 leaves the
            // handler key unchanged, but the name is still written to the formula box. A bad cast
            // becomes an error Result.
            Result oResult = Result.Success;
            string oFormulaName = "";

            try
            {
                if (val.Length == 2)
                {
                    ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
                    int iKey = (int)val[0];
                    if (iKey != 0)
                    {
                        oCoFMulti.Formula.HandlerKey = iKey;
                    }
                    oFormulaName = (string)val[1];
                    oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, oFormulaName);
                }
            }
            catch (Exception ex)
            {
                oResult += new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return oResult;

        }

        public void OnFormulaChanged()
        {
            Result oResult = Result.Success;
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);
            // The typed name is resolved to a handler key. An unknown name gives 0, and 0 is still
            // written to the handler key after the validation message is set.
            string oFormulaName = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
            int iKey = GetEventHandlerKeyByName(oFormulaName);
            if (iKey == 0)
            {
                oResult += SetValidationMessage(_CONTROL_EDITBOX_FORMULA, Welririx.Core.ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
            }
            oCoFMulti.Formula.HandlerKey = iKey;
        }

        public Result OnFormulaSelect()
        {
            Result oResult = Result.Success;

            try
            {
                // Opens the formula popup for the multiplier's moniker and method signature; the
                // choice comes back through FormulaPopupClosed.
                oResult += SelectEventKey(_COMPONENT_COFMULTI, "CoFMultiplierFormula", "Set Consequence of Failure Multiplier Formula", new EventDelegate(FormulaPopupClosed));
            }
            catch (Exception e)
            {
                return new Result(0, ResultSeverity.Error, e.Message, e);
            }
            return oResult;
        }

        /// <summary>
        /// Looks up the name on a new component through LoadByID. It returns true unless the result
        /// reports no data, so a failed load that is not no-data also counts as existing.
        /// </summary>
        protected bool DoesCoFMNameExist(String Name)
        {
            Result oResult = Result.Success;
            ICoFMultiplier multiplier = (ICoFMultiplier)NewComponent(_COMPONENT_COFMULTI);
            multiplier.Name = Name;
            oResult = multiplier.LoadByID();

            return !oResult.IsNoDataFound;

        }

        /// <summary>
        /// Returns true only when the name loads successfully and belongs to a different key, so
        /// the record being edited may keep its own name. For example, when editing key 12, a
        /// lookup that returns key 12 gives false and one that returns key 9 gives true.
        /// </summary>
        protected bool DoesCoFMNameExist(String Name, int key)
        {
            Result oResult = Result.Success;
            bool bDoesExist = false;
            ICoFMultiplier multiplier = (ICoFMultiplier)NewComponent(_COMPONENT_COFMULTI);
            multiplier.Name = Name;
            oResult = multiplier.LoadByID();
            if (oResult.IsSuccess && (!oResult.IsNoDataFound) && multiplier.CoFMultiplierKey != key)
            {
                    bDoesExist = true;
            }

            return bDoesExist;

        }

        public Result OnFailureDefinitionPopup()
        {
            Result oResult = Result.Success;
            // The selection from this search returns through OnSelectFailureDefn.
            oResult += SystemPopupSearch("Welririx.AssetManagement.Failure", "Failure.Failure", new EventDelegate(OnSelectFailureDefn));
            return oResult;
        }

        /// <summary>
        /// Checks the name first, leaving out the record's own key. A clash sets a message on
        /// EBCoFMultiplier and nothing is saved. Next, at least one asset group is required: zero
        /// groups sets a message on gAssetGroups and returns early. Otherwise the result of
        /// DefaultUpdateRule replaces oResult. With no registered component, Success is returned
        /// and nothing is saved.
        /// </summary>
        public Result OnSaveCoFMultiplier()
        {
            String sReqMessage;
            Result oResult = Result.Success;
            //Get the current component
            ICoFMultiplier oCoFMulti = (ICoFMultiplier)CompList.GetByID(_COFMULTI);

            if (oCoFMulti != null)
            {
                if (!DoesCoFMNameExist(oCoFMulti.Name, oCoFMulti.CoFMultiplierKey))
                {
                    if (oCoFMulti.AssetGroups.Count == 0)
                    {
                        String sRequired = "CoFMAssetGroupsRequired";
                        sReqMessage = LoadLocalString(sRequired, "CoFMAssetGroupsRequired");
                        oResult += SetValidationMessage("gAssetGroups", sReqMessage);
                        return oResult;
                    }
                    else
                    {
                        //invoke a wide/deep save
                        oResult = DefaultUpdateRule();
                    }
                }
                else
                {
                    String sRequired = "CoFMNameExists";
                    sReqMessage = LoadLocalString(sRequired, "CoFMNameExists");
                    oResult += SetValidationMessage("EBCoFMultiplier", sReqMessage);
                }
            }
            return oResult;
        }

        #endregion

        #region oAssetCoFGroup list add functions

        private bool CheckForDuplicate(ICoFMultiplier oCoFMulti, int AddingAssetGroupKey)
        {
            bool bIsNotDup = true;

            // A linear scan that stops at the first matching group key.
            foreach (ICoFMultiplierAssetGroup item in oCoFMulti.AssetGroups)
            {
                if (item.AssetGroup.GroupKey == AddingAssetGroupKey)
                {
                    bIsNotDup = false;
                    break;
                }
            }

            return bIsNotDup;
        }


        #endregion

        #region popup functions

        //Functions to retain state during Multiplier Formula popup and during control save and load
        string GetControlName(string sName)
        {
            // Returns the first control key in VContext.ControlValues that ends with sName, or an
            // empty string when none does. With several matches, the one returned depends on the
            // dictionary's enumeration order.
            string oValue = "";

            
            IDictionaryEnumerator enumer = VContext.ControlValues.GetEnumerator();
            if (enumer != null)
            {
                while (enumer.MoveNext())
                {
                    if (enumer.Key.ToString().EndsWith(sName))
                    {
                        oValue = enumer.Key.ToString();
                        break;
                    }
                }
            }

            return oValue;
        }


        private string GetEventHandlerNameByKey(int EventKey)
        {
            Result oResult = Result.Success;
            // Loads the handler by primary key and returns its display name; a failed load returns
            // an empty string.
            IEventHandler oHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");

            oHandler.PrimaryKey = EventKey;
            oResult = oHandler.LoadByKey();
            if (oResult.IsSuccess)
            {
                return oHandler.HandlerDisplayName;
            }
            return "";
        }

        private int GetEventHandlerKeyByName(string EventName)
        {
            Result oResult = Result.Success;
            // Looks up the handler by display name through LoadByID; a failed load returns 0,
            // which the formula-change handler treats as name not found.
            IEventHandler oHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");

            oHandler.HandlerDisplayName = EventName;
            oResult = oHandler.LoadByID();
            if (oResult.IsSuccess)
            {
                return oHandler.HandlerKey; 
            }
            return 0;
        }


         private Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
        {
            Result oResult = Result.Success;

            //Save the current source before invoking the popup
            SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);

            // The popup applet receives its arguments by position in this array, and the delegate
            // receives the values the popup sends back when it closes.
            oResult += CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate, new object[] { true, BusinessObjectMoniker, MethodSignature, -1, ScreenTitle,0,0,0});
            return oResult;
        }

        #endregion

        #region Popup Grid Helper Functions

        private void SavePopupSelectionToState(GridState oGridState)
        {
            string sPopString = "";

            if (oGridState != null && oGridState.SelectedKey != null && sPopString != null)
            {

                int iKey = int.Parse(oGridState.SelectedKey.ToString());
                string sDisplayName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
            }
        }

        #endregion


    }
}
