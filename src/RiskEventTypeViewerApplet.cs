/*
 * Drives a web viewer for risk event type records and a popup page for changing one
 * consequence-of-failure (CoF) rating. SetDefaultValues registers three components in CompList
 * under string ids, and every handler fetches them back by those ids, so CompList is the state the
 * handlers share. InitialLoad branches on the page name: the viewer sets up the PoF method
 * dropdown and controls, while the popup copies the chosen CoF type into a working copy and fills
 * its rating dropdown. OnCoFTypeUpdate sets keys on the popup's row and opens the popup, and
 * OnSaveRiskEventTypeCoF writes the choice back into the parent's CoF list and closes it with the
 * name ReloadCoFGroupItems, the method that rebuilds the CoF grid. Lookup popups return through
 * the OnSelect callbacks, which set keys on the loaded risk event type.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Core.ServerApplication;
using Welririx.Core.Sql;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Risk.Mgmt {
	/// <summary>
	/// The class has no fields of its own: working state lives in CompList entries under the id
	/// constants below, plus the PopupSession state value that is cleared on page close.
	/// </summary>
	public class RiskEventTypeViewerApplet : InfoViewerApplet {

		#region Constants

		/// <summary>
		/// Component names handed to NewComponent to create the business objects used here.
		/// </summary>
		protected const string _COMPONENT				    = @"Welririx.AssetManagement.Risk.Mgmt.RiskEventType";
		protected const string _COMPONENT_RETCOF			= @"Welririx.AssetManagement.Risk.Mgmt.RiskEventTypeCoF";
		protected const string _COMPONENT_COFGROUP			= @"Welririx.AssetManagement.Risk.Mgmt.CoFGroup";
		protected const string _COMPONENT_POFTYPE			= @"Welririx.AssetManagement.Risk.Mgmt.PoFType";
		protected const string _COMPONENT_COFTYPE			= @"Welririx.AssetManagement.Risk.Mgmt.CoFType";

		/// <summary>
		/// CompList ids: _RISKEVENTTYPE is the record being viewed, _RETCOF is the CoF row edited
		/// in the popup, and _COFT is the popup's working copy of that row's CoF type.
		/// </summary>
		protected const string _RISKEVENTTYPE				= @"RiskEventType";
		protected const string _RETCOF						= @"RiskEventTypeCoF";
		protected const string _COFT						= @"CoFType";

		/// <summary>
		/// Relative paths that are appended to PagePath when the viewer window or the CoF rating
		/// popup is opened.
		/// </summary>
		protected const string _PAGE_VIEW				    = @"/Configuration/RiskEventType_Viewer.aspx";
		protected const string _PAGE_VIEW_COF				= @"/Configuration/RiskEventTypeCoF_Popup.aspx";

		protected const string _APPLET_FORMULA_POPUP		= @"Welririx.EventMaintenance.FormulaPopupApplet";

		/// <summary>
		/// Ids of the PoF controls that OnPoFTypeChange enables, fills and clears together.
		/// </summary>
		private const string _CONTROL_EDITBOX_POFT			= "EBPoFType";
		private const string _CONTROL_EDITBOX_FORMULA		= "EBPoFFormula";
		private const string _CONTROL_EDITBOX_NA			= "EBPoFNA";
		private const string _CONTROL_DROPDOWN_RATING		= "ddPoFRating";
		/// <summary>
		/// State key that is removed in CleanUpStateSettings before the base cleanup runs.
		/// </summary>
		private const string _STATE_VARIABLE_SESSION_POPUP  = "PopupSession";

		private const string _CONTROL_EDITBOX_COFG			= "EBCoFGroup";


		#endregion


		#region Applet Management

		/// <summary>
		/// The base defaults are set first. Each component is added only when its creation returns
		/// non-null, so later GetByID calls can return null, which most handlers check for.
		/// </summary>
		protected override Result SetDefaultValues() {
			Result result = base.SetDefaultValues();

			if(CompList != null) {

				// Only this component and the ones built in OnCoFGroupChange are created with
				// CurrentUser.
				IRiskEventType comp = (IRiskEventType) NewComponent(_COMPONENT, CurrentUser);
				if(comp != null)
					CompList.Add(comp, _RISKEVENTTYPE);

				IRiskEventTypeCoF coft = (IRiskEventTypeCoF) NewComponent(_COMPONENT_RETCOF);
				if(coft != null)
					CompList.Add(coft, _RETCOF);

				ICoFType ctype = (ICoFType) NewComponent(_COMPONENT_COFTYPE);
				if(ctype != null)
					CompList.Add(ctype, _COFT);
			}

			return result;
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Two pages share this applet, and the view page name picks the branch. Only the viewer
		/// branch runs base.InitialLoad.
		/// </summary>
		protected override Result InitialLoad() {
			Result result = Result.Success;
			try {
				if(Page.ViewPage == @"RiskEventType_Viewer.aspx") {
					result = base.InitialLoad();

					DropDownBox dbox	= FindControl("ddbMethod") as DropDownBox;
					DropDownItem item	= null;

					if(dbox != null) {
						// Adds the two method choices and selects the "76" item by default. The
						// control settings below match the Rating case of OnMethodChanged: formula
						// box hidden, default value shown, item grid enabled.
						item	= new DropDownItem("Formula", "70", "");
						dbox.Items.Add(item);
						item	= new DropDownItem("Rating", "76", "");
						dbox.Items.Add(item);
						dbox.DefaultValue = "76";

						result += SetControlAttribute("EBFormula", "Visible", false);
						result += SetControlAttribute("EBDefaultValue", "Visible", true);
						result += SetControlAttribute("gRiskEventTypeItem", "Enabled", true);
					}

					IRiskEventType comp = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
					if(comp != null) {
						// With bValuesOnly true, the PoF fields are filled but the rating dropdown
						// stays disabled. SetPoFRating then selects the stored rating item.
						OnPoFTypeChange(comp.PoFType.PoFTypeKey, true);
						SetPoFRating();
					}
				} else { // Popup Page
					IRiskEventTypeCoF comp = (IRiskEventTypeCoF) CompList.GetByID(_RETCOF); // Base Component
					if(comp != null) {
						ICoFType ctype = (ICoFType) CompList.GetByID(_COFT);
						// The popup edits the _COFT copy and not the row's own type. Its items are
						// cleared and copied back only for the Item method, so for other methods
						// the rating dropdown gets no entries.
						result += ctype.CopyFrom(comp.CoFType);

						ctype.CoFTypeItems.Clear();
						if(ctype.Method == RiskCoFTypeMethod.Item)
							result += ctype.CoFTypeItems.CopyFrom(comp.CoFType.CoFTypeItems);

						result += LoadCoFTRating();
					}
				}
			} catch(Exception exc) {
				// Exceptions are shown in an error box, and the result gathered so far is
				// returned.
				OpenErrorBox(exc);
			}
			return result;
		}

		#endregion

		#region Applet Logic

		/// <summary>
		/// Positions the info viewer on the key, then loads the record. The window opens only if
		/// the load succeeds, and the OpenWindow result replaces the accumulated result.
		/// </summary>
		public Result InitView(int RiskEventTypeKey) {
			Result result = Result.Success;
			InitInfoViewer(RiskEventTypeKey, _RISKEVENTTYPE);

			IRiskEventType comp = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(comp != null) {
				comp.RiskEventTypeKey = RiskEventTypeKey;
				result += comp.LoadByKey();

				if(result.IsSuccess) {
					string viewPage = PagePath + _PAGE_VIEW;
					result			= OpenWindow(viewPage, 800, 636);
				}
			}
			return result;
		}

		/// <summary>
		/// The rating item key is taken from the dropdown only when the PoF method is Rating. For
		/// other methods the stored key is left as it is.
		/// </summary>
		public Result OnSaveRiskEventType() {
			Result result = Result.Success;
			try {
				IRiskEventType component = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if(component != null) {

					if(component.PoFType.Method == RiskPoFTypeMethod.Rating)
						component.PoFRatingItem.PoFRatingItemKey = Converter.CastToInt(GetControlValue(_CONTROL_DROPDOWN_RATING));

					result = DefaultUpdateRule();
					if(result == Result.Success) {
						// After a successful save the rating dropdown is disabled again, matching
						// the read-only view.
						result += EnableControl(_CONTROL_DROPDOWN_RATING, false);
					}
				}
			} catch(Exception exc) {
				OpenErrorBox(exc);
			}
			return result;
		}

		public Result OnSaveRiskEventTypeCoF() {
			Result result = Result.Success;
			try {
				IRiskEventTypeCoF component = (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
				if(component != null) {
					// Reads the rating chosen in the popup and loads that item so that its full
					// data can be copied below.
					component.CoFItem.CoFTypeItemKey = Converter.CastToInt(GetControlValue("ddbRating"));
					result = component.CoFItem.LoadByKey();
				}

				bool bUpdate = false;
				IRiskEventType risk	= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				// Every parent CoF row whose CoF type key matches the edited row gets the chosen
				// item. The collection is updated only when at least one row matched.
				foreach(IRiskEventTypeCoF ret in risk.CoFs) {
					if(ret.CoFType.CoFTypeKey == component.CoFType.CoFTypeKey) {
						result += ret.CoFItem.CopyFrom(component.CoFItem);
						bUpdate = true;
					}
				}

				if(bUpdate) 
					result += risk.CoFs.Update();

				// Child applets are validated and the popup closes even when no row matched.
				ValidateChildApplets();
				result += CloseModalView("ReloadCoFGroupItems");
				
			} catch(Exception exc) {
				OpenErrorBox(exc);
			}
			return result;
		}

		public override Result InfoEditButtonClicked(string editID) {
			Result result = Result.Success;

			result = base.InfoEditButtonClicked(editID);

			IRiskEventType component = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(component != null) {
				OnPoFTypeChange(component.PoFType.PoFTypeKey, false);
				SetPoFRating();
			}

			return result;
		}

		public override Result InfoNextButtonClicked(object val, bool windowClosed) {
			Result result = Result.Success;
			result += base.InfoNextButtonClicked(val, windowClosed);

			IRiskEventType component = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(component != null) {
				OnPoFTypeChange(component.PoFType.PoFTypeKey, true);
				SetPoFRating();
			}

			return result;
		}

		public override Result InfoPreviousButtonClicked(object val, bool windowClosed) {
			Result result = Result.Success;
			result += base.InfoPreviousButtonClicked(val, windowClosed);

			IRiskEventType component = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(component != null) {
				OnPoFTypeChange(component.PoFType.PoFTypeKey, true);
				SetPoFRating();
			}
			
			return result;
		}

		/// <summary>
		/// For each parent CoF row of type iTypeKey, the popup row's type and item keys are set.
		/// The popup opens only for the Item method; otherwise a message is shown.
		/// </summary>
		public Result OnCoFTypeUpdate(int iTypeKey) {
			Result result			= Result.Success;
			int iCofItemKey			= -1;

			IRiskEventTypeCoF coft	= (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
			IRiskEventType component= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			foreach(IRiskEventTypeCoF item in component.CoFs) {
				if(item.CoFType.CoFTypeKey == iTypeKey) {
					coft.CoFType.CoFTypeKey			= iTypeKey;
					iCofItemKey = item.CoFItem.CoFTypeItemKey;
					coft.CoFItem.CoFTypeItemKey		= iCofItemKey;
					if(item.CoFType.Method == RiskCoFTypeMethod.Item)
						result += OpenModalWindow(PagePath + _PAGE_VIEW_COF, 650, 386, "Risk Event Type - Consequence of Failure Type Rating");
					else {
						string message = LoadLocalString("CanOnlyUpdateRiskEventTypeCoFTypeRating");
						result += OpenMessageBox(message);
					}
				}
			}
			// iCofItemKey stays -1 when no row has this type key, and then the same message is
			// shown. Example: rows of types 3 and 5 with iTypeKey 8 give no match and one message.
			if(iCofItemKey == -1) {
				string message = LoadLocalString("CanOnlyUpdateRiskEventTypeCoFTypeRating");
				result += OpenMessageBox(message);
			}
			return result;
		}

		/// <summary>
		/// Uses the first returned value as the group key, or 1 when nothing is returned. The load
		/// result replaces the earlier result, and the group name is then written to the edit box.
		/// </summary>
		public Result CoFGroupPopupClosed(params object[] val) {
			Result result = Result.Success;

			ICoFGroup component = (ICoFGroup) NewComponent(_COMPONENT_COFGROUP);
			if(val.Length > 0)
				component.CoFGroupKey = (int)val[0];
			else
				component.CoFGroupKey = 1;
			result = component.LoadByKey();

			result += SetControlValue(_CONTROL_EDITBOX_COFG, component.Name);

			return result;	
		}

		/// <summary>
		/// Acts only when exactly two values come back: a key and the formula text. Only the text
		/// is written to the formula box. A bad cast is added to the result as an error instead of
		/// opening an error box.
		/// </summary>
		public Result FormulaPopupClosed(params object[] val) {
			Result result = Result.Success;
			try {
				if(val.Length == 2) {
					IRiskEventType component	= (IRiskEventType) CompList.GetByID(_COMPONENT);
					int controlKey				= (int) val[0];
					string newFormula			= (string) val[1];
					result += SetControlValue(_CONTROL_EDITBOX_FORMULA, newFormula);
				}
			} catch(Exception exc) {
				result += new Result(0, ResultSeverity.Error, exc.Message, exc);
			}
			return result;
		}

		public Result OnClosePage() {
			Result result = Result.Success;
			try {
				// Cleanup failures are reported inside CleanUpStateSettings itself. The outer
				// catch covers anything else.
				CleanUpStateSettings();
			} catch(Exception exc) {
				OpenErrorBox(exc);
			}
			return result;
		}

		public Result OnCoFGroupChange() {
			Result result = Result.Success;
			// GetCoFGKeyByName returns 0 when no group has this name. A key below 2 with a
			// non-blank name sets a validation message, yet the group change below still runs with
			// that key. Example: an unknown name gives key 0, the message, then
			// OnCoFGroupChange(0).
			string sCoFGName= (string) GetControlValue(_CONTROL_EDITBOX_COFG);
			int CoFGKey = GetCoFGKeyByName(sCoFGName);

			if((CoFGKey < 2) && (sCoFGName.Trim().Length > 0))
				result += SetValidationMessage(_CONTROL_EDITBOX_COFG, Strings.LoadLocalString("CoFGNameNotFound", this));

			result	+= OnCoFGroupChange(CoFGKey);
			return result;
		}

		public Result OnCoFGroupPopup() {
			Result result = Result.Success;

			// The selection from this lookup comes back through OnSelectCoFGroup, which rebuilds
			// the CoF rows.
			result += SystemPopupSearch("Welririx.AssetManagement.Risk.Mgmt.CoFGroupLookupApplet", "CoFGroup.Name", new EventDelegate(OnSelectCoFGroup));

			return result;
		}

		public Result OnFailureDefinitionPopup() {
			Result result = Result.Success;

			result += SystemPopupSearch("Welririx.AssetManagement.Failure", "Failure.Failure", new EventDelegate(OnSelectFailureDefn));

			return result;
		}

		public Result OnPoFTypePopup() {
			Result result = Result.Success;

			result += SystemPopupSearch("Welririx.AssetManagement.Risk.Mgmt.PoFTypeLookupApplet", "PoFType.Name", new EventDelegate(OnSelectPoFType));

			return result;
		}

		/// <summary>
		/// The typed name is resolved to a key, where 0 means not found and sets a validation
		/// message. The key is assigned even when it is 0, and the controls are refreshed with the
		/// rating dropdown enabled for the Rating method.
		/// </summary>
		public void OnPoFTypeChange() {
			Result result = Result.Success;
			
			IRiskEventType risk		= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			string sPoFTName		= (string) GetControlValue(_CONTROL_EDITBOX_POFT);
			
			int PoFTKey = GetPoFTKeyByName(sPoFTName);
			if(PoFTKey == 0)
				result += SetValidationMessage(_CONTROL_EDITBOX_POFT, Strings.LoadLocalString("PoFTNameNotFound", this));
			
			risk.PoFType.PoFTypeKey	= PoFTKey;
			OnPoFTypeChange(PoFTKey, false);
		}

		public Result OnMethodChanged() {
			Result result	= Result.Success;
			string sMethod	= (string) GetControlValue("ddbMethod");
			result			= OnMethodChanged(sMethod);
			return result;
		}

		/// <summary>
		/// Null, empty and "1" are ignored. Any other value goes through Enum.Parse, which throws
		/// for text that is not a RiskPoFTypeMethod name or number. Formula shows the formula box
		/// and disables the item grid; every other method does the reverse.
		/// </summary>
		public Result OnMethodChanged(string sMethod) {
			Result result				= Result.Success;
			IRiskEventType oRisk	= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(oRisk != null) {
				if(sMethod != null && sMethod != "" && sMethod != "1") {
					RiskPoFTypeMethod PoFMethod = (RiskPoFTypeMethod) Enum.Parse(typeof(RiskPoFTypeMethod), sMethod);
					switch(PoFMethod) {
						case RiskPoFTypeMethod.Formula: {
							result += SetControlAttribute("EBFormula", "Visible", true);
							result += SetControlAttribute("EBDefaultValue", "Visible", false);
							result += SetControlAttribute(GetDecoratedName("gRiskEventTypeItem"), "enabled", false);

							break;
						}
						case RiskPoFTypeMethod.Rating: {
							result += SetControlAttribute("EBFormula", "Visible", false);
							result += SetControlAttribute("EBDefaultValue", "Visible", true);
							result += SetControlAttribute(GetControlName("gRiskEventTypeItem"), "enabled", true);

							break;
						}
						default: {
							result += SetControlAttribute("EBFormula", "Visible", false);
							result += SetControlAttribute("EBDefaultValue", "Visible", true);
							result += SetControlAttribute(GetControlName("gRiskEventTypeItem"), "enabled", true);

							break;
						}
					}
				}
			}
			return result;
		}

		public Result OnSegmentDefinitionPopup() {
			Result result = Result.Success;
			
			try {
				// The chosen segment key comes back through OnSelectSegmentDefn.
				result += CallChildApplet("Welririx.AssetManagement.AssetSegmentDefinitionLookupApplet", new EventDelegate(OnSelectSegmentDefn));
			} catch(Exception exc) {
				OpenErrorBox(exc);
			}
			return result;			
		}

		/// <summary>
		/// Needs at least two items, the first being the lookup's GridState. A selected key becomes
		/// the CoF group, and OnCoFGroupChange then replaces all CoF rows.
		/// </summary>
		public Result OnSelectCoFGroup(params object[] items) {
			Result result				= Result.Success;
			int count					= items.Length;
			if(count > 1) {
				GridState gsGrid			= (GridState) items[0];
				IRiskEventType component= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);

				if(gsGrid.SelectedKey != null) {	
					component.CoFGroup.CoFGroupKey = (int) gsGrid.SelectedKey;
					result += OnCoFGroupChange(component.CoFGroup.CoFGroupKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Same item layout as OnSelectCoFGroup. Only the failure definition key is set, and no
		/// control is refreshed.
		/// </summary>
		public Result OnSelectFailureDefn(params object[] items) {
			Result result				= Result.Success;
			int count					= items.Length;
			if(count > 1) {
				GridState gsGrid			= (GridState) items[0];
				IRiskEventType component= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);

				if(gsGrid.SelectedKey != null)
					component.FailureDefinition.FailureDefinitionKey = (int) gsGrid.SelectedKey;
			}
			return result;
		}

		/// <summary>
		/// A selected PoF type refreshes the PoF controls with the rating dropdown enabled when the
		/// method is Rating.
		/// </summary>
		public Result OnSelectPoFType(params object[] items) {
			Result result				= Result.Success;
			int count					= items.Length;
			if(count > 1) {
				GridState gsGrid			= (GridState) items[0];
				IRiskEventType component= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);

				if(gsGrid.SelectedKey != null) {	
					component.PoFType.PoFTypeKey = (int) gsGrid.SelectedKey;
					OnPoFTypeChange(component.PoFType.PoFTypeKey, false);
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike the grid-based callbacks, one item is enough here and it is the segment key
		/// itself. A key of 0 leaves the current segment unchanged.
		/// </summary>
		public Result OnSelectSegmentDefn(params object[] items) {
			Result result				= Result.Success;
			int count					= items.Length;
			if(count > 0) {
				int iSegmentKey			= (int) items[0];
				IRiskEventType component= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				
				if(iSegmentKey != 0)
					component.AssetSegmentDefinition.AssetSegmentDefinitionKey = iSegmentKey;
			}	
			return result;
		}

		/// <summary>
		/// Rebuilds the CoF grid from the in-memory CoF rows without loading anything. The column
		/// names are the grid's column ids. Unlike OnCoFGroupChange, the last column takes the
		/// item's Value.
		/// </summary>
		public Result ReloadCoFGroupItems() {
			Result result					= Result.Success;
			IRiskEventType oRET				= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(oRET != null) {
				if(oRET.CoFGroup != null) {
					GridState grid					= (GridState) GetControlValue(GetDecoratedName("gCoFType"));
					DataTable oDT					= new DataTable();
					oDT.Columns.Add("gcCoFTypeKey",				typeof(int));
					oDT.Columns.Add("gcName",					typeof(string));
					oDT.Columns.Add("gcMethod",					typeof(string));
					oDT.Columns.Add("gcFormula",				typeof(string));
					oDT.Columns.Add("gcCoFRatingKey",			typeof(int));
					oDT.Columns.Add("gcCoFRating",				typeof(string));
					oDT.Columns.Add("gcCoFRatingValue",			typeof(double));
					
					foreach(IRiskEventTypeCoF oCoF in oRET.CoFs) {
						oDT.Rows.Add(new object[] {
														oCoF.CoFType.CoFTypeKey,
														oCoF.CoFType.Name,
														oCoF.CoFType.Method,
														oCoF.CoFType.Formula.HandlerDisplayName,
														oCoF.CoFItem.CoFTypeItemKey,
														oCoF.CoFItem.Name,
														oCoF.CoFItem.Value
													});
					}

					// The grid state from the posted control values is preferred and is cleared
					// before refilling. The Grid control found on the page is used only when no
					// state exists.
					if(grid == null) {
						Grid oGrid = (Grid)FindControl("gCoFType");
						if(oGrid != null)
							result				+= oGrid.AddData(oDT,false);
					} else if(grid != null) {
						result					+= grid.ClearData();
						result					+= grid.AddData(oDT,false);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Each item is a mitigation key from the lookup. A child row is created only for keys that
		/// are not already in the list, and the list is updated once, after at least one key has
		/// been added. The grid refreshes only after a successful update.
		/// </summary>
		public Result AddMitigations(params object[] items) {
			Result result				= Result.Success;
			try {
				IRiskEventType riskEvent	= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if(riskEvent != null) {
					bool bAdd				= false;					
					foreach(object o in items) {
						if(CheckForDuplicate(Converter.CastToInt(o))) {
							IRiskEventTypeMitigation childmit	= (IRiskEventTypeMitigation) riskEvent.Mitigations.NewChild();
							if(o != null && childmit.Mitigation != null) {
								childmit.Mitigation.MitigationKey = Converter.CastToInt(o);
								bAdd = true;
							}
						}
					}

					if(bAdd) {
						result += riskEvent.Mitigations.Update();
						if(result.IsSuccess) {
							GridState grid	= (GridState) GetControlValue(GetDecoratedName("gMitigations"));
							if(grid != null)
								result += grid.Refresh(true);
						}
					}
				}
			} catch(Exception exc) {
				// Exceptions are shown as full text in a message box and not in an error box.
				result							+= OpenMessageBox(exc.ToString());
			}
			return result;
		}

		/// <summary>
		/// Returns true when no existing mitigation has the key, meaning the key may be added.
		/// Example: existing keys 4 and 7 with 7 being added returns false, and AddMitigations
		/// skips it.
		/// </summary>
		private bool CheckForDuplicate(int AddingMitigationKey) {
			bool bUnique	= true;
			IRiskEventType riskevent 
				= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			foreach(IRiskEventTypeMitigation mitigation in riskevent.Mitigations) {
				if(mitigation.Mitigation.MitigationKey == AddingMitigationKey) {
					bUnique = false;
					break;
				}
			}
			return bUnique;
		}

		public Result OnMitigationAdd() {
			Result result				= Result.Success;
			try {
				// The lookup hands its selected keys to AddMitigations.
				result					= CallChildApplet("Welririx.AssetManagement.Risk.Mgmt.MitigationLookupApplet", new EventDelegate(AddMitigations), true, true, @"Welririx.AssetManagement.Risk.Mgmt.Mitigation", "Mitigation", -1, "Select Mitigation", 0, 0, 0);
			} catch(Exception exc) {
				OpenErrorBox(exc);
			}
			return result;
		}
		#endregion

		#region State Mgmt

		/// <summary>
		/// The popup session value is cleared before the base cleanup. Any failure is shown with a
		/// localized prefix rather than being thrown.
		/// </summary>
		protected override void CleanUpStateSettings() {
			try {
				ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
				base.CleanUpStateSettings();
			} catch(Exception exc) {
				string message = Welririx.Core.ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
				OpenMessageBox(message + " " + exc.ToString());
			}
		}

		#endregion

		#region Misc.

		/// <summary>
		/// Queues a page command that empties the rating dropdown, addressed by its decorated name,
		/// instead of changing a server-side control.
		/// </summary>
		private Result ClearRatingList() {
			Result result		= Result.Success;
			result				+= Page.AddCommand(new CmdClearDropDownBox(GetDecoratedName(_CONTROL_DROPDOWN_RATING)));
			return result;
		}

		/// <summary>
		/// Changing the group drops all current CoF rows and loads the group. For each CoF type in
		/// the group, the type is loaded and a new row is built with the type's default item, then
		/// the row is added to the list and to the grid table, whose last column shows the type's
		/// DefaultValue.
		/// </summary>
		private Result OnCoFGroupChange(int CoFGroupKey) {
			Result result						= Result.Success;
			IRiskEventType risk					= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(risk != null) {
				risk.CoFGroup.Clear();
				risk.CoFGroup.CoFGroupKey = CoFGroupKey;
				result = risk.CoFGroup.LoadByKey();
				IEnumerator iEnum = risk.CoFs.GetEnumerator();
				while(iEnum.MoveNext()) {
					IRiskEventTypeCoF oCOF = (IRiskEventTypeCoF) iEnum.Current;
					result += risk.CoFs.Delete();
				}
				result += risk.CoFs.Clear();
				GridState grid							= (GridState) GetControlValue(GetDecoratedName("gCoFType"));
				DataTable oDT							= new DataTable();
				oDT.Columns.Add("gcCoFTypeKey",			typeof(int));
				oDT.Columns.Add("gcName",				typeof(string));
				oDT.Columns.Add("gcMethod",				typeof(string));
				oDT.Columns.Add("gcFormula",			typeof(string));
				oDT.Columns.Add("gcCoFRatingKey",		typeof(int));
				oDT.Columns.Add("gcCoFRating",			typeof(string));
				oDT.Columns.Add("gcCoFRatingValue",		typeof(double));
				foreach(ICoFTypeCoFGroup oCoFTypeCoFGroup in risk.CoFGroup.CoFTypes) {
					ICoFType oCoFType						= (ICoFType) NewComponent(_COMPONENT_COFTYPE, CurrentUser);
					oCoFType.CoFTypeKey					= oCoFTypeCoFGroup.CoFType.CoFTypeKey;
					result								+= oCoFType.LoadByKey();

					IRiskEventTypeCoF oNewCoF				= (IRiskEventTypeCoF) NewComponent(_COMPONENT_RETCOF, CurrentUser);
					oNewCoF.CoFType						= oCoFType;
					oNewCoF.CoFItem.CoFTypeItemKey			= oCoFType.GetDefaultItemKey();
					result								+= oNewCoF.CoFItem.LoadByKey();
					result								+= risk.CoFs.Add(oNewCoF);

					oDT.Rows.Add(new object[] {
												oNewCoF.CoFType.CoFTypeKey,
												oNewCoF.CoFType.Name,
												oNewCoF.CoFType.Method,
												oNewCoF.CoFType.Formula.HandlerDisplayName,
												oNewCoF.CoFItem.CoFTypeItemKey,
												oNewCoF.CoFItem.Name,
												oNewCoF.CoFType.DefaultValue
											});
				}

				// Same grid choice as in ReloadCoFGroupItems: the posted grid state is cleared and
				// refilled, otherwise the page's Grid control is filled.
				if(grid == null) {
					Grid oGrid = (Grid)FindControl("gCoFType");
					if(oGrid != null)
						result			+= oGrid.AddData(oDT,false);
				} else if(grid != null) {
					result					+= grid.ClearData();
					result					+= grid.AddData(oDT,false);
				}
			}

			return result;
		}

		/// <summary>
		/// When the dropdown control is found, items are added to it and the current rating item is
		/// preselected. Otherwise page commands clear the dropdown and add each item, without a
		/// preselection.
		/// </summary>
		private Result FillRatingList(IPoFType oPoFType) {
			Result result		= Result.Success;
			DropDownBox dbox	= FindControl(_CONTROL_DROPDOWN_RATING) as DropDownBox;
			if(dbox != null) {
				foreach(IPoFRatingItem item in oPoFType.PoFRatingItems) {
					DropDownItem dItem = new DropDownItem(item.Name, item.PoFRatingItemKey.ToString(), "");
					dbox.Items.Add(dItem);
				}

				IRiskEventType riskEvent = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if(riskEvent != null) {
					dbox.DefaultValue = riskEvent.PoFRatingItem.PoFRatingItemKey.ToString();
				}
			} else {
				result			+= Page.AddCommand(new CmdClearDropDownBox(GetDecoratedName(_CONTROL_DROPDOWN_RATING)));
				foreach(IPoFRatingItem item in oPoFType.PoFRatingItems)
					result		+= Page.AddCommand(new CmdAddDropDownSelection(GetDecoratedName(_CONTROL_DROPDOWN_RATING), item.Name, item.PoFRatingItemKey.ToString()));
			}
			return result;
		}

		/// <summary>
		/// Looks up the group by name through LoadByID and returns 0 when that load fails.
		/// </summary>
		private int GetCoFGKeyByName(string sCoFGName) {
			Result result				= Result.Success;
			ICoFGroup oCoFGroup				= (ICoFGroup) NewComponent(_COMPONENT_COFGROUP);

			oCoFGroup.Name					= sCoFGName;
			result						= oCoFGroup.LoadByID();

			if(result.IsSuccess)
				return oCoFGroup.CoFGroupKey;

			return 0;
		}

		/// <summary>
		/// Returns the first control-value key that ends with sName, or "" when none does. Example:
		/// a key "x_gRiskEventTypeItem" matches "gRiskEventTypeItem".
		/// </summary>
		private string GetControlName(string sName) {
			string sControlName = "";
			IDictionaryEnumerator iEnum = VContext.ControlValues.GetEnumerator();
			if(iEnum != null) {
				while(iEnum.MoveNext()) {
					if(iEnum.Key.ToString().EndsWith(sName)) {
						sControlName = iEnum.Key.ToString();
						break;
					}
				}
			}

			return sControlName;
		}

		/// <summary>
		/// Returns the handler's display name, or "" when it cannot be loaded by key.
		/// </summary>
		private string GetEventHandlerNameByKey(int EventKey) {
			Result result						= Result.Success;
			IEventHandler EventComp				= (IEventHandler) NewComponent("Welririx.Core.EventHandler");
			EventComp.PrimaryKey				= EventKey;
			result								= EventComp.LoadByKey();

			if(result.IsSuccess)
				return EventComp.HandlerDisplayName;

			return "";
		}

		/// <summary>
		/// Same pattern as GetCoFGKeyByName. A failed load by name gives 0, which OnPoFTypeChange
		/// treats as not found.
		/// </summary>
		private int GetPoFTKeyByName(string EventName) {
			Result result						= Result.Success;
			IPoFType PoFT						= (IPoFType) NewComponent(_COMPONENT_POFTYPE);

			PoFT.Name							= EventName;
			result								= PoFT.LoadByID();

			if(result.IsSuccess) return PoFT.PoFTypeKey;
			return 0;
		}

		/// <summary>
		/// Fills the popup fields from the _COFT working copy. The dropdown lists that copy's items
		/// and preselects the item the edited row currently holds.
		/// </summary>
		private Result LoadCoFTRating() {
			Result result		= Result.Success;
			IRiskEventTypeCoF comp	= (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
			if(comp != null) {
				ICoFType ctype	= (ICoFType) CompList.GetByID(_COFT);
				if(ctype != null) {
					result		+= SetControlValue("EBCoFType", ctype.Name);
					result		+= SetControlValue("EBDescription", ctype.Description);
					result		+= SetControlValue("EBDefaultValue", ctype.DefaultValue);

					DropDownBox dbox	= FindControl("ddbRating") as DropDownBox;
					if(dbox != null) {
						foreach(ICoFTypeItem item in ctype.CoFTypeItems) {
							DropDownItem dItem = new DropDownItem(item.Name, item.CoFTypeItemKey.ToString(), "");
							dbox.Items.Add(dItem);
						}

						dbox.DefaultValue = comp.CoFItem.CoFTypeItemKey.ToString();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// All three PoF controls are disabled first, so only the Rating case enables any of them
		/// again, and only when bValuesOnly is false. A type that fails to load gets the same NA
		/// treatment as the default case.
		/// </summary>
		private void OnPoFTypeChange(int iPoFTypeKey, bool bValuesOnly)
		{
			Result result		= Result.Success;

			IPoFType oPoFType		= (IPoFType)NewComponent(_COMPONENT_POFTYPE);
			oPoFType.PoFTypeKey	= iPoFTypeKey;
			result				= oPoFType.LoadByKey();

			result				+= EnableControl(_CONTROL_EDITBOX_FORMULA, false);
			result				+= EnableControl(_CONTROL_EDITBOX_NA, false);
			result				+= EnableControl(_CONTROL_DROPDOWN_RATING, false);

			// The enable calls are added to the result too, so a failure in any of them also leads
			// to the NA branch.
			if(result.IsSuccess)
			{
				switch(oPoFType.Method)
				{
					case RiskPoFTypeMethod.Formula:
				{
						result			+= SetControlValue(_CONTROL_EDITBOX_NA, "");
						result			+= SetControlValue(_CONTROL_EDITBOX_FORMULA, oPoFType.Formula.HandlerDisplayName);
						result			+= ClearRatingList();
						break;
				}

					case RiskPoFTypeMethod.Rating:
				{
						if(!bValuesOnly)
							result		+= EnableControl(_CONTROL_DROPDOWN_RATING, true);

						result			+= SetControlValue(_CONTROL_EDITBOX_NA, "");
						result			+= SetControlValue(_CONTROL_EDITBOX_FORMULA, "");

						result			+= FillRatingList(oPoFType);
						break;
				}

					case RiskPoFTypeMethod.NA:
				{
						result			+= SetControlValue(_CONTROL_EDITBOX_NA, "NA");
						result			+= SetControlValue(_CONTROL_EDITBOX_FORMULA, "");
						result			+= ClearRatingList();
						break;
				}

					default:
				{
						result			+= SetControlValue(_CONTROL_EDITBOX_NA, "NA");
						result			+= SetControlValue(_CONTROL_EDITBOX_FORMULA, "");
						result			+= ClearRatingList();
						break;
				}
				}
			}
			else
			{
				result			+= SetControlValue(_CONTROL_EDITBOX_NA, "NA");
				result			+= SetControlValue(_CONTROL_EDITBOX_FORMULA, "");
				result			+= ClearRatingList();
			}
		}
		/// <summary>
		/// Selects the stored rating item only when the PoF method is Rating. The SetControlValue
		/// result is discarded.
		/// </summary>
		private void SetPoFRating() {
			IRiskEventType RE					= (IRiskEventType)CompList.GetByID(_RISKEVENTTYPE);
			if(RE != null) {
				if(RE.PoFType.Method == RiskPoFTypeMethod.Rating)
					SetControlValue(_CONTROL_DROPDOWN_RATING, RE.PoFRatingItem.PoFRatingItemKey.ToString());
			}
		}
		#endregion
	}
}
