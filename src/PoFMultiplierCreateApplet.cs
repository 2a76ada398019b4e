/*
 * Runs the screen for creating or editing a PoF multiplier. SetDefaultValues registers a new
 * business component in CompList under one ID, and every handler fetches it back by that ID to
 * load it, copy control values onto it, and add or update it on save. Popups report back through
 * callbacks: the asset group lookup calls AddPoFMultiplierAssetGroups, the formula popup calls
 * FormulaPopupClosed, and the failure search calls OnSelectFailureDefn. The method dropdown sets
 * which of the formula and value boxes are shown. State saved when the formula popup opens is
 * cleared by CleanUpStateSettings when the page closes.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class PoFMultiplierCreateApplet : VisualApplet
	{
		#region Constants
		/// <summary>
		/// Component moniker, used to create the multiplier in SetDefaultValues and passed to the
		/// formula popup as the business object.
		/// </summary>
		protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.PoFMultiplier";
		/// <summary>
		/// ID of the multiplier in CompList; every handler retrieves the component by this ID, so
		/// it must match the ID used in SetDefaultValues.
		/// </summary>
		protected const string _POFMULTIPLIER = "PoFMultiplier";
		protected const string _PAGE_CREATE = "/Configuration/PoFMultiplier_Create.aspx";
		protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";
		/// <summary>
		/// OnFormulaChanged finds the formula edit box by a control name containing this text,
		/// while FormulaPopupClosed writes to it by this name directly.
		/// </summary>
		private const string _CONTROL_EDITBOX_FORMULA = "ebFormula";
		/// <summary>
		/// State key for the source ID that SelectEventKey saves and CleanUpStateSettings clears.
		/// </summary>
		private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";
		#endregion
		/// <summary>
		/// Runs the base defaults first, then registers a fresh multiplier. When CompList is null
		/// or creation returns null, nothing is registered, and the handlers that check for a null
		/// component do nothing.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			if (this.CompList != null)
			{
				//Create a new PoFMultiplier and add to default values
				IPoFMultiplier oPoFMulti = (IPoFMultiplier)this.NewComponent(_COMPONENT, this.CurrentUser);
				if (oPoFMulti != null)
				{
					this.CompList.Add(oPoFMulti, _POFMULTIPLIER);
				}
			}

			return oResult;
		}

		public override Result InitView()
		{
			Result oResult = Result.Success;
            
			// open the main page
            string sPage = this.PagePath + _PAGE_CREATE;
			oResult = SetViewPage(sPage);
            
			return oResult;
		}

		/// <summary>
		/// Loads an existing multiplier by key into the component registered in SetDefaultValues.
		/// If that component is missing or LoadByKey fails, no page is set and the Result from the
		/// load is returned.
		/// </summary>
		public Result InitView(int PoFMultiplierKey)
		{
			Result oResult = Result.Success;
			IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

			if (oPoFMulti != null)
			{
				oPoFMulti.PoFMultiplierKey = PoFMultiplierKey;
				oResult += oPoFMulti.LoadByKey();
				if (oResult.IsSuccess)
				{
					//call load assetgroups so grid loads
					IPoFMultiplierAssetGroupCollection oGroups = oPoFMulti.AssetGroups;
					if (oGroups !=  null)
					{
						foreach (IPoFMultiplierAssetGroup oItem in oGroups)
						{
							int i = oItem.PoFMultiplierAssetGroupKey;
						}
					}


					string sPage = this.PagePath + _PAGE_CREATE;
					oResult = SetViewPage(sPage);
				}
			}

			return oResult;
		}

		/// <summary>
		/// Opens the asset group lookup as a child applet, and the keys chosen there come back to
		/// AddPoFMultiplierAssetGroups. An exception is shown in an error box and is not added to
		/// the Result.
		/// </summary>
		public virtual Result NewItemOnGrid()
		{
			Result oResult = Result.Success;

			try
			{
				oResult += CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet", new EventDelegate(this.AddPoFMultiplierAssetGroups), true, true);
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}

		/// <summary>
		/// Errors during cleanup only open an error box, so the returned Result is always success.
		/// </summary>
		public Result OnClosePage()
		{
			Result oResult = Result.Success;

			try
			{
				CleanUpStateSettings();
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}


		/// <summary>
		/// Resolves the typed formula name to an event handler key and assigns that key to the
		/// formula. When no handler matches, the key is 0 and a validation message is set on the
		/// edit box.
		/// </summary>
		public void OnFormulaChanged()
		{
			Result oResult = Result.Success;
			IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
			
			string sFormulaName = (string) this.GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
			int iKey = GetEventHandlerKeyByName(sFormulaName);
			if(iKey == 0)
			{
				oResult += this.SetValidationMessage(_CONTROL_EDITBOX_FORMULA, ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
			}
			oPoFMulti.Formula.HandlerKey = iKey;
		}

		/// <summary>
		/// Opens the formula popup for this component's formula signature, and FormulaPopupClosed
		/// receives the choice. Here an exception becomes an error Result instead of an error box.
		/// </summary>
		public Result OnFormulaSelect()
		{
			Result oResult = Result.Success;

			try	
			{
				oResult += SelectEventKey(_COMPONENT, "PoFMultiplierFormula", "Set Probability of Failure Multiplier Formula", new Welririx.UI.Web.Events.EventDelegate(this.FormulaPopupClosed));
			}
			catch(Exception e)
			{
				return new Result(0, ResultSeverity.Error, e.Message, e);
			}

			return oResult;
		}

		/// <summary>
		/// Opens a system search over failure definitions; the selection comes back to
		/// OnSelectFailureDefn.
		/// </summary>
		public Result OnFailureDefinitionPopup()
		{
			Result oResult = Result.Success;
			oResult += this.SystemPopupSearch("Welririx.AssetManagement.Failure", "Failure.Failure",  new EventDelegate(this.OnSelectFailureDefn));
			return oResult;
		}

		/// <summary>
		/// Saves in a fixed order: copy the method dropdown onto the component, validate it, then
		/// call Add when the component is not loaded or Update when it is. Only after that succeeds
		/// does it return to the home page and show the saved message. A failing step returns its
		/// Result at once and leaves the page open.
		/// </summary>
		public Result OnSavePoFMultiplier()
		{
			Result oResult = Result.Success;

			try
			{
				IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
				if (oPoFMulti != null)
				{
					//the method set needs to be converted to a selection
					string sMethod = GetControlValue(GetControlName("ddbMethod")) as string;
					if (!string.IsNullOrEmpty(sMethod))
					{
						// Enum.Parse accepts a member name or a numeric string. Other text, such
						// as a word that is not a member name, throws, and the catch below shows
						// it in an error box.
						oPoFMulti.PoFMultiplierType = (RiskPoFMultiplierMethod)Enum.Parse(typeof(RiskPoFMultiplierMethod), sMethod);
					}


					//validate screen data first
					oResult = oPoFMulti.ValidateData();
					if (!oResult.IsSuccess)
					{
						return oResult;
					}

					// A component that is not loaded is inserted with Add; a loaded one is written
					// back with Update.
					if(!oPoFMulti.IsLoaded)
					{
						oResult = oPoFMulti.Add();
						if(!oResult.IsSuccess)
						{
							return oResult;
						}
					}
					else //editing existing
					{
						oResult += oPoFMulti.Update();

						if(!oResult.IsSuccess)
						{
							return oResult;
						}
					}

					if(oResult.IsSuccess)
					{
						oResult += ReturnToHomePage();
						string sMessage = "PoFMultiplierSaved";
						oResult += this.OpenMessageBox(this.LoadLocalString( sMessage, sMessage));
					}
				}
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}

		/// <summary>
		/// Acts only when more than one item is passed. The first item is taken as the search
		/// grid's state, and its selected key becomes the failure definition key. When nothing is
		/// selected, nothing changes.
		/// </summary>
		public Result OnSelectFailureDefn(params object[] items)
		{
			Result oResult = Result.Success;
			int itemCount = items.Length;
			if (itemCount > 1) 
			{
				GridState oGrid = (GridState)items[0];
				
				IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
				if (oGrid.SelectedKey != null)
				{
					oPoFMulti.FailureDefinition.FailureDefinitionKey = (int)oGrid.SelectedKey;
				}
			}
			return oResult;
		}

		/// <summary>
		/// Reads the method dropdown by its plain control name and passes the text to the overload
		/// below.
		/// </summary>
		public Result OnMethodChanged()
		{
			Result oResult = Result.Success;

			string sMethod = (string)this.GetControlValue("ddbMethod");
			oResult = OnMethodChanged(sMethod);

			return oResult;
		}

		/// <summary>
		/// Null, empty or "1" leaves the controls unchanged; any other text is parsed as the method
		/// enum. Formula shows EBFormula, makes it required and hides EBValue. Number does the
		/// reverse. Any other method hides both boxes.
		/// </summary>
		public Result OnMethodChanged(string sMethod)
		{
			Result oResult = Result.Success;

			IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

			if (oPoFMulti !=null && sMethod != null && sMethod != "" && sMethod != "1")
			{
				RiskPoFMultiplierMethod oMethod = (RiskPoFMultiplierMethod)Enum.Parse(typeof(RiskPoFMultiplierMethod), sMethod);

				switch (oMethod)
				{
					case RiskPoFMultiplierMethod.Formula:
						oResult += this.SetControlAttribute("EBFormula", "Visible", true);
						oResult += this.SetControlAttribute("EBFormula", "Required", true);
						oResult += this.SetControlAttribute("EBValue", "Visible", false);
						break;
					case RiskPoFMultiplierMethod.Number:
						oResult += this.SetControlAttribute("EBFormula", "Visible", false);
						oResult += this.SetControlAttribute("EBFormula", "Required", false);
						oResult += this.SetControlAttribute("EBValue", "Visible", true);
						break;
					default:
						oResult += this.SetControlAttribute("EBFormula", "Visible", false);
						oResult += this.SetControlAttribute("EBFormula", "Required", false);
						oResult += this.SetControlAttribute("EBValue", "Visible", false);
						break;
				}
			}
			return oResult;
		}

		/// <summary>
		/// Converts each returned item to an int key and adds a new child group only when no
		/// existing group has that key, then refreshes the asset group grid. For example, with
		/// groups 5 and 7 present and items 7 and 9 returned, only 9 is added. An exception is
		/// shown as a message box with the full exception text.
		/// </summary>
		public Result AddPoFMultiplierAssetGroups(params object[] items)
		{
			Result oResult = Result.Success;

			try
			{
				IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);
				if (oPoFMulti !=null)
				{
					int count = oPoFMulti.AssetGroups.Count;
					foreach (object item in items)
					{
						if (CheckForDuplicate(oPoFMulti, Converter.CastToInt(item)))
						{
							IPoFMultiplierAssetGroup oGroup = (IPoFMultiplierAssetGroup)oPoFMulti.AssetGroups.NewChild();
							if (item != null && oGroup.AssetGroup != null)
							{
								oGroup.AssetGroup.GroupKey = Converter.CastToInt(item);
							}
						}
					}

					GridState oState = (GridState)this.GetControlValue("gAssetGroups");
					if ( oState != null)
					{
						oResult += oState.Refresh(true);
					}
				}
			}
			catch (System.Exception e )
			{
				oResult += OpenMessageBox(e.ToString());
			}

			return oResult;	
		}



		/// <summary>
		/// Clears the popup source ID before the base cleanup. A failure in either is shown as a
		/// localized message followed by the exception text and is not rethrown.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			try
			{
				this.ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
				base.CleanUpStateSettings();
			}
			catch (System.Exception ex)
			{
				string message = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
				this.OpenMessageBox(message + " " + ex.ToString());
			}
		}


		/// <summary>
		/// Expects exactly two values, the handler key as an int and the display name as a string;
		/// any other count does nothing. A key of 0 leaves the handler key unchanged, but the name
		/// is still written to the edit box. A value of the wrong type throws and is returned as an
		/// error Result.
		/// </summary>
		public Result FormulaPopupClosed(params object[] val)
		{
			Result oResult = Result.Success;

			try
			{
				if (val.Length == 2)
				{
					IPoFMultiplier oPoFMulti = (IPoFMultiplier)CompList.GetByID(_POFMULTIPLIER);

					int iSourceKey = (int) val[0];
					if (iSourceKey != 0)
					{
						oPoFMulti.Formula.HandlerKey = iSourceKey;
					}
					string sName= (string)val[1];
					oResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, sName);
				}
			}
			catch(Exception e)
			{
				oResult += new Result(0, ResultSeverity.Error, e.Message, e);
			}

			return oResult;
		}

		/// <summary>
		/// Returns false at the first existing group with the given key and true otherwise, so true
		/// means the key may be added.
		/// </summary>
		private bool CheckForDuplicate(IPoFMultiplier oPoFMulti, int AddingAssetGroupKey)
		{
			//returns false if asset group is already there
			bool result = true;
			foreach (IPoFMultiplierAssetGroup oGroup in oPoFMulti.AssetGroups)
			{
				if (oGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
				{
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first control value key the enumerator yields that ends with the given name,
		/// or an empty string when none does. With several matches, the result depends on the
		/// enumeration order.
		/// </summary>
		private string GetControlName(string sName)
		{
			string ControlName = "";
			IDictionaryEnumerator de = this.VContext.ControlValues.GetEnumerator();
			if (de != null)
			{
				while (de.MoveNext())
				{
					if (de.Key.ToString().EndsWith(sName))
					{
						ControlName = de.Key.ToString();
						break;
					}
				}
			}
			return ControlName;
		}


		private string GetEventHandlerNameByKey(int EventKey)
		{
			Result oResult = Result.Success;
			IEventHandler oEvent = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
			oEvent.PrimaryKey = EventKey;
			oResult = oEvent.LoadByKey();
			if (oResult.IsSuccess)
			{
				return oEvent.HandlerDisplayName;
			}
			return "";
		}

		/// <summary>
		/// Loads an event handler by display name and returns its key, or 0 when the load fails;
		/// OnFormulaChanged treats 0 as not found.
		/// </summary>
		private int GetEventHandlerKeyByName(string EventName)
		{
			Result oResult = Result.Success;
			IEventHandler oEvent = (IEventHandler)this.NewComponent("Welririx.Core.EventHandler");
			oEvent.HandlerDisplayName = EventName;
			oResult = oEvent.LoadByID();
			if (oResult.IsSuccess)
			{
				return oEvent.HandlerKey;
			}
			return 0;
		}



		/// <summary>
		/// Saves the current source ID in state, then opens the formula popup as a child applet
		/// with the caller's delegate as its callback.
		/// </summary>
		private Result SelectEventKey( string BusinessObjectMoniker, string MethodSignature, string ScreenTitle, EventDelegate oDelegate)
		{
			Result oResult = Result.Success;
			this.SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, this.VContext.SourceID);

			oResult += CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate, true, BusinessObjectMoniker, MethodSignature, -1, ScreenTitle, 0, 0, 0);
			return oResult;
		}

		private void SavePopupSelectionToState(GridState oGridState)
		{
			string sState = "";
			if (oGridState != null && oGridState.SelectedKey !=  null && sState != null)
			{
				int iSelectedKey = Int32.Parse(oGridState.SelectedKey.ToString());
				string sSourceName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
			}
		}

	}
}
