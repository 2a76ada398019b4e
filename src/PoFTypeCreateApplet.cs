/*
 * Drives a screen for creating or editing one PoF type record, its grid of rating items, and a
 * method dropdown that controls a formula edit box. The edited component lives in CompList under
 * the _POFTYPE ID: SetDefaultValues registers a new one, and every InitView overload and event
 * handler fetches it from there. Rows added to the rating grid are checked and appended to that
 * component's PoFRatingItems. OnSavePoFType then adds or updates the whole record. The asset type
 * is kept in m_AssetType and carried between requests under the "_AssetType" state key. The
 * formula is picked either through a child popup applet or by typing a handler name.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// Holds no reference to the edited component itself; each handler looks it up again in
    /// CompList and returns or skips work when the lookup gives null.
    /// </summary>
    public class PoFTypeCreateApplet : VisualApplet
    {
        #region Constructors

        #endregion
        #region Private Constant String

        /// <summary>
        /// The same ID is used to register the component and to look it up, so changing it in one
        /// place would make every lookup return null.
        /// </summary>
        private const string _POFTYPE = "PoFType";


        private const string _ASSSETTYPEPOFTYPE = "AssetTypePoFType";
        private const string _ISASSETADD          = "IsAssetAdd";

        /// <summary>
        /// Appended to base.PagePath by every InitView overload.
        /// </summary>
        protected const string _PAGE_CREATE = "/Configuration/PoFType_Create.aspx";

        /// <summary>
        /// Used both to create the edited component and as the business object moniker sent to the
        /// formula popup by OnFormulaSelect.
        /// </summary>
        protected const string _COMPONENT_POFTYPE = "Welririx.AssetManagement.Risk.Mgmt.PoFType";
        protected const string _COMPONENT_ASSETPOFTYPE = "Welririx.AssetManagement.Risk.Mgmt.AssetTypePoFType";
        protected const string _COMPONENT_POFRATING = "Welririx.AssetManagement.Risk.Mgmt.PoFRatingItem";

        /// <summary>
        /// Child applet launched by SelectEventKey, which returns its selection through
        /// FormulaPopupClosed.
        /// </summary>
        protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";

        /// <summary>
        /// Shown, hidden and made required by OnMethodChanged, filled by FormulaPopupClosed and
        /// read back by OnFormulaChanged.
        /// </summary>
        private const string _CONTROL_EDITBOX_FORMULA = "EBFormula";
        /// <summary>
        /// OnPoFRatingAdd reads this grid's state, and also uses this ID joined with "!" and a
        /// column ID to attach validation messages to a single column.
        /// </summary>
        private const string _CONTROL_GRID_RATING = "gRatingItems";
        /// <summary>
        /// Set to VContext.SourceID just before the popup opens and cleared in
        /// CleanUpStateSettings.
        /// </summary>
        private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";
        #endregion
        #region Members Variables
        /// <summary>
        /// Starts at 1, then is replaced by InitView(object) or by the value restored from state in
        /// RetrieveStateSettings.
        /// </summary>
        private int m_AssetType = 1;
        #endregion
        #region Base code Initial View
        /// <summary>
        /// 
        /// Base Code called after sucessfull login
        /// The applet is initiated first before calling this method
        /// Initial screen is loaded.
        /// </summary>
        /// <returns> Result object </returns>
        public override Result InitView()
        {
            Result result = Result.Success;

            result = SetViewPage(base.PagePath + _PAGE_CREATE);
            return result;
        }
        #endregion

        /// <summary>
        /// An int argument binds to the InitView(int) overload, so only a non-int value such as a
        /// boxed code reaches this one. The code is converted to int and kept for SaveStateSettings
        /// to persist.
        /// </summary>
        public Result InitView(object AssetTypeCode)
        {
            Result result = Result.Success;

            result = SetViewPage(base.PagePath + _PAGE_CREATE);
            m_AssetType = Converter.CastToInt(AssetTypeCode);
  
            return result;
        }

        /// <summary>
        /// Opens an existing record by putting the key on the already registered component and
        /// loading it. The page is set only when the load succeeds, so a failed load returns its
        /// failing Result with no page. With no registered component it returns Success without
        /// setting a page.
        /// </summary>
        public Result InitView(int PoFTypeKey)
        {
            Result result = Result.Success;

            IPoFType component = (IPoFType)CompList.GetByID(_POFTYPE);
            if (component != null)
            {
                component.PoFTypeKey = PoFTypeKey;
                result += component.LoadByKey();
                if (result.IsSuccess)
                {
                    string page = base.PagePath + _PAGE_CREATE;
                    result = SetViewPage(page);
                }
            }
            return result;
        }

        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
           
            // Most applets use create screens to create a new component.
            // Here you can set the default values for your components.

            result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                // A fresh component is created on each call, so any component registered earlier
                // under _POFTYPE is not reused here.
                IPoFType component = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
                if (component != null)
                {
                    //We need to process collections when saving.
                    component.ProcessCollectionsRecursively = true;
                    // If NewComponent returns null, nothing is registered and every later handler
                    // sees a null lookup.
                    CompList.Add(component, _POFTYPE);
                }
            }
            return result;
        }
        
        /// <summary>
        /// The "_AssetType" key must stay identical in this method, SaveStateSettings and
        /// CleanUpStateSettings, or the value is lost between requests.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            
            //Retrieve back state if needed
            m_AssetType = Converter.CastToInt(GetStateValue("_AssetType"));

            return base.RetrieveStateSettings();
        }

        protected override void SaveStateSettings(bool final)
        {

            SaveStateValue("_AssetType", m_AssetType); 

            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Cleanup failures are shown to the user as a localized message followed by the exception
        /// text instead of being thrown.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            try
            {
            ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
            ClearStateValue(_ISASSETADD);
            ClearStateValue("_AssetType");
            base.CleanUpStateSettings();
            }
            catch (Exception ex)
            {
                String message = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
                OpenMessageBox(message + " " + ex.ToString());
            }  
        }

        #region Event Procedures

        /// <summary>
        /// Takes only the first added grid row. It copies the row into a new rating item and
        /// rejects it when the name is empty or when any existing item has the same name or the
        /// same PoFValue. Otherwise it gives the item a key one above the highest existing key,
        /// appends it and refreshes the grid.
        /// </summary>
        public Result OnPoFRatingAdd()
        {
            Result result = Result.Success;
            string Mesg = "";
            try
            {
                // bAddRow becomes false at the first failed check, and iUniqueKey tracks the
                // highest existing item key, starting from 0.
                bool bAddRow = true;
                int iUniqueKey = 0;
                IPoFType oPoFType = (IPoFType)CompList.GetByID(_POFTYPE);
                if (oPoFType != null)
                {
                    GridState state = (GridState)GetControlValue(_CONTROL_GRID_RATING);
                    if (state != null)
                    {
                        IPoFRatingItem component = (IPoFRatingItem)NewComponent(_COMPONENT_POFRATING);
                        if (component != null)
                        {
                            //Get new row add and copy the value into the component
                            foreach (GridState.GridCell cell in state.AddedRows[0].Cells)
                            {
                                // Cells are matched by their column's Bind name, and cells of any
                                // other column are ignored.
                                if (cell.Column.Bind == "Name")
                                {
                                    component.Name = (string)cell.Value;
                                }
                                else if (cell.Column.Bind == "ExpireDate")
                                {
                                    // Empty text stores NullDefault.DateTimeDefault. Any other
                                    // text goes through DateTime.Parse, which throws on
                                    // unparseable text; the outer catch then shows an error box
                                    // and nothing is added.
                                    if (cell.Value.ToString() != "")
                                        component.ExpireDate=DateTime.Parse(cell.Value.ToString());
                                    else
                                        component.ExpireDate = NullDefault.DateTimeDefault;
                                }
                                else if (cell.Column.Bind == "PoFValue")
                                { 
                                   component.PoFValue=Converter.CastToDouble(cell.Value); 
                                }
                                
                            }
                            //name is required
                            if (component.Name == "")
                            {
                                // The "!" joins the grid ID and the column ID, so the message
                                // appears on the gcName column of gRatingItems.
                                bAddRow = false;
                                Mesg = "DuplicateEntryFound";
                                result += SetValidationMessage(_CONTROL_GRID_RATING + "!" + "gcName", base.LoadLocalString(Mesg, Mesg));
                            }
                            else
                            {
                                // 1. Check for Duplicate before saving
                                // name and value.. can't have the the same name or PoF value
                                // PoF value is probability of failure, basically the higher the value, the higher the risk
                                foreach (IPoFRatingItem componentPoFRatingItem in oPoFType.PoFRatingItems)
                                {
                                    // The name test runs before the value test for each item, and
                                    // the loop stops at the first conflict, so at most one message
                                    // is set per attempt.
                                    if (componentPoFRatingItem.Name == component.Name)
                                    {
                                        bAddRow = false;
                                        Mesg = "DuplicateEntryFound";
                                        result += SetValidationMessage(_CONTROL_GRID_RATING + "!" + "gcName", base.LoadLocalString(Mesg, Mesg));
                                        break;
                                    }
                                    // This is an exact floating-point comparison: 0.5 against 0.5
                                    // conflicts, but 0.5 against 0.50001 does not.
                                    if (componentPoFRatingItem.PoFValue == component.PoFValue)
                                    {
                                        bAddRow = false;
                                        Mesg = "DuplicateValueFound";
                                        result += SetValidationMessage(_CONTROL_GRID_RATING + "!" + "gcValue", base.LoadLocalString(Mesg, Mesg));
                                        break;
                                    }

                                    //mark for unique keys
                                    if (componentPoFRatingItem.PoFRatingItemKey > iUniqueKey)
                                    {
                                        iUniqueKey = componentPoFRatingItem.PoFRatingItemKey;
                                    }
                                }
                            }

                            //proceed to add
                            if (bAddRow == true)
                            {
                                // 2. After validation, add the component to the collection
                                iUniqueKey++;
                                // Example: existing keys 3, 7 and 5 leave iUniqueKey at 7, so the
                                // new item gets 8. With an empty collection the new key is 1.
                                component.PoFRatingItemKey = iUniqueKey;
                                result = oPoFType.PoFRatingItems.Add(component);

                                // 3. After adding of a new new item to the collection then refresh grid
                                result += state.Refresh(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is shown in a box but not added to the result, so the caller may
                // still receive Success.
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Copies the method dropdown into the component and validates it. A component that is not
        /// loaded is added, after which the screen returns home and shows a saved message. A loaded
        /// component is updated and the view is closed.
        /// </summary>
        public Result OnSavePoFType()
        {
            Result result = Result.Success;
            try
            {
                IPoFType component = (IPoFType)CompList.GetByID(_POFTYPE);
                if (component != null)
                {
                    //get the value of method
                    string value = GetControlValue(GetControlName("ddbMethod")) as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // set value
                        component.Method = (RiskPoFTypeMethod)Enum.Parse(typeof(RiskPoFTypeMethod), value);
                    }

                    // Validate Data and check for errors
                    result = component.ValidateData();
                    if (result.IsSuccess == false)
                    {
                        return result;
                    }

                    string Mesg;
                    // IsLoaded separates a record opened through InitView(int) from a new one
                    // created in SetDefaultValues.
                    if (component.IsLoaded == false)
                    {
                        // Add the new component to the database
                        result = component.Add();
                        if (result.IsSuccess)
                        {
                            result += ReturnToHomePage();
                             Mesg = "PoFTypeSaved";
                             result += OpenMessageBox(base.LoadLocalString(Mesg, Mesg));
                        } 
                    }
                    else
                    {
                        // Update the component to the database
                        result += component.Update();
                        
                        //if fail then return
                        if (result.IsSuccess == false)
                        {
                            return result;
                        }

                        // Close the screen
                        result += CloseView();
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }


        /// <summary>
        /// Does nothing and returns Success when no asset type is selected.
        /// </summary>
        public Result OnUnitTypePopup()
        {
            Result result = Result.Success;

            // There is a 1 to many relationship between Asset and Unit Type
            // You need to set this filter first before proceeding to launch a popup

            // Before you can launch a popup, you need to change the moniker
            // to launch the correct popup
            // In this case, we need to launch the Asset of type selected and the
            // collection Unit types so that we can display the proper popup
            string sAssetType = GetControlValue("ddbAssetType").ToString();
            if (sAssetType != "")
            {
                string sMoniker = BaseClassUtil.GetAssetMonikerFromTypeCode(Converter.CastToInt(sAssetType)); 
                // The signature is the moniker's last dotted segment plus ".UnitType.Code". For
                // example, "X.Y.Pipe" gives "Pipe.UnitType.Code". A moniker without a dot makes
                // LastIndexOf return -1, so the whole moniker is used.
                string sMethodSignature = sMoniker.Substring(sMoniker.LastIndexOf(".") + 1) + ".UnitType.Code";
                result += SystemPopupSearch(sMoniker, sMethodSignature);
            }

            return result;
        }

        /// <summary>
        /// This event procedure is executed after the selection of a pkid of
        /// a formula from the popup page.
        /// </summary>
        /// <param name="val">pkid of the formula</param>
        /// <returns>Result object</returns>
        public Result FormulaPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            try
            {
                // Expects exactly an int handler key followed by a display name string; a call
                // with any other number of values changes nothing.
                if (val.Length == 2)
                {
                    IPoFType oPoFType = (IPoFType)CompList.GetByID(_POFTYPE);
                    int iHandlerKey = (int)val[0];
                    // A zero key keeps the handler already set on the formula, but the name is
                    // still written into the edit box.
                    if (iHandlerKey != 0)
                    {
                        oPoFType.Formula.HandlerKey = iHandlerKey;
                    }
                    string sHandlerName = (string)val[1];
                    result += SetControlValue(_CONTROL_EDITBOX_FORMULA, sHandlerName);
                }
            }
            catch (System.Exception ex)
            {
                // Unlike the other handlers, a cast or lookup failure here comes back inside the
                // Result rather than opening an error box.
                result += new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Looks up the typed formula name as a handler display name.
        /// </summary>
        public void OnFormulaChanged()
        {
            Result result = Result.Success;
            IPoFType oPoFType = (IPoFType)CompList.GetByID(_POFTYPE);

            //pull formula name
            string name = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
            // Zero means no handler has that display name.
            int key = GetEventHandlerKeyByName(name);
                
            //if no matching name then provide error message
            if (key == 0)
            {               
                result += SetValidationMessage(_CONTROL_EDITBOX_FORMULA, ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));

            }
            // This runs even when the name was not found, so an unknown name resets HandlerKey to
            // 0.
            oPoFType.Formula.HandlerKey = key;
        }

        public Result OnFormulaSelect()
        {
            Result result = Result.Success;
            try
            {
                // Passes FormulaPopupClosed as the callback that receives the popup's selection.
                result += SelectEventKey(_COMPONENT_POFTYPE, "PoFTypeFormula", "Probability of Failure Type Formula Popup", FormulaPopupClosed);
            }
            catch (System.Exception ex)
            {
                return new Result(0, ResultSeverity.Error, ex.Message, ex);
            }
            return result;
        }

        //use to change the control property setting for the formula
        public Result OnMethodChanged()
        {
            Result result = Result.Success;
            // The dropdown is read here by its plain ID, while OnSavePoFType finds the same
            // control by suffix.
            string sMethod = (string)GetControlValue("ddbMethod");
            result = OnMethodChanged(sMethod);
            
            return result;
        }

        /// <summary>
        /// Null, empty and "1" skip the parse and leave the formula box as it is. F shows the box
        /// as read-only and required. R hides it and makes it optional without touching CanEdit. N
        /// and every other value hide the box, make it read-only and make it optional.
        /// </summary>
        public Result OnMethodChanged(string sMethod)
        {
            Result result = Result.Success;
            IPoFType oPoFType = (IPoFType)CompList.GetByID(_POFTYPE);
            if (oPoFType != null)
            {
                if (sMethod != null)
                {
                    // Excluding these values first keeps Enum.Parse from running on empty text.
                    if (sMethod != "" && sMethod != "1")
                    {

                        RiskPoFTypeMethod eMethod = (RiskPoFTypeMethod)Enum.Parse(typeof(RiskPoFTypeMethod), sMethod);
                        switch (eMethod)
                        {
                            case RiskPoFTypeMethod.F:
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", true);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "CanEdit", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", true);
                                break;

                            case RiskPoFTypeMethod.R:
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
                                break;

                            case RiskPoFTypeMethod.N:
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "CanEdit", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
                                break;

                            default:
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "CanEdit", false);
                                result += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
                                break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first ControlValues key ending with sName, or "" if there is none. Which key
        /// wins when several match depends on the dictionary's enumeration order.
        /// </summary>
        private string GetControlName(string sName)
        {
            string sMatch = "";
            IDictionaryEnumerator myenum = VContext.ControlValues.GetEnumerator();
            if (myenum != null)
            {
                 
                while (myenum.MoveNext())
                {
                    if (myenum.Key.ToString().EndsWith(sName))
                    {
                        sMatch = myenum.Key.ToString();
                        break;
                    }
                }
            }
            return sMatch;
        } 

        /// <summary>
        /// Loads an event handler by primary key and returns its display name, or "" when the load
        /// fails.
        /// </summary>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            Result result = Result.Success;
            IEventHandler component = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            component.PrimaryKey = EventKey;
            result = component.LoadByKey();
            if (result.IsSuccess)
            {
                return component.HandlerDisplayName;
            }
            return "";
        }

        /// <summary>
        /// Loads an event handler by display name through LoadByID and returns its key, or 0 when
        /// the load fails; OnFormulaChanged treats 0 as not found.
        /// </summary>
        private int GetEventHandlerKeyByName(string EventName)
        {
            Result result = Result.Success;
            IEventHandler component = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            component.HandlerDisplayName = EventName;
            result = component.LoadByID();
            if (result.IsSuccess)
            {
                return component.HandlerKey;
            }
            return 0;
        }

        private Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
        {
            Result result = Result.Success;
            SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);
            // The source ID is saved before the child applet starts, and the object array goes to
            // the popup applet as its arguments in this order.
            result += CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate, new object[] { true, BusinessObjectMoniker, MethodSignature, -1, ScreenTitle, 0, 0, 0 });
            return result;
        }
 
        /// <summary>
        /// This function reads the selected key and value from the grid state.
        /// </summary>
        /// <param name="oGridState">GridState</param>
        private void SavePopupSelectionToState(GridState oGridState)
        {
            string MyValue = "";

            // A null grid state or no selected key leaves the method without reading anything.
            if (oGridState != null)
            {
                if (oGridState.SelectedKey != null)
                {
                    if (MyValue != null)
                    {
                        // int.Parse throws if the selected key's text is not an integer.
                        int MyKey = int.Parse(oGridState.SelectedKey.ToString());

                        MyValue = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
                    }
                }
            }
        }
        #endregion

    }
}
