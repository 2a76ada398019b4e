/*
 * Drives a screen that creates or edits one mitigation record. SetDefaultValues builds the
 * mitigation component and a list of purchased asset types, and registers both in CompList; every
 * handler later fetches the mitigation from there by the same key. An InitView overload then
 * either primes a new record or loads one by key, and shows the create page. Asset groups come in
 * through a lookup child applet whose callback appends only keys not already present. A formula is
 * either picked in a popup applet or typed by name and resolved to a handler key. OnSaveMitigation
 * validates, then adds or updates depending on whether the record was loaded.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.EventMaintenance;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class MitigationCreateApplet : VisualApplet
	{
		#region Old section
		/// <summary>
		/// Key under which the mitigation component is stored in CompList. It is also used as the
		/// business object name when a typed formula name is resolved.
		/// </summary>
		private const string		_MITIGATION		= "Mitigation";
        private const string		_ASSSETTYPEMIT	= "AssetTypeMitigation";
		private const string		_ASSETTYPE		= "AssetTypeCollection";
        private const string		_ISASSETADD		= "IsAssetAdd";
		protected const string		_PAGE_CREATE	= "/Configuration/Mitigation_Create.aspx";

		protected const string		_COMPONENT_MITIGATION	 = "Welririx.AssetManagement.Risk.Mgmt.Mitigation";
        protected const string      _COMPONENT_ASSETMITIGATION = "Welririx.AssetManagement.Risk.Mgmt.AssetTypeMitigation";
		protected const string		_APPLET_FORMULA_POPUP	 = "Welririx.EventMaintenance.FormulaPopupApplet";
		
		private const string		_CONTROL_EDITBOX_FORMULA = "EBFormula";

		/// <summary>
		/// State key for the source ID saved just before the formula popup opens;
		/// CleanUpStateSettings clears it.
		/// </summary>
		private const string		_STATE_VARIABLE_SESSION_POPUP = "PopupSession";
        /// <summary>
        /// Starts at 1. InitView(object) or the value restored from state replaces it, and
        /// SaveStateSettings writes it back on every save so it carries over between requests.
        /// </summary>
        private int m_AssetType = 1;

		/// <summary>
		/// New record: the value is set to 1 and the method to formula before the page is shown.
		/// The null check skips this when SetDefaultValues registered no mitigation.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
            
            IMitigation oMitigation = (IMitigation)CompList.GetByID(_MITIGATION);
            if (oMitigation != null)
            {
                oMitigation.Value = 1;
                oMitigation.Method = RiskMitigationMethod.FORMULA;
            }

			result = SetViewPage(PagePath + _PAGE_CREATE);
            
			return result;
		}

        /// <summary>
        /// Does the same priming as InitView(), plus storing the asset type code. An argument whose
        /// static type is int selects InitView(int) and is treated as a mitigation key. Only an
        /// argument typed as object, or as another type with no implicit conversion to int, reaches
        /// this overload.
        /// </summary>
        public Result InitView(object AssetTypeCode)
        {
            Result result = Result.Success;

            IMitigation oMitigation = (IMitigation)CompList.GetByID(_MITIGATION);
            if (oMitigation != null)
            {
                oMitigation.Value = 1;
                oMitigation.Method = RiskMitigationMethod.FORMULA;
            }
            
            result = SetViewPage(PagePath + _PAGE_CREATE);
            m_AssetType = Converter.CastToInt(AssetTypeCode);
            
            return result;
        }
        /// <summary>
        /// Edit path: the key is set and the record loaded. The create page is shown only when
        /// loading succeeds; a failed load returns its result without changing the page.
        /// </summary>
        public Result InitView(int MitigationKey)
        {
            Result result = Result.Success;

            IMitigation oMitigation = (IMitigation)CompList.GetByID(_MITIGATION);
            if (oMitigation != null)
            {
                oMitigation.MitigationKey = MitigationKey;
                result += oMitigation.LoadByKey();

                if (result.IsSuccess)
                {
                    string newPage = PagePath + _PAGE_CREATE;
                    result = SetViewPage(newPage);
                }
            }
            return result;
        }

		/// <summary>
		/// The base defaults run first. The components are added only when the base succeeds, so
		/// CompList.GetByID can return null later; handlers that test for null then do nothing.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IMitigation oMitigation = (IMitigation)NewComponent(_COMPONENT_MITIGATION);

				if (oMitigation != null)
				{
					oMitigation.ProcessCollectionsRecursively = true;
					CompList.Add(oMitigation, _MITIGATION);
				}
                IAssetTypeCollection AssetTypeCol = NewComponent<IAssetTypeCollection>();
                // A failed load is merged into result, and the purchased asset types are
                // registered only while the combined result is still a success.
                result += AssetTypeCol.Load();
                if (result.IsSuccess)
                {
                    CompList.Add(AssetTypeCol.GetPurchasedAssetTypesCollection(), _ASSETTYPE);
                }
			}

			return result;
		}

		/// <summary>
		/// Restores the asset type saved under "_AssetType" before the base class restores its own
		/// settings. The same key is written in SaveStateSettings and cleared in
		/// CleanUpStateSettings, so all three must change together.
		/// </summary>
		protected override Result RetrieveStateSettings()
        {
            m_AssetType = Converter.CastToInt(GetStateValue("_AssetType"));
            return base.RetrieveStateSettings();
		}

		protected override void SaveStateSettings(bool final)
		{
            SaveStateValue("_AssetType", m_AssetType);
            base.SaveStateSettings(final);
        }

		/// <summary>
		/// Clears this applet's state keys, then the base class's. Any exception is shown in a
		/// message box with the localized cleanup-failure text instead of being thrown.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			try
			{
                ClearStateValue(_ISASSETADD);
                ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
                ClearStateValue("_AssetType");
                base.CleanUpStateSettings();
			}
			catch (Exception ex)
			{
				String sMessage = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
				OpenMessageBox(sMessage + " " + ex.ToString());
			}
		}

		//*****************************************************
        //Method that validate and save Mitigation
		//*****************************************************
		public Result OnSaveMitigation()
		{
			Result result = Result.Success;

			IMitigation oMitigation = (IMitigation)CompList.GetByID(_MITIGATION);
			if (oMitigation != null)
			{
                // A validation failure is returned unchanged, so nothing is written.
                result = oMitigation.ValidateData();

				if (!result.IsSuccess)
				{
					return result;
				}
                //else we can save it
				result = oMitigation.IsLoaded ? oMitigation.Update() : oMitigation.Add();
                if (result.IsSuccess)
                {
                    // On success the applet returns to the home page, then shows the localized
                    // saved message; the message box result is merged into the save result.
                    ReturnToHomePage();
                    string strMSG = "MitigationSaved";
                    result = result + OpenMessageBox(LoadLocalString(strMSG, strMSG));
                }
			}
			return result;
		}
        /// <summary>
        /// Callback from the asset group lookup; each returned item is taken as a group key. Once
        /// the loop ends, the asset group grid is refreshed so the new child rows appear. Any
        /// exception is shown in a message box, and the method still returns its result.
        /// </summary>
        public Result AddMitigationAssetGroups(params object[] items)
        {
            Result result = Result.Success;
            try
            {
                IMitigation oMit = (IMitigation)CompList.GetByID(_MITIGATION);
                if (oMit != null)
                {
                    foreach (object item in items)
                    {
                        // CheckForDuplicate returns true only for a key not yet present, so a
                        // child row is created only then.
                        if (CheckForDuplicate(oMit, Converter.CastToInt(item)))
                        {
                            IMitigationAssetGroup oMitAssetGroup = (IMitigationAssetGroup)oMit.AssetGroups.NewChild();
                            if (item != null && oMitAssetGroup.AssetGroup != null)
                            {
                                oMitAssetGroup.AssetGroup.GroupKey = Converter.CastToInt(item);
                            }
                        }
                    }
                    GridState oGridStateAG = (GridState)GetControlValue("gAssetGroups");
                    if (oGridStateAG != null)
                    {
                        result += oGridStateAG.Refresh(true);
                    }
                }
            }
            catch (Exception ex)
            {
                result += OpenMessageBox(ex.ToString());
            }
            return result;
        }

		/// <summary>
		/// Opens the asset group lookup as a child applet. When it closes, the chosen keys arrive
		/// through AddMitigationAssetGroups. An exception goes to an error box, and the Success
		/// result is still returned.
		/// </summary>
		public virtual Result OnAddAssetGroup()
		{
			Result result = Result.Success;

			try
			{
                result = result + CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet",
                            new EventDelegate(AddMitigationAssetGroups),
                            true, true
                        );
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Callback from the formula popup. Only a two-element reply is used: element 0 is the
		/// handler key and element 1 is the formula text written to the formula edit box. Any other
		/// length changes nothing. A key of 0 keeps the handler key already on the formula. A
		/// failed cast becomes an error result instead of being thrown.
		/// </summary>
		public Result FormulaPopupClosed(params Object[] val)
        {
            Result result = Result.Success;

			try
			{
				if (val.Length == 2)
				{
                    IMitigation  oMit = (IMitigation)CompList.GetByID(_MITIGATION);

					//Returning from event handler - formula key has been picked
					int nHandlerKey = (int)val[0];
					if (nHandlerKey != 0)
					{
						oMit.Formula.HandlerKey = nHandlerKey;
					}

					string strFormula = (string)val[1];
					result = result + SetControlValue(_CONTROL_EDITBOX_FORMULA, strFormula);
				}
			}
			catch (Exception e)
			{
				result = result + new Result(0, ResultSeverity.Error, e.Message, e);
			}

			return result;
		}

		/// <summary>
		/// Resolves the typed formula name to a handler key. When nothing matches, the key is 0 and
		/// a validation message is set on the edit box. The 0 is still stored, so the formula loses
		/// any previous handler key.
		/// </summary>
		public void OnFormulaChanged()
        {
            Result result = Result.Success;

			IMitigation oMit = (IMitigation)CompList.GetByID(_MITIGATION);
            string strFormula = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);  
			int nKey = GetEventHandlerKeyByName(strFormula);
			if (nKey == 0)
			{
				result = result + SetValidationMessage(_CONTROL_EDITBOX_FORMULA, ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
			}
			
			oMit.Formula.HandlerKey = nKey;
		}

		/// <summary>
		/// Opens the formula popup for the mitigation component; FormulaPopupClosed receives the
		/// choice.
		/// </summary>
		public Result OnFormulaSelect()
		{
			Result result = Result.Success;
			try
			{
                result = result + SelectEventKey(_COMPONENT_MITIGATION, "MitigationFormula", "Set Mitigation Formula", new EventDelegate(FormulaPopupClosed));
			}
			catch (Exception e)
			{
				return new Result(0, ResultSeverity.Error, e.Message, e);
			}

			return result;
		}

		/// <summary>
		/// Reads the method drop-down and passes its value on, so the same control switching can
		/// also run with a value the caller already has.
		/// </summary>
		public Result OnMethodChanged()
		{
            Result result = Result.Success;
            string strMethod = (string)GetControlValue("ddbMethod");
            result = OnMethodChanged(strMethod);
			return result;
		}
        public Result OnMethodChanged(string sMethod)
        {
            Result result = Result.Success;
            
            IMitigation oMit = (IMitigation)CompList.GetByID(_MITIGATION);
            // Null, empty and "1" values leave the controls and the record untouched. Enum.Parse
            // accepts a member name or a numeric string; a string that is neither throws, and
            // nothing here catches it.
            if (oMit != null && sMethod != null && sMethod != "" && sMethod != "1")
            {
                RiskMitigationMethod oMethod = (RiskMitigationMethod)Enum.Parse(typeof(RiskMitigationMethod), sMethod);
                switch (oMethod)
                {
                    // Formula method: the formula box is shown and required, the default value box
                    // is hidden, and the value is reset to 1 as in InitView.
                    case RiskMitigationMethod.FORMULA:
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA , "Visible", true);
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", true);
                        result = result + SetControlAttribute("EBDefaultValue", "Visible", false);
                        oMit.Value = 1;
                        break;
                    // Default value method: only the default value box is shown, and the stored
                    // value is kept.
                    case RiskMitigationMethod.DEFAULT_VALUE:
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
                        result = result + SetControlAttribute("EBDefaultValue", "Visible", true);
                        break;
                    // Any other method hides both boxes and drops the formula requirement.
                    default:
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        result = result + SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
                        result = result + SetControlAttribute("EBDefaultValue", "Visible", false);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when no existing asset group has the key, meaning the key may be added.
        /// With groups 5 and 7, adding 7 stops at the second row and returns false; adding 9 checks
        /// both rows and returns true.
        /// </summary>
        bool CheckForDuplicate(IMitigation oMit, Int32 AddingAssetGroupKey)
        {
            bool isOK= true;
            foreach (IMitigationAssetGroup oAssetGroup in oMit.AssetGroups)
            {
                if (oAssetGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
                {
                    isOK = false;
                    break;
                }
            }
            return isOK;
        }
		string GetControlName(string sName)
		{
			string result = "";
			IDictionaryEnumerator enumCV = VContext.ControlValues.GetEnumerator();

			if (enumCV != null)
			{
				while (enumCV.MoveNext())
				{
					if (enumCV.Key.ToString().EndsWith(sName))
					{
						result = enumCV.Key.ToString();
						break;
					}
				}
			}
			return result;
		}

		string GetEventHandlerNameByKey(int EventKey)
		{
			Result result = Result.Success;

			IEventHandler oHandler    = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
			oHandler.PrimaryKey       = EventKey;
			result = oHandler.LoadByKey();
			if (result.IsSuccess)
			{
				return oHandler.HandlerDisplayName;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Loads the event first by product family, business object and event name, then the
		/// handler with the given display name under it. The handler load runs only when the event
		/// load succeeded and found data. The key is 0 whenever the final result is not a success.
		/// </summary>
		int GetEventHandlerKeyByName(string EventName)
		{
			Result result = Result.Success;
			IEventHandler oHandler            = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            
            oHandler.HandlerDisplayName                  = EventName;
            oHandler.Event.ProductFamilyName = "AssetManagement.Risk.Mgmt";
            oHandler.Event.BusinessObjectName = _MITIGATION;
            oHandler.Event.Name               = "MitigationFormula";
            result                           = oHandler.Event.LoadByID();

			if (result.IsSuccess && !result.IsNoDataFound)
			{
				result = oHandler.LoadByID();
			}
			if (result.IsSuccess)
			{
				return oHandler.HandlerKey;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Saves the current source ID under the popup state key, then opens the formula popup
		/// applet with the delegate that receives its reply.
		/// </summary>
		private Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
		{
			Result result = Result.Success;

			SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);

			result = result + CallChildApplet(_APPLET_FORMULA_POPUP,
				oDelegate,
				true,	// Lu Active
				BusinessObjectMoniker,	//Business Object
				MethodSignature,	// Method Signature
				-1,			// BusinessComponent pk
				ScreenTitle,	// Screen Title
				0,			//BusinessObjectCode
				0,			//MethodSignatureCode
				0);			//ScreenID

			return result;
		}

    
		private void SavePopupSelectionToState(GridState oGridState)
		{
            string typeName = "";
			if (oGridState != null && oGridState.SelectedKey != null && typeName != null)
			{
                Int32.Parse(oGridState.SelectedKey.ToString());
                oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
			}
		}
		#endregion
	}
}
