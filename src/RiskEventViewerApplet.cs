/*
 * Drives a risk-event viewer page and a popup for rating one consequence-of-failure (CoF) type;
 * both run in one applet class. SetDefaultValues puts the risk event, its result, a single event
 * CoF and a CoF type into CompList under fixed keys, and every later handler fetches them back by
 * those keys. InitialLoad chooses the viewer or popup path by page name. Two state values, edit
 * mode and override, decide whether CoFs, mitigations and the PoF controls can be changed, so
 * InitialLoad or LoadEvent must store them before any handler reads them. Saving copies control
 * values into the event, saves it, and recalculates only when something changed; LoadEvent and
 * LoadResult then push the reloaded values back to the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// Applet for one risk event; its handlers read the components that SetDefaultValues registers
    /// in CompList under the key constants below.
    /// </summary>
    public class RiskEventViewerApplet : InfoViewerApplet
    {
        /// <summary>
        /// Component type names handed to NewComponent or ServerApplication.NewComponent to create
        /// the business objects this applet works with.
        /// </summary>
        protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskEvent";
        protected const string _COMPONENT_RESULT = "Welririx.AssetManagement.Risk.Mgmt.RiskEventResult";
        protected const string _COMPONENT_RECOF = "Welririx.AssetManagement.Risk.Mgmt.RiskEventCoF";
        protected const string _COMPONENT_COFGROUP = "Welririx.AssetManagement.Risk.Mgmt.CoFGroup";
        protected const string _COMPONENT_POFTYPE = "Welririx.AssetManagement.Risk.Mgmt.PoFType";
        protected const string _COMPONENT_COFTYPE = "Welririx.AssetManagement.Risk.Mgmt.CoFType";

        /// <summary>
        /// CompList keys; every GetByID call looks a component up by one of these, so each must
        /// match the key used when the component was added in SetDefaultValues.
        /// </summary>
        protected const string _RISKEVENT = "RiskEvent";
        protected const string _RISKEVENTRESULT = "RiskEventResult";
        protected const string _RECOF = "RiskEventCoF";
        protected const string _COFT = "CoFType";


        /// <summary>
        /// Page paths appended to PagePath: the viewer opens as a normal window from InitView, and
        /// the CoF page opens as a modal window from OnCoFUpdate.
        /// </summary>
        protected const string _PAGE_VIEW = @"/RiskEvent/RiskEvent_Viewer.aspx";
        protected const string _PAGE_VIEW_COF = @"/RiskEvent/RiskEventCoF_Popup.aspx";
        protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";

        // grids
        private const string _CONTROL_GRID_COF = "gCoFType";
        /// <summary>
        /// The mitigations grid is refreshed through its GridState after AddMitigations and after
        /// an override is removed.
        /// </summary>
        private const string _CONTROL_GRID_MIT = "gMitigations";

        // iEdits
        private const string _CONTROL_EDITBOX_POFT = "EBPoFType";
        /// <summary>
        /// These three controls are shown, hidden or cleared by OnPoFTypeChange according to the
        /// PoF type's method; only one of them is visible for a given method.
        /// </summary>
        private const string _CONTROL_EDITBOX_FORMULA = "EBPoFFormula";
        private const string _CONTROL_EDITBOX_NA = "EBPoFNA";
        private const string _CONTROL_DROPDOWN_RATING = "ddPoFRating"; 

        // applet variables
        private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession"; 
        /// <summary>
        /// State keys whose values are stored as bool; the handlers unbox them with (bool) casts,
        /// so InitialLoad or LoadEvent must have saved them first.
        /// </summary>
        private string _STATE_VARIABLE_EDITMODE = "EditMode"; 
        private string _STATE_VARIABLE_OVERRIDE = "Override";

        /// <summary>
        /// The multiplier boxes are written by LoadEvent and read by GetEvent, which finds their
        /// full names through GetControlName.
        /// </summary>
        private const string _CONTROL_EDITBOX_COFG = "EBCoFGroup";
        private const string _CONTROL_EDITBOX_POFMULT = "EBPoFMulti";
        private const string _CONTROL_EDITBOX_COFMULT = "EBCoFMulti";

        /// <summary>
        /// Setup a new Risk Event and load it into the Component List.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            // The base defaults run first, and the four components are added to CompList
            // afterwards.
            Result result = base.SetDefaultValues();

            if (CompList != null)
            {
                // Each component is added only when NewComponent returned an object, so any later
                // GetByID lookup for that key can still return null.
                IRiskEvent oRiskEvent = (IRiskEvent)NewComponent(_COMPONENT, CurrentUser);
                if (oRiskEvent != null)
                    CompList.Add(oRiskEvent, _RISKEVENT);

                IRiskEventResult oRiskEventResult = (IRiskEventResult)NewComponent(_COMPONENT_RESULT, CurrentUser);
                if (oRiskEventResult != null)
                    CompList.Add(oRiskEventResult, _RISKEVENTRESULT);

                // The CoF and CoF type components are created without CurrentUser, unlike the
                // event and its result above.
                IRiskEventCoF oRiskEventCoF = (IRiskEventCoF)NewComponent(_COMPONENT_RECOF);
                if (oRiskEventCoF != null)
                    CompList.Add(oRiskEventCoF, _RECOF);

                ICoFType oCoFT = (ICoFType)NewComponent(_COMPONENT_COFTYPE);
                if (oCoFT != null)
                    CompList.Add(oCoFT, _COFT);
            }

            return result;
        } 

        /// <summary>
        /// Loads the current Event Maintenance item object. If the Event
        /// Maintenance Item doesn't exist or records is empty a blank entry will be presented.
        /// Called at the end of page processing.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            // Any exception is shown in an error box, and the result gathered before the failure
            // is returned.
            try
            {
                // locate the current risk event object
                // Initial load for a specific risk event
                if (Page.ViewPage == "RiskEvent_Viewer.aspx")
                {
                    // Viewer page path: the base load runs before the method dropdown is filled
                    // and the event panels are populated.
                    oResult = base.InitialLoad();
                    // add default method values to table: formula & rating
                    DropDownBox ddb = FindControl("ddbMethod") as DropDownBox;
                    if (ddb != null)
                    {
                        DropDownItem ddi;

                        // Two fixed entries, each a display text and a value; the default is the
                        // Rating entry, so the formula box is hidden, the default value box shown
                        // and the item grid enabled, the same as the Rating case of
                        // OnMethodChanged.
                        ddi = new DropDownItem("Formula", "70", "");
                        ddb.Items.Add(ddi);
                        ddi = new DropDownItem("Rating", "76", "");
                        ddb.Items.Add(ddi);
                        ddb.DefaultValue = "76";
                        oResult += SetControlAttribute("EBFormula", "Visible", false);
                        oResult += SetControlAttribute("EBDefaultValue", "Visible", true);
                        oResult += SetControlAttribute("gRiskEventItem", "Enabled", true);
                    }
                    
                    IRiskEvent iRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                    if (iRiskEvent != null)
                    {
                        // LoadEvent runs before LoadResult because LoadEvent reloads the result
                        // component for this event's key, and LoadResult then copies those values
                        // into the controls.
                        oResult += LoadEvent();
                        oResult += LoadResult();

                        // initialize state variables
                        SaveStateValue(_STATE_VARIABLE_EDITMODE, false);
                        // Edit mode starts off and the override flag mirrors the stored event, so
                        // the CoF and mitigation handlers refuse changes until the user clicks
                        // edit on an overridden event.
                        SaveStateValue(_STATE_VARIABLE_OVERRIDE, iRiskEvent.OverrideRiskValues);
                    }
                }
                // Initial load for a new CoF risk event cof
                else
                {
                    // Popup path: the CoF type component takes the type of the event CoF being
                    // rated, is reloaded by key, and then LoadCoFTRating fills the popup controls
                    // and rating list.
                    IRiskEventCoF oRiskEventCoF = (IRiskEventCoF)CompList.GetByID(_RECOF);
                    if (oRiskEventCoF != null)
                    {
                        ICoFType oCoft = (ICoFType)CompList.GetByID(_COFT);
                        oResult += oCoft.CopyFrom(oRiskEventCoF.CoFType);
                        oResult += oCoft.LoadByKey();
                        oResult += LoadCoFTRating();
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Used by other applet to start the Info Viewer
        /// </summary>
        /// <param name="iRiskEventKey"></param>
        public Result InitView(int iRiskEventKey)
        {
            Result oResult = Result.Success;

            // initialize infoviewer
            InitInfoViewer(iRiskEventKey, _RISKEVENT);
            
            IRiskEvent iRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            if (iRiskEvent != null)
            {
                // The key is assigned before LoadByKey. The result is loaded only when the event
                // load succeeded, and the window opens only when both loads succeeded, so a
                // failure returns the gathered result with no window opened.
                iRiskEvent.RiskEventKey = iRiskEventKey;
                oResult += iRiskEvent.LoadByKey();
                if (oResult.IsSuccess)
                {
                    IRiskEventResult iRiskEventResult = (IRiskEventResult)CompList.GetByID(_RISKEVENTRESULT);
                    oResult += iRiskEventResult.Load(iRiskEventKey);
                    if (oResult.IsSuccess)
                    {
                        string sPage = PagePath + _PAGE_VIEW;
                        oResult += OpenWindow(sPage, 800, 876);
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Recalculate the Risk Event
        /// </summary>
        /// <returns></returns>
        public Result OnRecalculateRisk()
        {
            Result oResult = Result.Success;

            // just in case they changed some critical attribute values
            // recalculate and save those values
            try
            {
                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                // Builds a single recalculation run: one criteria entry for this event's asset, a
                // fixed run name, today's server date as effective date and the event's risk book.
                IRecalculateRisk oRecalc = (IRecalculateRisk)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk", CurrentUser);
                IRecalculateRiskCriteria oCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", CurrentUser);
                IRiskEventResult oRiskEventResult = (IRiskEventResult)CompList.GetByID(_RISKEVENTRESULT);

                if (oRecalc != null)
                {
                    oCriteria.Asset = oRiskEvent.Asset;

                    // fill the required fields
                    oRecalc.Name = "TempAssetCalc";
                    oRecalc.RecalculateRiskCriterias.Add(oCriteria);
                    oRecalc.SelectionType = RiskCalculationType.CalculationsCriteriaDefinition;
                    oRecalc.EffectiveDate = ServerApplication.GetDateToday();
                    oRecalc.RiskBook = oRiskEvent.RiskBook;

                    // Validate data
                    oResult += oRecalc.ValidateData();
                    if (!oResult.IsSuccess)
                        return oResult;

                    // Calculate Risk
                    oResult += oRecalc.CalculateRisk();
                    if (!oResult.IsSuccess)
                        return oResult;

                    //Load the RiskEvent into the comp list
                    oResult += oRiskEvent.Load();
                    if (!oResult.IsSuccess)
                        return oResult;

                    oResult += oRiskEventResult.Load();
                    if (!oResult.IsSuccess)
                        return oResult;

                    // reload the panels
                    oResult += LoadEvent();
                    oResult += LoadResult();
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Save the Risk Event.
        /// </summary>
        public Result OnSaveRiskEvent()
        {
            Result oResult = Result.Success;

            try
            {
                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                // Set from dirty checks on the event itself, its mitigations and its CoFs, taken
                // after GetEvent and before the save, so the recalculation decision covers the
                // values just pulled from the controls.
                bool bDirty = false;

                if (oRiskEvent != null)
                {
                    // update object values with user input from the applet
                    oResult += GetEvent();

                    // only recalculate if there's a change in the data
                    if ((oRiskEvent.IsDirty()) ||
                        (oRiskEvent.Mitigations.IsDirty()) ||
                        (oRiskEvent.CoFs.IsDirty()))
                        bDirty = true;

                    // save risk event records
                    oResult = DefaultUpdateRule();
                    if (oResult == Result.Success)
                    {
                        // After a successful save the rating dropdown and override controls are
                        // disabled and edit mode is cleared; recalculation runs only if one of the
                        // three dirty checks was true, otherwise the stored results are left as
                        // they are.
                        oResult += EnableControl(_CONTROL_DROPDOWN_RATING, false);

                        oResult += OnClickOverride(false);

                        // save state to edithmode to false
                        SaveStateValue(_STATE_VARIABLE_EDITMODE, false);

                        if (bDirty)
                            oResult += OnRecalculateRisk();
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Save the Cof rating.
        /// </summary>
        public Result OnSaveRiskEventCoF()
        {
            Result oResult = Result.Success;

            try
            {
                IRiskEventCoF oRiskEventCoF = (IRiskEventCoF)CompList.GetByID(_RECOF);
                if (oRiskEventCoF != null)
                {
                    // The rating chosen in the popup dropdown becomes the event CoF's item key,
                    // and the item is reloaded by that key.
                    oRiskEventCoF.CoFItem.CoFTypeItemKey = Converter.CastToInt(GetControlValue("ddbRating"));
                    oResult = oRiskEventCoF.CoFItem.LoadByKey();
                }

                // update the actual child applet
                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                // Each CoF of the event whose CoF type key matches the popup's type receives a
                // copy of the newly loaded item, so the change reaches the event that is saved
                // later.
                foreach (IRiskEventCoF iReCof in oRiskEvent.CoFs)
                {
                    if (iReCof.CoFType.CoFTypeKey == oRiskEventCoF.CoFType.CoFTypeKey)
                    {
                        // update from the popup
                        oResult += iReCof.CoFItem.CopyFrom(oRiskEventCoF.CoFItem);
                    }
                }

                // update the parent
                oResult += ValidateChildApplets();
                oResult += CloseModalView("ReloadCoFGroupItems");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }
                
        /// <summary>
        /// Perform edit when the edit button is clicked
        /// </summary>
        public override Result InfoEditButtonClicked(string editID)
        {
            Result oResult = Result.Success;

            // The override flag is read from state before any controls change.
            bool bOverrideOn = (bool)GetStateValue(_STATE_VARIABLE_OVERRIDE);

            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            if (oRiskEvent != null)
            {
                // An overridden event gets the full PoF redraw, which enables the rating dropdown
                // for Rating types; otherwise only values are shown. SetPoFRating then selects the
                // stored rating.
                if (oRiskEvent.OverrideRiskValues)
                    OnPoFTypeChange(oRiskEvent.PoFType.PoFTypeKey, false);
                else
                    OnPoFTypeChange(oRiskEvent.PoFType.PoFTypeKey, true);

                SetPoFRating();
            }

            // The action button is disabled while editing; the attribute is sent under both
            // spellings.
            oResult += Page.AddCommand(new CmdSetControlAttribute("butAction", "Enabled", false));
            oResult += Page.AddCommand(new CmdSetControlAttribute("butAction", "enabled", false));

            // Override controls are turned back on only when the state flag says the event is
            // overridden.
            if (bOverrideOn)
                oResult += OnClickOverride(true);

            oResult += base.InfoEditButtonClicked(editID);

            // These commands are queued after the base edit handler and after the override step,
            // and they turn off both editing and enabled on the CoF grid.
            oResult += Page.AddCommand(new CmdSetControlAttribute(_CONTROL_GRID_COF, "EditEnabledEvent", false));
            oResult += Page.AddCommand(new CmdSetControlAttribute(_CONTROL_GRID_COF, "enabled", false));

            // Edit mode set here blocks next and previous navigation and, together with override,
            // allows CoF updates and mitigation adds.
            SaveStateValue(_STATE_VARIABLE_EDITMODE, true);
            
            return oResult;
        }

        /// <summary>
        /// Move to the next eventmaintenance.viewerapplet	Applet in the collection
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            // In edit mode the move is refused: a message is shown and the edit handler runs again
            // so the edit controls stay in place.
            bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);

            if (!bEditMode)
            {
                // move to the next information
                oResult += base.InfoNextButtonClicked(val, windowClosed);

                // After the base moves to the next record, edit mode is cleared and both panels
                // are reloaded for the new event.
                SaveStateValue(_STATE_VARIABLE_EDITMODE, false);

                oResult += LoadEvent();
                oResult += LoadResult();
            }
            else
            {
                oResult += OpenMessageBox(LoadLocalString("SaveChangesBeforeMoveNext"));
                oResult += InfoEditButtonClicked("btn_EditProcess");
            }

            return oResult;
        }

        /// <summary>
        /// Move to the previous eventmaintenance.viewerapplet	applet in the collection
        /// </summary>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result oResult = Result.Success;

            bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);

            if (!bEditMode)
            {
                // Same flow as moving next: base navigation, edit mode off, then event and result
                // panels reloaded.
                oResult += base.InfoPreviousButtonClicked(val, windowClosed);

                SaveStateValue(_STATE_VARIABLE_EDITMODE, false);

                oResult += LoadEvent();
                oResult += LoadResult();
            }
            else
            {
                // The refusal uses its own localized message and then re-enters edit mode through
                // the same handler as moving next.
                oResult += OpenMessageBox(LoadLocalString("SaveChangesBeforeMovePrevious"));
                oResult += InfoEditButtonClicked("btn_EditProcess");
            }

            return oResult;
        }

        /// <summary>
        /// On CoF Update
        /// </summary>
        /// <param name="iItemKey"></param>
        /// <returns></returns>
        public Result OnCoFUpdate(int iItemKey)
        {
            Result oResult = Result.Success;
            bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);
            bool bOverride = (bool)GetStateValue(_STATE_VARIABLE_OVERRIDE);

            // load the coft
            if ((bEditMode) && (bOverride != false))
            {
                string sError;

                IRiskEventCoF oRiskEventCoF = (IRiskEventCoF)CompList.GetByID(_RECOF);
                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                // The clicked item is loaded by key, its CoF type key is copied over and the type
                // is loaded. Each step continues only when the gathered result equals
                // Result.Success.
                oRiskEventCoF.CoFItem.CoFTypeItemKey = iItemKey;
                oResult += oRiskEventCoF.CoFItem.LoadByKey();

                if (oResult == Result.Success)
                {
                    oRiskEventCoF.CoFType.CoFTypeKey = oRiskEventCoF.CoFItem.CoFType.CoFTypeKey;
                    oResult += oRiskEventCoF.CoFType.LoadByKey();

                    if (oResult == Result.Success)
                    {
                        // Only CoF types whose method is Rating open the rating popup; any other
                        // method shows a message instead.
                        if (oRiskEventCoF.CoFType.Method == RiskCoFTypeMethod.Rating)
                        {
                            oResult += OpenModalWindow(PagePath + _PAGE_VIEW_COF, 650, 386, "Risk Event - Consequence of Failure Type Rating");
                        }
                        else
                        {
                            sError = "CanOnlyUpdateRiskEventConsequenceOfFailureTypeRating";
                            oResult += OpenMessageBox(LoadLocalString(sError));
                        }
                    }
                }
            }
            else
            {
                // cannot update cof group criteria
                string sError;

                sError = "RiskEventNotOverridenCoFT";
                oResult += OpenMessageBox(LoadLocalString(sError));
            }

            return oResult;
        }

        /// <summary>
        /// On Select Override
        /// </summary>
        public Result OnSelectOverride()
        {
            Result oResult = Result.Success;

            try
            {
                // Outside edit mode the call does nothing and shows no message; inside it the
                // override controls are enabled and the flag is stored.
                bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);
                if (bEditMode)
                {
                    oResult += OnClickOverride(true);
                    SaveStateValue(_STATE_VARIABLE_OVERRIDE, true);
                } 
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// On Unselect Override
        /// </summary>
        public Result OnUnselectOverride()
        {
            Result oResult = Result.Success;

            try
            {
                bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);
                if (bEditMode)
                {
                    // Asks for confirmation; the clicked button is passed to
                    // OnUnselectOverrideButton, which does the actual removal.
                    oResult += OpenMessageBox(
                        LoadLocalString("RiskEventUnselectOverride"),
                        new EventDelegate(OnUnselectOverrideButton),
                        CmdShowMessageBox.MessageBoxButton.Yes);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// On unselect override ticket
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public Result OnUnselectOverrideButton(params object[] vals)
        {
            Result oResult = Result.Success;

            try
            {
                // Proceeds only when the first value's text equals the name of the Yes button; an
                // empty array or any other button leaves the override in place.
                if (
                    (vals.Length > 0) &&
                    (vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Yes.ToString()))
                {
                    IRiskEvent iRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);

                    // The override is removed from the event first; if that fails, the grids, PoF
                    // controls and state flag are left unchanged.
                    oResult += iRiskEvent.RemoveOverride();
                    if (!oResult.IsSuccess)
                        return oResult;

                    // REFRESH MITIGATIONS
                    GridState gridMit = (GridState)GetControlValue(GetDecoratedName(_CONTROL_GRID_MIT));
                    if (gridMit != null)
                        oResult += gridMit.Refresh(true);
                    // END REFRESH

                    // REFRESH OF TYPES
                    GridState gridCofts = (GridState)GetControlValue(GetDecoratedName(_CONTROL_GRID_COF));
                    if (gridCofts != null)
                        oResult += gridCofts.Refresh(true);
                    // END REFRESH

                    // Reload PoFType and cancel override
                    OnPoFTypeChange(iRiskEvent.PoFType.PoFTypeKey, true);
                    SetPoFRating();

                    // Override controls are disabled and the flag is cleared only after everything
                    // above has run.
                    oResult += OnClickOverride(false);
                    SaveStateValue(_STATE_VARIABLE_OVERRIDE, false);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Invokes by opened costfactor group popup window.
        /// </summary>
        /// <param name="val">Costfactor group key that is selected</param>
        public Result CoFGroupPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            
            // The first callback value must be a boxed int; with no values the key falls back to
            // 1. The load result replaces the gathered one, and the group name is written to the
            // box even when the load fails.
            ICoFGroup oCoFGroup = (ICoFGroup)NewComponent(_COMPONENT_COFGROUP);
            if (val.Length > 0)
                oCoFGroup.CoFGroupKey = (int)val[0];
            else
                oCoFGroup.CoFGroupKey = 1;

            oResult = oCoFGroup.LoadByKey();
            oResult += SetControlValue(_CONTROL_EDITBOX_COFG, oCoFGroup.Name);

            return oResult;
        }

        /// <summary>
        /// Invokes by opened formula popup window.
        /// </summary>
        /// <param name="val">Risk formula event key that is selected</param>
        public Result FormulaPopupClosed(params object[] val)
        {
            Result oResult = Result.Success;
            try
            {
                // Only a callback with exactly two values (key, then display name) is handled;
                // just the name reaches the formula box. A cast failure becomes an error Result
                // here instead of an error box.
                if (val.Length == 2)
                {
                    IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_COMPONENT);
                    int iFormulaEventKey = (int)val[0];
                    string sFormulaEventName = (string)val[1];

                    oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, sFormulaEventName);
                }
            } catch (Exception e)
            {
                oResult += new Result(0, ResultSeverity.Error, e.Message, e);
            }

            return oResult;
        }
      
        /// <summary>
        /// Clear the cache stored in the session level and call the inherit base method at the end
        /// </summary>
        public Result OnClosePage()
        {
            // The returned result is never changed, so this method returns Result.Success even
            // after a cleanup failure.
            Result oResult = Result.Success;

            try
            {
                CleanUpStateSettings();
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }

        /// <summary>
        /// Show list of Pof Type
        /// </summary>
        public Result OnPoFTypePopup()
        {
            Result oResult = Result.Success;
            // Opens the PoF type lookup searched on PoFType.Name; the selection comes back through
            // OnSelectPoFType.
            oResult += SystemPopupSearch("Welririx.AssetManagement.Risk.Mgmt.PoFTypeLookupApplet", "PoFType.Name", 
                new EventDelegate(OnSelectPoFType));

            return oResult;
        }

        /// <summary>
        /// On PoF Type change by user.
        /// </summary>
        public void OnPoFTypeChange()
        {
            Result oResult = Result.Success;

            // The typed name is resolved to a key, where 0 means not found. Even then the key, 0
            // included, is assigned to the event and the PoF controls are redrawn with editing
            // enabled.
            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            string sPoFType = (string)GetControlValue(_CONTROL_EDITBOX_POFT);
            int iPoFTKey = GetPoFTKeyByName(sPoFType);

            if (iPoFTKey == 0)
                oResult += SetValidationMessage(_CONTROL_EDITBOX_POFT, ServerApplication.Strings.LoadLocalString("PoFTNameNotFound", this));

            // retrieve pof type key
            oRiskEvent.PoFType.PoFTypeKey = iPoFTKey;
            OnPoFTypeChange(iPoFTKey, false);
        }

        /// <summary>
        /// The warning is raise when user selected to navigate to next Info
        /// </summary>
        public Result OnNextBuuton()
        {
            Result oResult = Result.Success;
                        
            return oResult;
        }

        /// <summary>
        /// The warning is raise when user selected to navigate to previous Info
        /// </summary>
        public Result OnPreviousBuuton()
        {
            Result oResult = Result.Success;

            return oResult;
        }

        /// <summary>
        /// On change pof type = method.
        /// </summary>
        /// <returns></returns>
        public Result OnMethodChanged()
        {
            Result oResult = Result.Success;
            // Reads the method dropdown's current value and passes it to the overload below.
            string sMethod = (string)GetControlValue("ddbMethod");

            oResult = OnMethodChanged(sMethod);

            return oResult;
        }

        /// <summary>
        /// On Method changed
        /// </summary>
        /// <param name="sMethod"></param>
        /// <returns></returns>
        public Result OnMethodChanged(string sMethod)
        {
            Result oResult = Result.Success;

            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            if (oRiskEvent != null)
            {
                // Null, empty and "1" leave the controls unchanged. Enum.Parse accepts a member
                // name or a numeric string, and a number with no named member falls to the default
                // case, while text that is neither throws.
                if ((sMethod != null) && (sMethod != "") && (sMethod != "1"))
                {
                    RiskPoFTypeMethod eMethod = (RiskPoFTypeMethod)System.Enum.Parse(typeof(RiskPoFTypeMethod), sMethod);
                    
                    switch (eMethod)
                    {
                        case RiskPoFTypeMethod.Formula:
                            oResult += SetControlAttribute("EBFormula", "Visible", true);
                            oResult += SetControlAttribute("EBDefaultValue", "Visible", false);
                            // Formula shows the formula box, hides the default value box and
                            // disables the item grid; Rating and every other method do the
                            // reverse.
                            oResult += SetControlAttribute(GetDecoratedName("gRiskEventItem"), "enabled", false);
                            break;

                        case RiskPoFTypeMethod.Rating:
                            oResult += SetControlAttribute("EBFormula", "Visible", false);
                            oResult += SetControlAttribute("EBDefaultValue", "Visible", true);
                            oResult += SetControlAttribute(GetControlName("gRiskEventItem"), "enabled", true);
                            break;

                        default:
                            oResult += SetControlAttribute("EBFormula", "Visible", false);
                            oResult += SetControlAttribute("EBDefaultValue", "Visible", true);
                            oResult += SetControlAttribute(GetControlName("gRiskEventItem"), "enabled", true);
                            break;
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// On Select PoF Type Popup.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public Result OnSelectPoFType(params object[] items)
        {
            Result oResult = Result.Success;
            // Expects at least two values with the grid state first; fewer values, or a grid with
            // no selected key, change nothing.
            int nValues = items.Length;

            if (nValues > 1)
            {
                GridState gsGrid = (GridState)items[0];
                IRiskEvent iRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);

                if (gsGrid.SelectedKey != null)
                {
                    // The selected key is unboxed as int, and the PoF controls are redrawn with
                    // editing enabled.
                    iRiskEvent.PoFType.PoFTypeKey = (int)gsGrid.SelectedKey;
                    OnPoFTypeChange(iRiskEvent.PoFType.PoFTypeKey, false);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Reload cof group items
        /// </summary>
        public Result ReloadCoFGroupItems()
        {
            Result oResult = Result.Success;
            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);

            if (oRiskEvent != null)
            {
                GridState gsGrid = (GridState)GetControlValue(GetDecoratedName(_CONTROL_GRID_COF));
                // The table is rebuilt on every call with one row per event CoF, in the order the
                // event's CoFs are enumerated; the columns give the type, its method and formula,
                // and the chosen item with its value.
                DataTable dtTable = new DataTable();

                dtTable.Columns.Add("gcCoFTypeKey", typeof(int));
                dtTable.Columns.Add("gcName", typeof(string));
                dtTable.Columns.Add("gcMethod", typeof(string));
                dtTable.Columns.Add("gcFormula", typeof(string));
                dtTable.Columns.Add("gcCoFRatingKey", typeof(int));
                dtTable.Columns.Add("gcCoFRating", typeof(string));
                dtTable.Columns.Add("gcCoFRatingValue", typeof(double));

                foreach (IRiskEventCoF iRiskEventCoF in oRiskEvent.CoFs)
                {
                    dtTable.Rows.Add(
                        iRiskEventCoF.CoFType.CoFTypeKey,
                        iRiskEventCoF.CoFType.Name,
                        iRiskEventCoF.CoFType.Method,
                        iRiskEventCoF.CoFType.Formula.HandlerDisplayName,
                        iRiskEventCoF.CoFItem.CoFTypeItemKey,
                        iRiskEventCoF.CoFItem.Name,
                        iRiskEventCoF.CoFItem.Value);
                }

                // A live grid state is cleared before the new rows are added; otherwise the
                // server-side grid is found by ID and the rows are added without clearing first.
                if (gsGrid != null)
                {
                    oResult += gsGrid.ClearData();
                    oResult += gsGrid.AddData(dtTable, false);
                }
                else
                {
                    Grid oGrid = (Grid)FindControl(_CONTROL_GRID_COF);

                    if (oGrid != null)
                        oResult += oGrid.AddData(dtTable, false);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Save Mitigations.
        /// </summary>
        /// <returns></returns>
        public Result AddMitigations(params object[] items)
        {
            Result oResult = Result.Success;

            try
            {
                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                if (oRiskEvent != null)
                {
                    int nCount = oRiskEvent.Mitigations.Count;
                    IRiskEventMitigation oRiskEventMit;

                    // A selected key is added only when CheckForDuplicate finds no existing
                    // mitigation with it, e.g. existing keys 5 and 8 with selection 5 and 9 adds
                    // only 9.
                    foreach (object item in items)
                    {
                        if (CheckForDuplicate(Converter.CastToInt(item)))
                        {
                            oRiskEventMit = (IRiskEventMitigation)oRiskEvent.Mitigations.NewChild();

                            // The new child gets its mitigation key only when the selected item
                            // and the child's Mitigation object are both non-null.
                            if ((item != null) && (oRiskEventMit.Mitigation != null))
                            {
                                oRiskEventMit.Mitigation.MitigationKey = Converter.CastToInt(item);
                            }
                        }
                    }

                    // reload grid
                    GridState gridMit = (GridState)GetControlValue(GetDecoratedName(_CONTROL_GRID_MIT));
                    if (gridMit != null)
                        oResult += gridMit.Refresh(true);
                }
            }
            catch (Exception e)
            {
                // Failures are shown as the full exception text in a message box rather than in
                // the error box the other handlers use.
                oResult += OpenMessageBox(e.ToString());
            }

            return oResult;
        }

        /// <summary>
        /// Check for Duplicate.
        /// </summary>
        /// <param name="AddingMitigationKey"></param>
        /// <returns></returns>
        private bool CheckForDuplicate(int AddingMitigationKey)
        {
            // Returns true when no mitigation on the event has the given key, meaning the key may
            // be added; an empty list gives true.
            bool bResult = true;
            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            foreach (IRiskEventMitigation iRiskEventMit in oRiskEvent.Mitigations)
            {
                if (iRiskEventMit.Mitigation.MitigationKey == AddingMitigationKey)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// On Add Mitigation.
        /// </summary>
        public Result OnMitigationAdd()
        {
            Result oResult = Result.Success;

            try
            {
                bool bEditMode = (bool)GetStateValue(_STATE_VARIABLE_EDITMODE);
                bool bOverride = (bool)GetStateValue(_STATE_VARIABLE_OVERRIDE);
                string sError;

                // Same gate as OnCoFUpdate: the lookup opens only in edit mode on an overridden
                // event, and the chosen keys come back through AddMitigations.
                if ((bEditMode) && (bOverride != false))
                {
                    oResult = CallChildApplet(
                        "Welririx.AssetManagement.Risk.Mgmt.MitigationLookupApplet",
                        new EventDelegate(AddMitigations),
                        true,
                        true,                                                                           // allow multiselect
                        "Welririx.AssetManagement.Risk.Mgmt.Mitigation",                                //primary component
                        "Mitigation",                                                                   //seconday Component
                        -1,                                                                             //event key
                        "Select Mitigation",
                        0, 0, 0);
                }
                else
                {
                    // cannot update cof group criteria
                    sError = "RiskEventNotOverridenMit";
                    oResult += OpenMessageBox(LoadLocalString(sError));
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return oResult;
        }
               
        #region - Non-Client Methods -

        /// <summary>
        /// Cleans the state setting
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The applet's three state keys are cleared before the base cleanup. A failure shows
            // the localized message followed by the exception text instead of propagating.
            try
            {
                // clear relevant state variables
                ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
                ClearStateValue(_STATE_VARIABLE_EDITMODE);
                ClearStateValue(_STATE_VARIABLE_OVERRIDE);

                // clear remaining variables 
                base.CleanUpStateSettings();
            }
            catch (Exception e)
            {
                string sError = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
                OpenMessageBox(sError + " " + e.ToString());
            }
        }

        /// <summary>
        /// Clear Rating list
        /// </summary>
        /// <returns></returns>
        private Result ClearRatingList()
        {
            Result oResult = Result.Success;

            // Queues a client command that empties the rating dropdown, addressed by its decorated
            // name.
            oResult += Page.AddCommand(new CmdClearDropDownBox(
                GetDecoratedName(_CONTROL_DROPDOWN_RATING)));  
            
            return oResult;
        }

        /// <summary>
        /// Fill rating list
        /// </summary>
        /// <param name="oPoFType"></param>
        /// <returns></returns>
        private Result FillRatingList(IPoFType oPoFType)
        {
            Result oResult = Result.Success;
            // When the server control exists, the items are appended and the event's stored rating
            // becomes the default. Otherwise client commands clear the list and add each item, and
            // no default is set.
            DropDownBox ddbPoFRating = FindControl(_CONTROL_DROPDOWN_RATING) as DropDownBox;

            if (ddbPoFRating != null)
            {
                DropDownItem ddi;

                foreach (IPoFRatingItem iPoFRatingItem in oPoFType.PoFRatingItems)
                {
                    // Each rating item's key is stored as a string value, which SetPoFRating later
                    // matches with the same ToString form.
                    ddi = new DropDownItem(iPoFRatingItem.Name, iPoFRatingItem.PoFRatingItemKey.ToString(), "");
                    ddbPoFRating.Items.Add(ddi);
                }

                IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
                if (oRiskEvent != null)
                    ddbPoFRating.DefaultValue = oRiskEvent.PoFRatingItem.PoFRatingItemKey.ToString();
            }
            else
            {
                oResult += Page.AddCommand(new CmdClearDropDownBox(
                    GetDecoratedName(_CONTROL_DROPDOWN_RATING))); 

                foreach (IPoFRatingItem iPoFRatingItem in oPoFType.PoFRatingItems)
                {
                    oResult += Page.AddCommand(new CmdAddDropDownSelection(
                        GetDecoratedName(_CONTROL_DROPDOWN_RATING),
                        iPoFRatingItem.Name,
                        iPoFRatingItem.PoFRatingItemKey.ToString()));
                }
            }
            
            return oResult;
        }

        /// <summary>
        /// Retrieve the costfactor key based on the given costfactor group name.
        /// </summary>
        /// <param name="sCoFGName"></param>
        /// <returns></returns>
        private int GetCoFGKeyByName(string sCoFGName)
        {
            // Looks the group up by name through LoadByID and returns its key, or 0 when the load
            // fails.
            Result oResult = Result.Success;
            ICoFGroup oCoFGroup = (ICoFGroup)NewComponent(_COMPONENT_COFGROUP);
            oCoFGroup.Name = sCoFGName;

            oResult = oCoFGroup.LoadByID();
            if (oResult.IsSuccess)
                return oCoFGroup.CoFGroupKey;

            return 0;
        }

        /// <summary>
        /// Get the name of the object based on partial name.
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private string GetControlName(string sName)
        {
            // Returns the first control value key that ends with the given suffix, e.g.
            // "EBPoFMulti" matches any key ending in it; with several matches the dictionary's
            // enumeration order decides, and with none it returns an empty string.
            string sControlName = "";

            IDictionaryEnumerator oEnum = VContext.ControlValues.GetEnumerator();
            if (oEnum != null)
            {
                while (oEnum.MoveNext())
                {
                    if (oEnum.Key.ToString().EndsWith(sName))
                    {
                        sControlName = oEnum.Key.ToString();
                        break;
                    }
                }
            }

            return sControlName;
        }

        /// <summary>
        /// Retrieve the event handler display name based on event key.
        /// </summary>
        /// <param name="EventKey"></param>
        /// <returns></returns>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            Result oResult = Result.Success;
            // Loads an event handler by primary key and returns its display name, or an empty
            // string when the load fails.
            IEventHandler oHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            oHandler.PrimaryKey = EventKey;

            oResult = oHandler.LoadByKey();
            if (oResult.IsSuccess)
                return oHandler.HandlerDisplayName;

            return "";
        }

        /// <summary>
        /// Get the user entered all the control values
        /// Move the user entered values to the object
        /// </summary>
        private Result GetEvent()
        {
            Result oResult = Result.Success;

            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            if (oRiskEvent != null)
            {
                // only setting value for non-formula method using rating
                if (oRiskEvent.PoFType.Method == RiskPoFTypeMethod.Rating)
                    oRiskEvent.PoFRatingItem.PoFRatingItemKey = Converter.CastToInt(GetControlValue(_CONTROL_DROPDOWN_RATING));

                // get override values
                oRiskEvent.PoFMultiplierValue = Converter.CastToDouble(GetControlValue(GetControlName(_CONTROL_EDITBOX_POFMULT)));
                oRiskEvent.CoFMultiplierValue = Converter.CastToDouble(GetControlValue(GetControlName(_CONTROL_EDITBOX_COFMULT)));
            }

            return oResult;
        }

        /// <summary>
        /// Retrieve the pof type key based on the given name.
        /// </summary>
        /// <param name="EventName"></param>
        /// <returns></returns>
        private int GetPoFTKeyByName(string EventName)
        {
            Result oResult = Result.Success;
            IPoFType oPoFType = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
            oPoFType.Name = EventName;

            oResult = oPoFType.LoadByID();
            if (oResult.IsSuccess)
                return oPoFType.PoFTypeKey;

            return 0;
        }

        /// <summary>
        /// Load cot factor type customize rating
        /// </summary>
        /// <returns></returns>
        private Result LoadCoFTRating()
        {
            Result oResult = Result.Success;
            // Fills the popup controls from the CoF type component. The rating dropdown lists that
            // type's items and preselects the item currently on the event CoF.
            IRiskEventCoF iRiskEventCoF = (IRiskEventCoF)CompList.GetByID(_RECOF);
            if (iRiskEventCoF != null)
            {
                ICoFType iCoFType = (ICoFType)CompList.GetByID(_COFT);
                if (iCoFType != null)
                {
                    oResult += SetControlValue("EBCoFType", iCoFType.Name);
                    oResult += SetControlValue("EBDescription", iCoFType.Description);
                    oResult += SetControlValue("EBDefaultValue", iCoFType.DefaultValue);

                    DropDownBox ddb = FindControl("ddbRating") as DropDownBox;
                    if (ddb != null)
                    {
                        DropDownItem ddi;

                        foreach (ICoFTypeItem item in iCoFType.CoFTypeItems)
                        {
                            ddi = new DropDownItem(item.Name, item.CoFTypeItemKey.ToString(), "");
                            ddb.Items.Add(ddi);
                        }

                        ddb.DefaultValue = iRiskEventCoF.CoFItem.CoFTypeItemKey.ToString();
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Load Pof & Cof factor 
        /// </summary>
        /// <returns></returns>
        private Result LoadEvent()
        {
            Result oResult = Result.Success;

            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            if (oRiskEvent != null)
            {
                // Values-only redraw, so the rating dropdown stays disabled. SetPoFRating runs
                // after the list is filled so the stored rating can be selected, and the override
                // flag is refreshed from this event, which matters after navigation.
                OnPoFTypeChange(oRiskEvent.PoFType.PoFTypeKey, true);

                SetPoFRating();
                
                SaveStateValue(_STATE_VARIABLE_OVERRIDE, oRiskEvent.OverrideRiskValues);

                // getting multiplier values
                oResult += SetControlValue(_CONTROL_EDITBOX_POFMULT, oRiskEvent.PoFMultiplierValue);
                oResult += SetControlValue(_CONTROL_EDITBOX_COFMULT, oRiskEvent.CoFMultiplierValue);

                // getting results from risk event result
                IRiskEventResult iRiskEventResult = (IRiskEventResult)CompList.GetByID(_RISKEVENTRESULT);
                // The result component is reloaded for this event's key so that a following
                // LoadResult shows this event's figures.
                oResult += iRiskEventResult.Load(oRiskEvent.RiskEventKey);
            }

            return oResult;
        }

        /// <summary>
        /// Load Pof & Cof factor results.
        /// </summary>
        /// <returns></returns>
        private Result LoadResult()
        {
            Result oResult = Result.Success;

            // Each control is located by name suffix through GetControlName, so a value goes to
            // the first control whose name ends with the given text.
            IRiskEventResult iRiskEventResult = (IRiskEventResult)CompList.GetByID(_RISKEVENTRESULT);
            if (iRiskEventResult != null)
            {
                oResult += SetControlValue(GetControlName("EBPoFValue"), iRiskEventResult.PoFValue);
                oResult += SetControlValue(GetControlName("ebTotalPoF"), iRiskEventResult.TotalPoF);
                oResult += SetControlValue(GetControlName("ebPoFDescription"), iRiskEventResult.PoFDescription.Name);

                oResult += SetControlValue(GetControlName("EBCofValue"), iRiskEventResult.TotalCoF);
                oResult += SetControlValue(GetControlName("ebTotalCoF"), iRiskEventResult.TotalCoF);

                oResult += SetControlValue(GetControlName("ebCriticality"), iRiskEventResult.Criticality.Name);
                oResult += SetControlValue(GetControlName("ebMaximumRiskScore"), iRiskEventResult.MaximumRiskScore);
                oResult += SetControlValue(GetControlName("ebMitScore"), iRiskEventResult.MitigationScore);
                oResult += SetControlValue(GetControlName("ebRiskScore"), iRiskEventResult.RiskScore);
                oResult += SetControlValue(GetControlName("ebRiskCost"), iRiskEventResult.RiskCost);
                oResult += SetControlValue(GetControlName("ebRiskRating"), iRiskEventResult.RiskRating);
            }

            return oResult;
        }

        /// <summary>
        /// Enable / Disable PoF Type, PoF Rating, Mitigations, CoFs grids
        /// </summary>
        /// <param name="bTicked"></param>
        /// <returns></returns>
        private Result OnClickOverride(bool bTicked)
        {
            // One flag switches six controls at once: the PoF type box, rating dropdown and both
            // multiplier boxes through enabled, and the CoF and mitigation grids through
            // EditEnabledEvent.
            Result oResult = Result.Success;

            if (bTicked)
            {
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_POFT), "enabled", true);
                oResult += SetControlAttribute(GetControlName(_CONTROL_DROPDOWN_RATING), "enabled", true);
                oResult += SetControlAttribute(GetControlName(_CONTROL_GRID_COF), "EditEnabledEvent", true);
                oResult += SetControlAttribute(GetControlName(_CONTROL_GRID_MIT), "EditEnabledEvent", true);
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_POFMULT), "enabled", true);
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_COFMULT), "enabled", true);
            }
            else
            {
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_POFT), "enabled", false);
                oResult += SetControlAttribute(GetControlName(_CONTROL_DROPDOWN_RATING), "enabled", false);
                oResult += SetControlAttribute(GetControlName(_CONTROL_GRID_COF), "EditEnabledEvent", false);
                oResult += SetControlAttribute(GetControlName(_CONTROL_GRID_MIT), "EditEnabledEvent", false);
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_POFMULT), "enabled", false);
                oResult += SetControlAttribute(GetControlName(_CONTROL_EDITBOX_COFMULT), "enabled", false);
            }
        
            return oResult;
        }

        /// <summary>
        /// On PoF Type Change.
        /// </summary>
        /// <param name="iPoFTypeKey"></param>
        private void OnPoFTypeChange(int iPoFTypeKey, bool bValuesOnly)
        {
            Result oResult = Result.Success;

            // A fresh PoF type is loaded by key, and the formula, N/A and rating controls are all
            // disabled before the method decides what is shown.
            IPoFType oPoFType = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
            oPoFType.PoFTypeKey = iPoFTypeKey;
            oResult = oPoFType.LoadByKey();

            // disable formula
            oResult += EnableControl(_CONTROL_EDITBOX_FORMULA, false);

            // disable N/A
            oResult += EnableControl(_CONTROL_EDITBOX_NA, false);

            // disable dropdown rating
            oResult += EnableControl(_CONTROL_DROPDOWN_RATING, false);

            // The success check also covers the three EnableControl calls, so a failure in any of
            // them leads to the N/A fallback just like a failed load.
            if (oResult.IsSuccess)
            {
                switch (oPoFType.Method)
                {
                    // methodology via formula
                    case RiskPoFTypeMethod.Formula:
                        // Formula: N/A is blanked and hidden, the formula box shows the handler's
                        // display name, and the rating list is hidden and cleared.
                        oResult += SetControlValue(_CONTROL_EDITBOX_NA, "");
                        oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, oPoFType.Formula.HandlerDisplayName);

                        oResult += SetControlAttribute(_CONTROL_EDITBOX_NA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", true);
                        oResult += SetControlAttribute(_CONTROL_DROPDOWN_RATING, "Visible", false);

                        oResult += ClearRatingList();
                        break;

                    // methodology via rating
                    case RiskPoFTypeMethod.Rating:
                        // Rating is the only case that can enable a control, and only when
                        // bValuesOnly is false; the dropdown is shown and refilled from this PoF
                        // type.
                        if (!bValuesOnly)
                        {
                            // enable dropdown rating
                            oResult += EnableControl(_CONTROL_DROPDOWN_RATING, true);
                        }
                        oResult += SetControlValue(_CONTROL_EDITBOX_NA, "");
                        oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, "");

                        oResult += SetControlAttribute(_CONTROL_EDITBOX_NA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_DROPDOWN_RATING, "Visible", true);

                        FillRatingList(oPoFType);
                        break;

                    // methodology via N/A
                    case RiskPoFTypeMethod.NA:
                        // N/A method: the N/A box shows "NA" and is visible; the formula box and
                        // rating list are hidden, and the list is cleared.
                        oResult += SetControlValue(_CONTROL_EDITBOX_NA, "NA");
                        oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, "");

                        oResult += SetControlAttribute(_CONTROL_EDITBOX_NA, "Visible", true);
                        oResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_DROPDOWN_RATING, "Visible", false);

                        oResult += ClearRatingList();
                        break;

                    default:
                        // Any other method writes "NA" but hides all three controls.
                        oResult += SetControlValue(_CONTROL_EDITBOX_NA, "NA");
                        oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, "");

                        oResult += SetControlAttribute(_CONTROL_EDITBOX_NA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        oResult += SetControlAttribute(_CONTROL_DROPDOWN_RATING, "Visible", false);

                        oResult += ClearRatingList();
                        break;
                }
            }
            else
            {
                // methodology via N/A
                oResult += SetControlValue(_CONTROL_EDITBOX_NA, "NA");
                oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, "");
                oResult += ClearRatingList();
            }
        }

        /// <summary>
        /// Set PoFRating dropdown based on risk event result.
        /// </summary>
        private void SetPoFRating()
        {
            IRiskEvent oRiskEvent = (IRiskEvent)CompList.GetByID(_RISKEVENT);
            // Only Rating PoF types have a rating selection; the stored key is written in the same
            // string form used for the dropdown values.
            if ((oRiskEvent != null) && (oRiskEvent.PoFType.Method == RiskPoFTypeMethod.Rating) )
            {
                    SetControlValue(_CONTROL_DROPDOWN_RATING,
                        oRiskEvent.PoFRatingItem.PoFRatingItemKey.ToString());
            }
        }

        #endregion - Non-Client Methods -
  
    }

}
