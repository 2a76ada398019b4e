/*
 * Drives a create/edit screen for a risk event type and a popup for one of its
 * consequence-of-failure (CoF) ratings, built on VisualApplet. SetDefaultValues registers three
 * working components in CompList under string ids. Every handler afterwards fetches them back by
 * id, so they act as the state shared between postbacks and pages. InitialLoad branches on the
 * view page: the create page gets its method dropdown, and any other page gets rating controls
 * filled from the shared CoF component. Choosing a CoF group rebuilds the risk event type's CoF
 * list and the gCoFType grid. OnCoFUpdate loads one CoF and opens the rating popup, whose save
 * copies the chosen item into matching CoFs before the grid is rebuilt.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Welririx.Core;
using Welririx.Core.Utilities;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Configuration;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class RiskEventTypeCreateApplet : VisualApplet
	{
		/// <summary>
		/// Component type names passed to NewComponent; the three short constants below are instead
		/// the ids used with CompList.Add and CompList.GetByID.
		/// </summary>
		protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskEventType";
		protected const string _COMPONENT_RETCOF	= "Welririx.AssetManagement.Risk.Mgmt.RiskEventTypeCoF";
		protected const string _COMPONENT_COFGROUP	= "Welririx.AssetManagement.Risk.Mgmt.CoFGroup";
		protected const string _COMPONENT_POFTYPE = "Welririx.AssetManagement.Risk.Mgmt.PoFType";
		protected const string _COMPONENT_COFTYPE = "Welririx.AssetManagement.Risk.Mgmt.CoFType";
		/// <summary>
		/// CompList id of the risk event type being created or edited; most handlers look it up by
		/// this id.
		/// </summary>
		protected const string _RISKEVENTTYPE		= "RiskEventType";
		protected const string _RETCOF				= "RiskEventTypeCoF";
		protected const string _COFT				= "CoFType";
		protected const string _PAGE_CREATE = "/Configuration/RiskEventType_Create.aspx";
		protected const string _PAGE_CREATE_COF = "/Configuration/RiskEventTypeCoF_Popup.aspx";
		protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";
		private const string _CONTROL_EDITBOX_POFT = "EBPoFType";
		private const string _CONTROL_EDITBOX_FORMULA = "EBPoFFormula";
		private const string _CONTROL_EDITBOX_NA = "EBPoFNA";
		private const string _CONTROL_DROPDOWN_RATING = "ddPoFRating";
		/// <summary>
		/// Session state key removed in CleanUpStateSettings when the page closes.
		/// </summary>
		private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";
		private const string _CONTROL_EDITBOX_COFG = "EBCoFGroup";


		/// <summary>
		/// Runs the base defaults first, then creates and registers the three working components
		/// only when CompList exists. A component that NewComponent fails to create is skipped, so
		/// later GetByID calls can return null.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result	lr = base.SetDefaultValues();
			if (CompList != null)
			{
				IRiskEventType oRiskEventType = (IRiskEventType) NewComponent( _COMPONENT, CurrentUser);    
				if (oRiskEventType != null)
				{
					CompList.Add(oRiskEventType, _RISKEVENTTYPE);
				}
				IRiskEventTypeCoF oRiskEventTypeCoF = (IRiskEventTypeCoF) NewComponent( _COMPONENT_RETCOF);    
				if (oRiskEventTypeCoF != null)
				{
					CompList.Add(oRiskEventTypeCoF, _RETCOF);
				}
				ICoFType oCoFType = (ICoFType) NewComponent( _COMPONENT_COFTYPE);
				if (oCoFType != null)
				{
					CompList.Add(oCoFType, _COFT);
				}
			}
			return lr;
		}

		/// <summary>
		/// On the create page, fills the method dropdown and sets the controls to match its
		/// default. On any other page, fills the rating controls from the shared CoF component.
		/// Exceptions go to an error box, and the result gathered so far is returned.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result lr = Result.Success;
			try
			{
				lr = base.InitialLoad();
				if (Page.ViewPage=="RiskEventType_Create.aspx")
				{
					DropDownBox ddbMethod = this.FindControl("ddbMethod") as DropDownBox;
					if (ddbMethod != null)
					{
						DropDownItem oDropDownItem = new DropDownItem("Formula", "70", "");
						ddbMethod.Items.Add(oDropDownItem);
						oDropDownItem = new DropDownItem("Rating", "76", "");
						ddbMethod.Items.Add(oDropDownItem);
						// Default is the "Rating" entry, so the formula box starts hidden and the
						// default-value box and item grid start usable, matching the attributes
						// set just below.
						ddbMethod.DefaultValue = "76";

						lr += SetControlAttribute("EBFormula","Visible",false);
						lr += SetControlAttribute("EBDefaultValue","Visible",true);
						lr += SetControlAttribute("gRiskEventTypeItem","Enabled",true);
				}
				}
				else
				{
					lr += LoadCoFTRating();
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return lr;
		}

		////////////////////////////////////////
		//		Init Views
		////////////////////////////////////////
		public override Result InitView()
		{
			Result lr = Result.Success;
			//always opens Create form
			IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(oRiskEventType != null)
			{
				string newPageUrl = PagePath + _PAGE_CREATE;
				lr = SetViewPage(newPageUrl);
			}
			return lr;
		}

		/// <summary>
		/// Loads an existing risk event type by key into the shared component, which makes IsLoaded
		/// true and turns a later save into an Update. The page changes only if the load succeeds;
		/// a failed load result is returned and the view stays put.
		/// </summary>
		public Result InitView(int RiskEventTypeKey)
		{
			Result lr = Result.Success;
			//always opens Create form
			IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if(oRiskEventType != null)
			{
				string newPageUrl = PagePath + _PAGE_CREATE;
				oRiskEventType.RiskEventTypeKey = RiskEventTypeKey;
				lr += oRiskEventType.LoadByKey();
				if (lr.IsSuccess)
				{
					lr = SetViewPage(newPageUrl);
				}
			}
			return lr;
		}

		////////////////////////////////////
		////	Button Events
		////////////////////////////////////
		public Result OnSaveRiskEventType()
		{
		
			Result lr = Result.Success;
			string validation = null;
			try
			{
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if(oRiskEventType != null)
				{
					if (validation!=null)
					{
						OpenMessageBox( validation );
						lr = Result.NoDataFound;
						
						return lr;
					}

					if (!oRiskEventType.IsLoaded)
					{
						lr = oRiskEventType.Add();
						if (!lr.IsSuccess)
						{
							return lr;
						}
						string res = "RiskEventTypeSaved";
						lr = lr + OpenMessageBox( LoadLocalString( res, res ));
					}
					else
					{
						lr += oRiskEventType.Update();
						if (!lr.IsSuccess)
						{
							return lr;
						}
					}

					lr += CloseView();
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return lr;
		}

		/// <summary>
		/// Reads the chosen rating from ddbRating into the popup's CoF item and loads it. It then
		/// copies that item into every CoF of the risk event type whose CoF type key matches.
		/// </summary>
		public Result OnSaveRiskEventTypeCoF()
		{
			Result lr = Result.Success;
			try
			{
				IRiskEventTypeCoF oCoF = (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
				if(oCoF != null)
				{
					oCoF.CoFItem.CoFTypeItemKey=Converter.CastToInt(GetControlValue("ddbRating"));
					oCoF.CoFItem.LoadByKey();
				}

				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);		
				//Update existing/dummy CoFs 
				foreach(IRiskEventTypeCoF oExistingCoF in oRiskEventType.CoFs) 
				{
					// Matching is by CoF type key, so if several CoFs share a type they all
					// receive the same rating item.
					if(oExistingCoF.CoFType.CoFTypeKey == oCoF.CoFType.CoFTypeKey) 
					{
						oExistingCoF.CoFItem.CopyFrom(oCoF.CoFItem);
					}					
				}
				ValidateChildApplets();
				// The name passed matches ReloadCoFGroupItems below, which rebuilds the gCoFType
				// grid from the CoFs just updated.
				lr += base.CloseModalView("ReloadCoFGroupItems");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return lr;
		}

		/// <summary>
		/// Loads the clicked CoF item and then its CoF type into the shared popup component. The
		/// rating popup opens only for types whose method is Rating; other methods get a localized
		/// message instead.
		/// </summary>
		public Result OnCoFUpdate( int iItemKey)
		{
			Result lr = Result.Success;
			IRiskEventTypeCoF oCoF = (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
			IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);		
			oCoF.CoFItem.CoFTypeItemKey = iItemKey;
			lr += oCoF.CoFItem.LoadByKey();
			// Compares against Result.Success exactly, so any accumulated warning also counts as
			// failure here.
			if (lr == Result.Success)
			{
				oCoF.CoFType.CoFTypeKey = oCoF.CoFItem.CoFType.CoFTypeKey;
				lr += oCoF.CoFType.LoadByKey();
				if (lr == Result.Success)
				{
					if (oCoF.CoFType.Method == RiskCoFTypeMethod.Rating)
					{
						lr += OpenModalWindow( PagePath + _PAGE_CREATE_COF, 650, 386, "Risk Event Type - Consequence of Failure Type Rating");
					}
					else
					{
						string res = "CanOnlyUpdateRiskEventTypeCoFTypeRating";
						lr = lr + OpenMessageBox(LoadLocalString(res,res));
					}
				}

			}
			else if (iItemKey < 1000)
			{
				string res = "CanOnlyUpdateRiskEventTypeCoFTypeRating";
				lr = lr + OpenMessageBox(LoadLocalString(res,res));
			}

			return lr;
		}

		///////////////////////////////////////////////////////
		//  POPUP CLOSED EVENTS  //
		///////////////////////////////////////////////////////
		public Result CoFGroupPopupClosed(params object[] val)
		{
			Result lr = Result.Success;
			ICoFGroup oCoFGroup = (ICoFGroup) NewComponent( _COMPONENT_COFGROUP);
			if (val.Length>0)
			{
				oCoFGroup.CoFGroupKey = (int) val[0];
			}
			else
			{
				oCoFGroup.CoFGroupKey = 1;
			}
			lr = oCoFGroup.LoadByKey();
			lr += SetControlValue(_CONTROL_EDITBOX_COFG, oCoFGroup.Name);

			return lr;
		}

		//process data and place into controls
		public Result FormulaPopupClosed(params object[] val)
		{
			Result lr = Result.Success;

			try
			{
				if (val.Length==2)
				{
					IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID( _COMPONENT);		
					int iEventTypeKey = (int) val[0];
					string sFormula = (string) val[1];

					lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, sFormula );
				}
			}
			catch (Exception e)
			{
				lr += new Result( 0, ResultSeverity.Error, e.Message, e );
			}

			return lr;
		}

		////////////////////////////////////////////
		//	Close Page
		////////////////////////////////////////////
		public Result OnClosePage()
		{
			Result lr = Result.Success;

			try
			{
				CleanUpStateSettings();
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return lr;
		}

		////////////////////////////////////////////
		//	EDITBOX/DROPDOWN CHANGE
		////////////////////////////////////////////
		public Result OnCoFGroupChange() 
		{
			Result lr = Result.Success;
			string sKey = (string) GetControlValue( _CONTROL_EDITBOX_COFG );
			int iCoFGKey = GetCoFGKeyByName( sKey );

			if (iCoFGKey < 2 && sKey.Trim().Length > 0 )
			{
				lr += SetValidationMessage( _CONTROL_EDITBOX_COFG, Welririx.Core.ServerApplication.Strings.LoadLocalString( "CoFGNameNotFound", this ));
			}

			lr += OnCoFGroupChange(iCoFGKey);
			return lr;
		}

		/// <summary>
		/// Opens the CoF group lookup searched on CoFGroup.Name; OnSelectCoFGroup receives the
		/// selection.
		/// </summary>
		public Result OnCoFGroupPopup()
		{
			Result lr = Result.Success;
			lr += base.SystemPopupSearch( "Welririx.AssetManagement.Risk.Mgmt.CoFGroupLookupApplet", "CoFGroup.Name", new EventDelegate( OnSelectCoFGroup));
			return lr;
		}

		public Result OnFailureDefinitionPopup()
		{
			Result lr = Result.Success;
			lr += base.SystemPopupSearch( "Welririx.AssetManagement.Failure", "Failure.Failure", new EventDelegate(OnSelectFailureDefn));
			return lr;
		}

		public Result OnPoFTypePopup()
		{
			Result lr = Result.Success;
			lr += base.SystemPopupSearch( "Welririx.AssetManagement.Risk.Mgmt.PoFTypeLookupApplet", "PoFType.Name", new EventDelegate( OnSelectPoFType));
			return lr;
		}

		/// <summary>
		/// Resolves the typed PoF type name; an unknown name yields key 0 and a validation message,
		/// but key 0 is still stored and the controls are reset for it. Being void, it discards
		/// every result.
		/// </summary>
		public void OnPoFTypeChange() 
		{
			Result lr = Result.Success;

			IRiskEventType oRiskEventType	= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			string sKey = (string) GetControlValue( _CONTROL_EDITBOX_POFT );
			int iPoFTypeKey = GetPoFTKeyByName( sKey );
			if ( iPoFTypeKey == 0 ) 
			{
				lr += SetValidationMessage( _CONTROL_EDITBOX_POFT, Welririx.Core.ServerApplication.Strings.LoadLocalString( "PoFTNameNotFound", this ));
			}

			oRiskEventType.PoFType.PoFTypeKey = iPoFTypeKey;
			OnPoFTypeChange(iPoFTypeKey);
		}

		/// <summary>
		/// Reads the current value of ddbMethod and applies it through the overload below.
		/// </summary>
		public Result OnMethodChanged()
		{
			Result lr = Result.Success;
			string sMethod = (string) GetControlValue("ddbMethod");
			lr = OnMethodChanged(sMethod);
			return lr;
		}

		/// <summary>
		/// Ignores null, empty and "1" values. Any other value is passed to Enum.Parse, which
		/// accepts an enum name or a numeric string and throws for anything else; nothing here
		/// catches that. Formula shows the formula box and disables the item grid, while every
		/// other method shows the default-value box and enables the grid.
		/// </summary>
		public Result OnMethodChanged(string sMethod)
		{
			Result lr = Result.Success;
			IRiskEventType oRiskEventType		= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);		

			

			if (oRiskEventType != null && sMethod != null && sMethod != "" && sMethod != "1")
			{
				RiskPoFTypeMethod eMethod = (RiskPoFTypeMethod) System.Enum.Parse(typeof(RiskPoFTypeMethod),sMethod);
				switch (eMethod)
				{
					case RiskPoFTypeMethod.Formula:
						lr += SetControlAttribute("EBFormula","Visible",true);
						lr += SetControlAttribute("EBDefaultValue","Visible",false);
						// Formula addresses the grid through GetDecoratedName, while the other
						// branches use GetControlName, which searches posted control keys by
						// suffix.
						lr += SetControlAttribute(GetDecoratedName("gRiskEventTypeItem"),"enabled",false);
						break;
					case RiskPoFTypeMethod.Constant:
						lr += SetControlAttribute("EBFormula","Visible",false);
						lr += SetControlAttribute("EBDefaultValue","Visible",true);
						lr += SetControlAttribute(GetControlName("gRiskEventTypeItem"),"enabled",true);
						break;
					default :
						lr += SetControlAttribute("EBFormula","Visible",false);
						lr += SetControlAttribute("EBDefaultValue","Visible",true);
						lr += SetControlAttribute(GetControlName("gRiskEventTypeItem"),"enabled",true);
						break;
				}
			}

			return lr;
		}
		public Result OnRatingDropDown(object key)
		{
			Result lr = Result.Success;

			return lr;
		}

		public Result OnRatingDropDown(object[] key)
		{
			Result lr = Result.Success;

			return lr;
		}

		/// <summary>
		/// Opens the segment definition lookup as a child applet; OnSelectSegmentDefn receives the
		/// chosen key.
		/// </summary>
		public Result OnSegmentDefinitionPopup()
		{
			Result lr = Result.Success;
			try
			{
				lr += this.CallChildApplet( "Welririx.AssetManagement.AssetSegmentDefinitionLookupApplet", new EventDelegate( OnSelectSegmentDefn ) );
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return lr;
		}

		////////////////////////////////////////////
		//	Events from popup systems or Select buttons
		////////////////////////////////////////////

		public Result OnSelectCoFGroup(params object[] items)
		{
			Result lr = Result.Success;
			int iLength = items.Length;
			if (iLength > 1)
			{
				GridState gsBase = (GridState)(items[0]);
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if (gsBase.SelectedKey != null)
				{
					oRiskEventType.CoFGroup.CoFGroupKey = (int) gsBase.SelectedKey;
					lr += OnCoFGroupChange(oRiskEventType.CoFGroup.CoFGroupKey);
				}
			}
			return lr;
		}

		/// <summary>
		/// Same item layout as OnSelectCoFGroup, but only stores the failure definition key without
		/// loading or refreshing anything.
		/// </summary>
		public Result OnSelectFailureDefn(params object[] items)
		{
			Result lr = Result.Success;
			int iLength = items.Length;
			if (iLength > 1)
			{
				GridState gsBase = (GridState)(items[0]);
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if (gsBase.SelectedKey != null)
				{
					oRiskEventType.FailureDefinition.FailureDefinitionKey = (int) gsBase.SelectedKey;
				}
			}
			return lr;
		}

		/// <summary>
		/// Stores the selected PoF type key and resets the PoF controls for it through the private
		/// OnPoFTypeChange; that helper's results are not added to lr.
		/// </summary>
		public Result OnSelectPoFType(params object[] items)
		{
			Result lr = Result.Success;
			int iLength = items.Length;
			if (iLength > 1)
			{
				GridState gsBase = (GridState)(items[0]);
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if (gsBase.SelectedKey != null)
				{
					oRiskEventType.PoFType.PoFTypeKey = (int) gsBase.SelectedKey;
					OnPoFTypeChange(oRiskEventType.PoFType.PoFTypeKey);
				}
			}
			return lr;
		}

		/// <summary>
		/// Unlike the grid-based handlers, the first item is the segment key itself, and a key of 0
		/// leaves the current segment unchanged.
		/// </summary>
		public Result OnSelectSegmentDefn(params object[] items)
		{
			Result lr = Result.Success;
			int iLength = items.Length;

			if (iLength > 0)
			{
				int iSegmentKey = (int) items[0];
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);

				if (iSegmentKey != 0)
				{
					oRiskEventType.AssetSegmentDefinition.AssetSegmentDefinitionKey = iSegmentKey;
				}
			}
			return lr;
		}

		/// <summary>
		/// Rebuilds the gCoFType grid from the CoFs already on the risk event type without changing
		/// them. The last column shows each CoF item's Value. When the grid has no posted state,
		/// the grid control is filled directly; otherwise its state is cleared and refilled.
		/// </summary>
		public Result ReloadCoFGroupItems()
		{
			Result lr = Result.Success;
			IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			if (oRiskEventType != null && oRiskEventType.CoFGroup != null)
			{	
				GridState gsGrid = (GridState) GetControlValue(GetDecoratedName("gCoFType"));
				DataTable dtCF = new DataTable();
				// Column order must match the value order in Rows.Add below, because rows are
				// added positionally.
				dtCF.Columns.Add("gcCoFTypeKey",typeof(int));
				dtCF.Columns.Add("gcName", typeof(string));
				dtCF.Columns.Add("gcMethod", typeof(string));
				dtCF.Columns.Add("gcFormula", typeof(string));
				dtCF.Columns.Add("gcCoFRatingKey",typeof(int));
				dtCF.Columns.Add("gcCoFRating", typeof(string));
				dtCF.Columns.Add("gcCoFRatingValue", typeof(double));
				foreach(IRiskEventTypeCoF oCoF in oRiskEventType.CoFs)
				{
					dtCF.Rows.Add(
						oCoF.CoFType.CoFTypeKey, 
						oCoF.CoFType.Name, 
						oCoF.CoFType.Method, 
						oCoF.CoFType.Formula.HandlerDisplayName,
						oCoF.CoFItem.CoFTypeItemKey,
						oCoF.CoFItem.Name, 
						oCoF.CoFItem.Value);
				}

				if (gsGrid == null)
				{
					Grid oGrid = (Grid) FindControl("gCoFType");
					if (oGrid != null)
					{
						lr += oGrid.AddData(dtCF, false);
					}
				}
				else if (gsGrid != null) 
				{
					lr += gsGrid.ClearData();
					lr += gsGrid.AddData(dtCF, false);
				}
			}
			return lr;
		}

		/// <summary>
		/// Returns true when no existing mitigation has the key, meaning the key may be added.
		/// Example: existing keys 5 and 9; 9 gives false, 7 gives true.
		/// </summary>
		private bool CheckForDuplicate(int AddingMitigationKey)
		{
			bool bFlag = true;
			IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
			foreach (IRiskEventTypeMitigation mit in oRiskEventType.Mitigations)
			{
				if(mit.Mitigation.MitigationKey == AddingMitigationKey)
				{
					bFlag = false;
					break;
				}
			}
			return bFlag;
		}

		/// <summary>
		/// Adds a new mitigation child for each returned item whose key is not already present. The
		/// key is set only when the item and the child's Mitigation are non-null. The gMitigations
		/// grid is refreshed only if it has posted state. Exceptions are shown as full text in a
		/// message box.
		/// </summary>
		public Result AddMitigations(params object[] items)
		{
			Result lr = Result.Success;
			try
			{
				IRiskEventType oRiskEventType = (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);
				if (oRiskEventType != null)
				{
					int iMitsPre = oRiskEventType.Mitigations.Count;
					foreach(object oItem in items)
					{
						
						if(CheckForDuplicate(Converter.CastToInt(oItem)))
						{
							IRiskEventTypeMitigation oMitigation = (IRiskEventTypeMitigation) oRiskEventType.Mitigations.NewChild();
							if (oItem != null && oMitigation.Mitigation != null) 
							{
								oMitigation.Mitigation.MitigationKey = Converter.CastToInt(oItem);
							}
						}
					}
					//refresh the grid to show the new records
					GridState gsGrid = (GridState) GetControlValue(GetDecoratedName("gMitigations"));
					if (gsGrid != null)
					{
						lr += gsGrid.Refresh(true);
					}
				}
			}
			catch(Exception e)
			{
				lr += OpenMessageBox(e.ToString());
			}

			return lr;
		}

		/// <summary>
		/// Opens the mitigation lookup as a child applet whose returned items go to AddMitigations.
		/// </summary>
		public Result OnMitigationAdd()
		{
			Result lr = Result.Success;
			try
			{
				lr = base.CallChildApplet( "Welririx.AssetManagement.Risk.Mgmt.MitigationLookupApplet", new EventDelegate( AddMitigations ), true, true, "Welririx.AssetManagement.Risk.Mgmt.Mitigation","Mitigation", -1, "Select Mitigation", 0, 0, 0);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return lr;
		}


		////////////////////////////////////////////
		//	Common
		////////////////////////////////////////////
		protected override void CleanUpStateSettings() 
		{
			try
			{
				this.ClearStateValue( _STATE_VARIABLE_SESSION_POPUP );

				base.CleanUpStateSettings();
			}
			catch(Exception e)
			{
				string sMessage = Welririx.Core.ServerApplication.Strings.LoadLocalString( "PageCleanupFail", this );
				base.OpenMessageBox( sMessage + " " + e.ToString() );
			}
		}

		/// <summary>
		/// Queues a page command that empties the PoF rating dropdown on its decorated name.
		/// </summary>
		private Result ClearRatingList() 
		{
			Result lr = Result.Success;
			lr += Page.AddCommand(new CmdClearDropDownBox( base.GetDecoratedName( _CONTROL_DROPDOWN_RATING )));
			return lr;
		}

		/// <summary>
		/// Replaces the CoF group and its CoFs. The group is cleared before the new key is set so
		/// no previous group data remains after the load. Existing CoFs are deleted and the
		/// collection is cleared. One new CoF is then built per CoF type in the group, with the
		/// type's default item. Each is added to the risk event type and to the grid table, whose
		/// last column shows the type's DefaultValue rather than the item's Value.
		/// </summary>
		private Result OnCoFGroupChange( int CoFGroupKey ) 
		{
			Result lr = Result.Success;
			IRiskEventType oRiskEventType	= (IRiskEventType) CompList.GetByID(_RISKEVENTTYPE);

			if (oRiskEventType != null)
			{
				// remove any old CofType information
				oRiskEventType.CoFGroup.Clear();
				oRiskEventType.CoFGroup.CoFGroupKey = CoFGroupKey;

				lr = oRiskEventType.CoFGroup.LoadByKey();

				// RE-Populate CoFTIem list
				foreach ( IRiskEventTypeCoF oRetTypeCof in oRiskEventType.CoFs )
				{
					// remove any old CoFType
					lr += oRiskEventType.CoFs.Delete();
				}

				lr += oRiskEventType.CoFs.Clear();

				GridState gsGrid = (GridState) GetControlValue(GetDecoratedName("gCoFType"));
				DataTable dtCF = new DataTable();
				dtCF.Columns.Add("gcCoFTypeKey",typeof(int));
				dtCF.Columns.Add("gcName", typeof(string));
				dtCF.Columns.Add("gcMethod", typeof(string));
				dtCF.Columns.Add("gcFormula", typeof(string));
				dtCF.Columns.Add("gcCoFRatingKey",typeof(int));
				dtCF.Columns.Add("gcCoFRating", typeof(string));
				dtCF.Columns.Add("gcCoFRatingValue", typeof(double));
				foreach ( ICoFTypeCoFGroup oCoFType in oRiskEventType.CoFGroup.CoFTypes)
				{
					// A fresh CoF type is loaded instead of reusing the group's link object, so
					// the new CoF holds its own fully loaded type.
					ICoFType oNewCoFType = (ICoFType) NewComponent(_COMPONENT_COFTYPE, this.CurrentUser);
					oNewCoFType.CoFTypeKey = oCoFType.CoFType.CoFTypeKey;
					lr += oNewCoFType.LoadByKey();
					
					IRiskEventTypeCoF oNewCoF = (IRiskEventTypeCoF)this.NewComponent(_COMPONENT_RETCOF, this.CurrentUser);
					oNewCoF.CoFType = oNewCoFType;
					oNewCoF.CoFItem.CoFTypeItemKey = oNewCoFType.GetDefaultItemKey();
					lr += oNewCoF.CoFItem.LoadByKey();

					lr += oRiskEventType.CoFs.Add(oNewCoF);

					dtCF.Rows.Add(
						oNewCoF.CoFType.CoFTypeKey, 
						oNewCoF.CoFType.Name, 
						oNewCoF.CoFType.Method, 
						oNewCoF.CoFType.Formula.HandlerDisplayName,
						oNewCoF.CoFItem.CoFTypeItemKey,
						oNewCoF.CoFItem.Name, 
						oNewCoF.CoFType.DefaultValue);
				}

				// Same grid fill as ReloadCoFGroupItems: direct control fill without posted state,
				// otherwise clear and refill the state.
				if (gsGrid == null)
				{
					Grid oGrid = (Grid) FindControl("gCoFType");
					if (oGrid != null)
					{
						lr += oGrid.AddData(dtCF, false);
					}
				}
				else if (gsGrid != null) 
				{
					lr += gsGrid.ClearData();
					lr += gsGrid.AddData(dtCF, false);
				}
			}

			return lr;
		}

		/// <summary>
		/// Queues a clear of the rating dropdown, then one add per PoF rating item, using the item
		/// name as text and its key as the value.
		/// </summary>
		private Result FillRatingList( IPoFType oPoFType ) 
		{
			Result lr = Result.Success;

			// Remove existing rating items from list
			lr += Page.AddCommand(new CmdClearDropDownBox( base.GetDecoratedName( _CONTROL_DROPDOWN_RATING )));

			// So, add all the items into the control
			foreach (IPoFRatingItem oPoFRatingItem in oPoFType.PoFRatingItems)
			{
				lr += Page.AddCommand(new CmdAddDropDownSelection( base.GetDecoratedName( _CONTROL_DROPDOWN_RATING ), oPoFRatingItem.Name, oPoFRatingItem.PoFRatingItemKey.ToString() ));		
			}

			return lr;
		}

		/// <summary>
		/// Looks the group up by name through LoadByID and returns its key, or 0 when the lookup
		/// fails.
		/// </summary>
		private int GetCoFGKeyByName( string sCoFGName )
		{
			Result lr = Result.Success;
			
			ICoFGroup oCoFGroup = (ICoFGroup) NewComponent(_COMPONENT_COFGROUP);
			oCoFGroup.Name = sCoFGName;

			lr = oCoFGroup.LoadByID();

			if (lr.IsSuccess)
			{
				return oCoFGroup.CoFGroupKey;
			}
			else 
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the first posted control key ending with the given name, or "" when none
		/// matches; with several matches, the winner depends on enumeration order.
		/// </summary>
		private string GetControlName(string sName)
		{
			string sReturn="";
			IDictionaryEnumerator _enumerator = VContext.ControlValues.GetEnumerator();
			if (_enumerator != null)
			{
				while(_enumerator.MoveNext())
				{
					if (_enumerator.Key.ToString().EndsWith(sName))
					{
						sReturn = _enumerator.Key.ToString();
						break;
					}
				}
			}
			return sReturn;
		}

		/// <summary>
		/// Loads an event handler by key and returns its display name, or "" if the load fails.
		/// </summary>
		private string GetEventHandlerNameByKey( int EventKey ) 
		{
			Result lr = Result.Success;

			IEventHandler ev = (IEventHandler)NewComponent( "Welririx.Core.EventHandler" );
			ev.PrimaryKey = EventKey;

			lr = ev.LoadByKey();

			if (lr.IsSuccess)
			{
				return ev.HandlerDisplayName;
			}

			return "";
		}

		/// <summary>
		/// Same lookup pattern as GetCoFGKeyByName, for PoF types by name; 0 means not found.
		/// </summary>
		private int GetPoFTKeyByName(string EventName)
		{
			Result lr = Result.Success;
			
			IPoFType pof = (IPoFType) NewComponent(_COMPONENT_POFTYPE);
			pof.Name = EventName;

			lr = pof.LoadByID();

			if (lr.IsSuccess)
			{
				return pof.PoFTypeKey;
			}
			else 
			{
				return 0;
			}
		}

		/// <summary>
		/// Fills the popup controls from the CoF type of the shared CoF: name, description, default
		/// value and one ddbRating entry per CoF type item. The dropdown's default is the CoF's
		/// current item key, so it opens on the present rating.
		/// </summary>
		private Result LoadCoFTRating()
		{
			Result lr = Result.Success;
			IRiskEventTypeCoF oCoF = (IRiskEventTypeCoF) CompList.GetByID(_RETCOF);
			if (oCoF != null)
			{
				ICoFType oCoFType = (ICoFType) CompList.GetByID(_COFT);
				oCoFType = oCoF.CoFType;
				if (oCoFType != null)
				{
					lr = SetControlValue("EBCoFType", oCoFType.Name);
					lr += SetControlValue("EBDescription", oCoFType.Description);
					lr += SetControlValue("EBDefaultValue", oCoFType.DefaultValue);
					DropDownBox ddbRating = this.FindControl("ddbRating") as DropDownBox;
					if (ddbRating != null)
					{
						foreach (ICoFTypeItem oCoFTypeItem in oCoFType.CoFTypeItems)
						{
							DropDownItem oDropDownItem = new DropDownItem(oCoFTypeItem.Name, oCoFTypeItem.CoFTypeItemKey.ToString(), "");
							ddbRating.Items.Add(oDropDownItem);
						}
						ddbRating.DefaultValue = oCoF.CoFItem.CoFTypeItemKey.ToString();
					}			
				}
			}
			return lr;
		}

		/// <summary>
		/// Loads the PoF type and first disables the formula, NA and rating controls, so only the
		/// Constant branch re-enables anything, namely the rating list. Formula shows the formula
		/// name. Constant fills the rating list. Lookup, any other method and a failed load all
		/// show "NA" and empty the list.
		/// </summary>
		private void OnPoFTypeChange(int iPoFTypeKey) 
		{
			Result lr = Result.Success;

			IPoFType pof = (IPoFType) NewComponent(_COMPONENT_POFTYPE);
			pof.PoFTypeKey = iPoFTypeKey;

			lr = pof.LoadByKey();

			// Disable all selectable controls
			lr += EnableControl( _CONTROL_EDITBOX_FORMULA, false );
			lr += EnableControl( _CONTROL_EDITBOX_NA, false );
			lr += EnableControl( _CONTROL_DROPDOWN_RATING, false );

			// The check also covers the three EnableControl results, so a failure to disable a
			// control takes the error path even when the load succeeded.
			if (lr.IsSuccess)
			{

				switch (pof.Method)
				{
					case RiskPoFTypeMethod.Formula:

						// Clear NA value
						lr += SetControlValue( _CONTROL_EDITBOX_NA, "" );

						// Fill in the formula
						lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, pof.Formula.HandlerDisplayName );

						lr += ClearRatingList();

						break;

					case RiskPoFTypeMethod.Constant:

						// Fill the list with possible Rating values
						lr += EnableControl( _CONTROL_DROPDOWN_RATING, true );
						lr += SetControlValue( _CONTROL_EDITBOX_NA, "" );
						lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, "" );
						lr += FillRatingList( pof );

						break;
					case RiskPoFTypeMethod.Lookup:
						lr += SetControlValue( _CONTROL_EDITBOX_NA, "NA" );
						lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, "" );
						lr += ClearRatingList();
						break;

					default:
						lr += SetControlValue( _CONTROL_EDITBOX_NA, "NA" );
						lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, "" );
						lr += ClearRatingList();
						break;
				}
			}
			else 
			{
				// error

				lr += SetControlValue( _CONTROL_EDITBOX_NA, "NA" );
				lr += SetControlValue( _CONTROL_EDITBOX_FORMULA, "" );
				lr += ClearRatingList();

			}
		}
	}
}
