/*
 * Shows and edits one probability-of-failure multiplier, held in CompList under the
 * "PoFMultiplier" ID that every handler here looks up. InitView loads the record by key and opens
 * the viewer page only when a row was found. SetDefaultValues puts a fresh component under that
 * ID, and InitialLoad then shows or hides the formula and value boxes to match the stored method.
 * Three popups (asset group lookup, formula popup, failure search) hand their selections back
 * through delegate callbacks, which write keys onto the component or save asset-group links.
 * Saving requires a unique name and at least one asset group, and cleanup clears the popup and
 * IsAssetAdd state values.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class PoFMultiplierViewerApplet : Welririx.UI.Web.InfoViewerApplet
	{
		#region private constants
		/// <summary>
		/// Moniker used with NewComponent to build multiplier objects, and also passed to the
		/// formula popup as the business object the formula belongs to.
		/// </summary>
		protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.PoFMultiplier";
		private const string _ISASSETADD = "IsAssetAdd";
		/// <summary>
		/// CompList ID of the multiplier being viewed; SetDefaultValues registers it and all the
		/// handlers fetch it by this ID.
		/// </summary>
		protected const string _POFMULTIPLIER = "PoFMultiplier";
		protected const string _PAGE_VIEWER  = "/Configuration/PoFMultiplier_Viewer.aspx";  		// page name
		protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";
		#endregion

		#region constants
		private const string _CONTROL_EDITBOX_FORMULA  = "ebFormula";
		/// <summary>
		/// State key under which SelectEventKey stores the viewer's source ID before opening the
		/// formula popup; CleanUpStateSettings clears it.
		/// </summary>
		private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";
		#endregion


		#region Initialize View

		/// <summary>
		/// This method is used to open PoFMultiplier_Viewer screen with default values
		/// </summary>
		public Result InitView(int PoFMKey)
		{
			Result result = Result.Success;

			// The base viewer is set up with the key and component ID first, so that the GetByID
			// lookup below can return the component.
			base.InitInfoViewer(PoFMKey, _POFMULTIPLIER);

			IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
			if (opofm != null)
			{
				opofm.PoFMultiplierKey = PoFMKey;
				result = opofm.LoadByKey();
				// The window opens only when the load succeeded and found a row; for an unknown
				// key the load result is returned and nothing opens.
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					result = base.OpenWindow(PagePath + _PAGE_VIEWER, 800, 636);
				}
			}
			return (result);
		}

		#endregion
		#region Default Values

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			try
			{
				result = base.InitialLoad();

				IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

				// Applies the show/hide rules for the loaded method type so the edit boxes match
				// the record on first display; the two results are combined with +, and any
				// exception goes to an error box while the earlier result is returned.
				result = result + OnMethodChanged(opofm.PoFMultiplierType.ToString());	
			}
			catch (Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result = base.SetDefaultValues();
			// A new component is added only when the base defaults succeed and CompList exists; it
			// takes the same ID that every other handler looks up.
			if (result.IsSuccess && (this.CompList != null))
			{
				// Create new PoFMultiplier
				IPoFMultiplier opofmult = (IPoFMultiplier)NewComponent(_COMPONENT, CurrentUser);
				if (opofmult != null)
				{
					this.CompList.Add(opofmult, _POFMULTIPLIER);
				}
			}
			return result;
		}

		#endregion

		#region Clean Up

		protected override void CleanUpStateSettings()
		{
			try
			{
				// Both applet state values are cleared before the base cleanup runs.
				ClearStateValue(PoFMultiplierViewerApplet._STATE_VARIABLE_SESSION_POPUP);
				ClearStateValue(_ISASSETADD);

				base.CleanUpStateSettings();
			}
			catch (Exception x)
			{
				// A cleanup failure is shown as a localized prefix followed by the full exception
				// text, and is not rethrown.
				string sException = Strings.LoadLocalString("PageCleanupFail", this);
				OpenMessageBox(sException + " " + x.ToString());
			}
		}

		#endregion

		#region OnClick

		/// <summary>
		/// This method is used to  go to next record
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			result = base.InfoNextButtonClicked(val, windowClosed);
			return result;
		}

		/// <summary>
		/// This method is used to  go to previous record
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			result = base.InfoPreviousButtonClicked(val, windowClosed);
			return result;
		}

		public virtual Result NewItemOnGrid()
		{
			Result result = Result.Success;

			try
			{
				// call the asset group popup to select asset groups to add
				result = result + this.CallChildApplet(
					"Welririx.AssetManagement.AssetGroupLookupApplet",
					new EventDelegate(AddPoFMultiplierAssetGroups),
					new object[] { true, true});
			}
			catch (Exception x)
			{
				OpenErrorBox(x);
			}

			return (result);
		}

		/// <summary>
		/// A page function that is called when the page is unloaded, generally called automatically by the HTML in the .aspx file
		/// </summary>
		public Result OnClosePage()
		{
			Result result = Result.Success;

			try
			{
				// Runs on page unload; this method returns Success even when cleanup throws,
				// because the error is shown in a box instead.
				CleanUpStateSettings();
			}
			catch (Exception x)
			{
				OpenErrorBox(x);
			}
			return result;
		}




		#endregion

		#region On Change
		
		public void OnFormulaChanged()
		{
			Result result = Result.Success;

			IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
			// get event handler key of newly selected event
			string fullName = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
				
			// Resolves the typed display name to a handler key; GetEventHandlerKeyByName returns 0
			// when no handler loads for that name.
			int eventKey = GetEventHandlerKeyByName(fullName);

			// if key is 0, then no key was found for selected event. possibly mistyped
			if (eventKey == 0)
			{
				// Only a validation message is set here; the assignment below still runs, so an
				// unmatched name leaves 0 in the formula's HandlerKey.
				result = result + base.SetValidationMessage(_CONTROL_EDITBOX_FORMULA, Strings.LoadLocalString("FormulaNameNotFound", this));
			}
			opofm.Formula.HandlerKey = eventKey;
		}

		#endregion

		#region Popup Search

		public Result OnFormulaSelect()
		{
			Result result = Result.Success;
			try
			{
				// The selected handler key and formula text come back to FormulaPopupClosed; an
				// exception is turned into an error Result rather than an error box.
				result += SelectEventKey(PoFMultiplierViewerApplet._COMPONENT, "PoFMultiplierFormula", "Set Probability of Failure Multiplier Formula", new Welririx.UI.Web.Events.EventDelegate(FormulaPopupClosed));
			}
			catch (Exception x)
			{
				return new Result(0, ResultSeverity.Error, x.Message, x);
			}
			return (result);
		}

		public Result OnFailureDefinitionPopup()
		{
			Result result = Result.Success;

			// The failure search hands its grid state to OnSelectFailureDefn.
			result += SystemPopupSearch("Welririx.AssetManagement.Failure", "Failure.Failure", new EventDelegate(this.OnSelectFailureDefn));

			return result;
		}
		#endregion

		#region OnUpdate

		public Result OnSavePoFMultiplier()
		{
			Result result = Result.Success;

			IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
			if (opofm != null)
			{
				// The record's own key is excluded from the name check, so saving an existing
				// record under its unchanged name passes.
				if (!DoesPoFMNameExist(opofm.Name, opofm.PoFMultiplierKey))
				{
					// At least one asset group is required; the method returns early with a
					// validation message on the grid, and nothing is saved.
					if (opofm.AssetGroups.Count == 0)
					{
						// no asset groups selected
						string sError = "PoFMAssetGroupsRequired";
						result = result + base.SetValidationMessage("gAssetGroups", base.LoadLocalString(sError, new string[] { sError }));
						return result;
					}
					// The earlier Success result is replaced by the outcome of the base update
					// rule.
					result = base.DefaultUpdateRule();
				}
				else
				{
					string sError = "PoFMNameExists";
					result = result + base.SetValidationMessage("EBPoFMultiplier", base.LoadLocalString(sError, new string[] { sError }));
				}

			}
			return result;
		}

		#endregion

		#region OnSelect


		public Result OnSelectFailureDefn(params object[] items)
		{
			Result result = Result.Success;

			int length = items.Length;
			// Needs more than one item; the first item is taken as the popup's GridState, and its
			// SelectedKey is cast to int as the failure definition key.
			if (length > 1)
			{
				GridState gs = (GridState)items[0];

				IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

				// set the current index to be selected.
				if (gs.SelectedKey != null)
				{
					opofm.FailureDefinition.FailureDefinitionKey = (int)gs.SelectedKey;
				}
			}

			return (result);
		}

		#endregion

		#region Method Changed

		public Result OnMethodChanged()
		{
			Result result = Result.Success;

			// Reads the current value of the method dropdown as a string and applies the same
			// rules used on initial load.
			string sMethod = (string)GetControlValue("ddbMethod");

			result = OnMethodChanged(sMethod);

			return result;
		}

		public Result OnMethodChanged(string sMethod)
		{
			Result result = Result.Success;

			IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
			// A null, empty or "1" value, or a missing component, leaves every control as it is.
			if (opofm != null && sMethod != null && sMethod != "" && sMethod != "1")
			{
				// Enum.Parse accepts a member name or a numeric string; an undefined number still
				// parses and falls to the default branch, while an unknown name throws
				// ArgumentException, which this method does not catch.
				RiskPoFMultiplierMethod method = (RiskPoFMultiplierMethod) Enum.Parse(typeof(RiskPoFMultiplierMethod), sMethod);
				switch (method)
				{
					// Formula shows and requires the formula box and hides the value box, Static
					// does the reverse, and any other method hides both.
					case RiskPoFMultiplierMethod.Formula:
						result = result + base.SetControlAttribute("EBFormula", "Visible", true);
						result = result + base.SetControlAttribute("EBFormula", "Required", true);
						result = result + base.SetControlAttribute("EBValue", "Visible", false);
						break;
					case RiskPoFMultiplierMethod.Static:
						result = result + base.SetControlAttribute("EBFormula", "Visible", false);
						result = result + base.SetControlAttribute("EBFormula", "Required", false);
						result = result + base.SetControlAttribute("EBValue", "Visible", true);
						break;
					default:
						result = result + base.SetControlAttribute("EBFormula", "Visible", false);
						result = result + base.SetControlAttribute("EBFormula", "Required", false);
						result = result + base.SetControlAttribute("EBValue", "Visible", false);
						break;
				}
			}

			return result;
		}

		#endregion

		#region Add Asset Groups

		/// <summary>
		/// Callback assigned to the call popup applet for NewItemOnGrid.
		/// Data returned upon the closing of Lookup popup is saved. 
		/// </summary>
		/// <param name="items"> An array of objects.</param>
		public Result AddPoFMultiplierAssetGroups(params object[] items)
		{
			Result result = Result.Success;

			try
			{
				IPoFMultiplier opofmultiplier = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
				if (opofmultiplier != null)
				{
					bool bANewItemAdded = false;

					int iGroupCount = opofmultiplier.AssetGroups.Count;

					// Each item is treated as an asset group key and converted with
					// Converter.CastToInt.
					foreach (object oGroupKey in items)
					{
						// add only new items
						if (CheckForDuplicate(opofmultiplier, Converter.CastToInt(oGroupKey)))
						{
							// add selection to new component
							IPoFMultiplierAssetGroup opofmAssetGroup = base.NewComponent<IPoFMultiplierAssetGroup>();
							if (oGroupKey != null && opofmAssetGroup.AssetGroup != null)
							{
								opofmAssetGroup.PoFMultiplier.PoFMultiplierKey = opofmultiplier.PoFMultiplierKey;
								opofmAssetGroup.AssetGroup.GroupKey = Converter.CastToInt(oGroupKey);
								// Each link is saved at once through Add; the first failed add
								// stops the loop, and links saved before it stay saved.
								result = result + opofmAssetGroup.Add();

								if (!result.IsSuccess)
								{
									break;
								}
								bANewItemAdded = true;
							}
						}
					}// end foreach asset group

					// The collection is reloaded and the grid refreshed only when at least one
					// link was added, so the grid shows the saved rows.
					if (bANewItemAdded)
					{
						result = result + opofmultiplier.AssetGroups.Load();
						if (result.IsSuccess)
						{
							GridState gridStateAGroups = (GridState)GetControlValue("gAssetGroups");
							if (gridStateAGroups != null) result = result + gridStateAGroups.Refresh(true);
						}
					}// end if
				}// end if
			}
			catch (Exception x)
			{
				// Any exception is shown with its full text and combined into the returned result.
				result = result + OpenMessageBox(x.ToString());
			}
			return (result);
		}

		#endregion

		#region Specialised Finish Functions

		public Result FormulaPopupClosed(params object[] val)
		{
			Result result = Result.Success;

			try
			{
				// Expects exactly two values, the handler key and the formula text; any other
				// count is ignored.
				if (val.Length == 2)
				{
					IPoFMultiplier opofm = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

					//Update EventHandler Component
					int hKey = (int)val[0];
					// A key of 0 keeps the handler key already on the formula, while the text is
					// still written to the edit box.
					if (hKey != 0)
					{
						opofm.Formula.HandlerKey = hKey;
					}

					string sRulesDetails = (string)val[1];

					result = result + SetControlValue(_CONTROL_EDITBOX_FORMULA, sRulesDetails);
				}
			}
			catch (Exception x)
			{
				result = result + new Result(0, ResultSeverity.Error, x.Message, x);
			}

			return result;
		}


		#endregion

		#region Private Functions

		/// <summary>
		/// Returns true when no loaded asset group has the given key, that is, when the key is not
		/// a duplicate.
		/// </summary>
		private bool CheckForDuplicate(IPoFMultiplier oPoFMulti, int AddingAssetGroupKey)
		{
			bool retVal = true;
			foreach (IPoFMultiplierAssetGroup assetGroup in oPoFMulti.AssetGroups)
			{
				if (assetGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
				{
					retVal = false;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the first control key in VContext.ControlValues that ends with sName, or an
		/// empty string when none matches.
		/// </summary>
		private string GetControlName(string sName)
		{
			string ctlName = "";
			System.Collections.IDictionaryEnumerator dictionaryEnumerator = VContext.ControlValues.GetEnumerator();
			if (dictionaryEnumerator != null)
			{
				while (dictionaryEnumerator.MoveNext())
				{
					if (dictionaryEnumerator.Key.ToString().EndsWith(sName))
					{
						ctlName = dictionaryEnumerator.Key.ToString();
						break;
					}
				}
			}
			return ctlName;
		}

		/// <summary>
		/// Loads the handler by primary key and returns its display name, or an empty string when
		/// the load fails.
		/// </summary>
		private string GetEventHandlerNameByKey(int EventKey)
		{
			Result result = Result.Success;
			IEventHandler eventHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");

			eventHandler.PrimaryKey = EventKey;
			result = eventHandler.LoadByKey();

			if (result.IsSuccess)
			{
				return eventHandler.HandlerDisplayName;
			}

			return "";
		}

		/// <summary>
		/// Loads the handler by display name through LoadByID and returns its key, or 0 when the
		/// load fails.
		/// </summary>
		private int GetEventHandlerKeyByName(string EventName)
		{
			Result result = Result.Success;
			IEventHandler eventHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
					
			eventHandler.HandlerDisplayName = EventName;
			result = eventHandler.LoadByID();
			if (result.IsSuccess)
			{
				return eventHandler.HandlerKey;
			}
			
			return 0;
		}

		private Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
		{
			Result myResult = Result.Success;

			// The source ID is saved before the child applet opens, so it is in state while the
			// popup is open.
			SaveStateValue(PoFMultiplierViewerApplet._STATE_VARIABLE_SESSION_POPUP, this.VContext.SourceID);

			myResult = myResult + this.CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate, new object[] {true,
																								BusinessObjectMoniker,
																								MethodSignature,
																								-1,
																								ScreenTitle,
																								0,0,0 });	// the 0's hide the advanced controls

			return (myResult);
		}

		private void SavePopupSelectionToState(GridState oGridState)
		{
			string sKey = "";

			if (oGridState != null && oGridState.SelectedKey != null && sKey != null)
			{
				int myKey = int.Parse(oGridState.SelectedKey.ToString());
				string sParentName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
			}
		}

		/// <summary>
		/// Reports a match whenever the load result is not no-data-found, without checking which
		/// record was found.
		/// </summary>
		protected bool DoesPoFMNameExist(string Name)
		{
			Result result = Result.Success;

			IPoFMultiplier opofm = (IPoFMultiplier)NewComponent(_COMPONENT);
			opofm.Name = Name;
			result = opofm.LoadByID();

			return !result.IsNoDataFound;
		}

		/// <summary>
		/// True only when a load by name succeeds, finds a row, and that row's key differs from
		/// key; for example, saving record 5 named "A" gives false if "A" is record 5 and true if
		/// "A" is record 7.
		/// </summary>
		protected bool DoesPoFMNameExist(string Name, int key)
		{
			Result result = Result.Success;
			bool retVal = false;

			IPoFMultiplier opofm = (IPoFMultiplier)NewComponent(_COMPONENT);
			opofm.Name = Name;
			result = opofm.LoadByID();

			if (result.IsSuccess && !result.IsNoDataFound && opofm.PoFMultiplierKey != key)
			{
				retVal = true;
			}

			return retVal;
		}

		#endregion
	}
}
