/*
 * Drives the mitigation viewer window. InitView loads a mitigation by key and opens the viewer
 * page. SetDefaultValues and InitialLoad then register components in CompList and set up the
 * controls. Every handler reads the same mitigation component, stored under the _MITIGATION key;
 * these handlers cover saving, adding asset groups, looking up formulas and switching the method.
 * Initial load, next/previous navigation and drop-down changes all go through
 * OnMethodChanged(string), which shows or hides the formula and default-value boxes. The child
 * applets (asset group lookup, formula popup) hand their selections back through callback
 * delegates, which update the mitigation and refresh the controls.
 */
using System;

using Welririx.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Risk.Mgmt {

	/// <summary>
	/// Summary description for MitigationViewerApplet.
	/// </summary>
	public class MitigationViewerApplet : InfoViewerApplet {
		/// <summary>
		/// Keys used for CompList entries and applet state; the mitigation key is also passed to
		/// InitInfoViewer and used as the business object name in the formula event lookup.
		/// </summary>
		private const String _MITIGATION			= "Mitigation";
		private const String _ASSSETTYPEMITIGATION	= "AssetTypeMitigation";
		private const String _ASSETTYPE				= "AssetTypeCollection";
		private const String _ISASSETADD			= "IsAssetAdd";
		
		/// <summary>
		/// Appended to PagePath when InitView opens the viewer window.
		/// </summary>
		protected const String _PAGE_VIEWER						= @"/Configuration/Mitigation_Viewer.aspx";

		protected const String  _COMPONENT_MITIGATION			= "Welririx.AssetManagement.Risk.Mgmt.Mitigation";
		protected const String  _COMPONENT_ASSETMITIGATION		= "Welririx.AssetManagement.Risk.Mgmt.AssetTypeMitigation";
		protected const String _APPLET_FORMULA_POPUP			= "Welririx.EventMaintenance.FormulaPopupApplet";

		/// <summary>
		/// ID of the formula edit box: OnMethodChanged makes it visible and required or hides it,
		/// and the formula popup callback writes the chosen name into it.
		/// </summary>
		private const String _CONTROL_EDITBOX_FORMULA			= "EBFormula";

		/// <summary>
		/// Holds VContext.SourceID; it is saved on viewer initial load and before the formula popup
		/// opens, and cleared in CleanUpStateSettings.
		/// </summary>
		private const String _STATE_VARIABLE_SESSION_POPUP		= "PopupSession";

		/// <summary>
		/// Opens the 700 by 536 viewer window only when a mitigation component is registered and
		/// its load by this key succeeds and finds a row. Otherwise no window opens and the load
		/// result, or Success when no component is registered, is returned.
		/// </summary>
		public Result InitView( int MitKey )
		{
			Result oResult = Result.Success;
		
			InitInfoViewer( MitKey, _MITIGATION );

			IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
			if ( oMit != null )
			{
				oMit.MitigationKey = MitKey;
		
				oResult = oMit.LoadByKey();
				if ( oResult.IsSuccess && !oResult.IsNoDataFound )
				{
					oResult = OpenWindow( PagePath + _PAGE_VIEWER, 700, 536 );
				}
			}
			
			return oResult;
		}

		/// <summary>
		/// Only the viewer page does work here: it applies the current method's control visibility,
		/// saves the source ID for the formula popup and runs the base load. The definition page
		/// returns Success without calling the base load.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;

			if ( Page.ViewPage == "AssetTypeMitigation_Definition.aspx" )
			{
			}
			else if ( Page.ViewPage == "Mitigation_Viewer.aspx" )
			{
				IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
				if ( oMit != null )
				{
					oResult = oResult + OnMethodChanged( oMit.Method.ToString() );
				}
				this.SaveStateValue(
						_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID );

				oResult = oResult + base.InitialLoad();
			}

			return oResult;
		}

		/// <summary>
		/// Registers components only if the base defaults succeed: a new mitigation with recursive
		/// collection processing, and an asset type collection loaded immediately. When that
		/// collection exists, its load result replaces the base result as the return value.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result oResult = Result.Success;

			oResult = base.SetDefaultValues();

			if ( oResult.IsSuccess )
			{
				IMitigation oMit = (IMitigation) NewComponent( _COMPONENT_MITIGATION );
				if ( oMit != null )
				{
					oMit.ProcessCollectionsRecursively = true;
					CompList.Add( oMit, _MITIGATION );
				}

				IAssetTypeCollection oAssetTypeCol = (IAssetTypeCollection) NewComponent( "Welririx.AssetManagement.AssetTypeCollection" );
				if ( oAssetTypeCol != null )
				{
					oResult = oAssetTypeCol.Load();
			
					CompList.Add( oAssetTypeCol, _ASSETTYPE );
				}
			}

			return oResult;
		}
		 
		/// <summary>
		/// Clears both state values this applet sets, then runs the base cleanup.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			this.ClearStateValue( _ISASSETADD );
			this.ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
			 
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// The base step changes the current record, so the formula/default-value visibility is
		/// then reapplied for that record's method and its result is added to the base result.
		/// </summary>
		public override Result InfoNextButtonClicked(
			object			val,
			bool			windowClosed ) {
			Result oResult = Result.Success;

			oResult = base.InfoNextButtonClicked( val, windowClosed );

			IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
			if ( oMit != null )
			{
				oResult = oResult + OnMethodChanged( oMit.Method.ToString() );
			}

			return oResult;
		}

		/// <summary>
		/// Mirrors InfoNextButtonClicked for the previous record.
		/// </summary>
		public override Result InfoPreviousButtonClicked(
			object			val,
			bool			windowClosed ) {
			Result oResult = Result.Success;

			oResult = base.InfoPreviousButtonClicked( val, windowClosed );

			IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
			if ( oMit != null )
			{
				oResult = oResult + OnMethodChanged( oMit.Method.ToString() );
			}

			return oResult;
		}

		/// <summary>
		/// Any load outcome other than no-data-found counts as existing, including a failed load.
		/// </summary>
		protected bool DoesMitNameExist( String Name )
		{
			Result oResult = Result.Success;

			IMitigation oMit = (IMitigation) NewComponent( _COMPONENT_MITIGATION );
			oMit.Name = Name;

			oResult = oMit.LoadByID();

			return !oResult.IsNoDataFound;
		}

		/// <summary>
		/// Returns true only when a successful load finds this name under a different key. For
		/// example, saving key 5 named "X" finds key 5 and returns false, while another record with
		/// key 7 named "X" returns true. A failed load returns false.
		/// </summary>
		protected bool DoesMitNameExist( String Name, int key )
		{
			Result oResult = Result.Success;
			bool exists = false;

			IMitigation oMit = (IMitigation) NewComponent( _COMPONENT_MITIGATION );
			oMit.Name = Name;

			oResult = oMit.LoadByID();
			if ( oResult.IsSuccess && !oResult.IsNoDataFound )
			{
				if ( oMit.MitigationKey != key )
				{
					exists = true;
				}
			}

			return exists;
		}

		/// <summary>
		/// Saves the current mitigation only after validation. If another mitigation holds the same
		/// name, a message is set on EBMitigation. If the asset group list is empty, a message is
		/// set on gAssetGroups and the method returns before the save.
		/// </summary>
		public Result OnSaveMitigation( )
		{
			Result oResult = Result.Success;

			IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
			if ( oMit != null )
			{
				if ( !DoesMitNameExist( oMit.Name, oMit.MitigationKey ) )
				{
					//DF:274256 - Require that at least one Asset Group be defined.
					if ( oMit.AssetGroups.Count == 0 )
					{
						String sMsg = "MitigationAssetGroupsRequired";
						oResult = oResult + SetValidationMessage( "gAssetGroups", 
	                        LoadLocalString( sMsg, sMsg ) );
						return oResult;
					}

					// The warning needs both pending changes and an expire date other than the
					// default; it is informational and the save still proceeds.
					if ( ( oMit.IsDirty() ) && oMit.ExpireDate != NullDefault.DateTimeDefault) 
					{
						DisplayWarning( oMit );
					}

					// The update result replaces, rather than adds to, the result accumulated so
					// far.
					oResult = DefaultUpdateRule( );

				}
				else
				{
					String sMsg = "MitigationNameExists";
					oResult = oResult + SetValidationMessage( "EBMitigation",
						LoadLocalString( sMsg, sMsg ) );
				}
			}

			return ( oResult );
		}

		/// <summary>
		/// Callback from the asset group lookup; each item is treated as a group key. Keys already
		/// on the mitigation are skipped and the rest are added one record at a time. Asset groups
		/// are reloaded and the grid refreshed only if at least one add went through. Any exception
		/// is shown in a message box.
		/// </summary>
		public Result AddMitigationAssetGroups( params object[] items )
		{
			Result oResult = Result.Success;
			try
			{

				IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
				if ( oMit != null )
				{
					bool added = false;

					int iCount = oMit.AssetGroups.Count;

					foreach ( object item in items )
					{
						// check if dupe
						bool isValid = CheckForDuplicate ( oMit, Converter.CastToInt ( item ) );

						if ( isValid )
						{
							IMitigationAssetGroup oMAG = NewComponent<IMitigationAssetGroup>();

							// Null items, and records whose AssetGroup reference was not created,
							// are skipped without a message.
							if ( ( item != null ) && ( oMAG.AssetGroup != null ) )
							{
							
								oMAG.Mitigation.MitigationKey = oMit.MitigationKey;
								oMAG.AssetGroup.GroupKey = Converter.CastToInt( item );

								oResult = oResult + oMAG.Add();
								// Results accumulate, so the first failed add stops the loop and
								// fails the call; groups added before it stay added.
								if ( !oResult.IsSuccess )
								{
									break;
								}

								added = true;
							}
						}
					}

					if ( added )
					{
						// The reload makes the new records visible to the grid refresh that
						// follows.
						oResult = oResult + oMit.AssetGroups.Load();

						if ( oResult.IsSuccess )
						{
							GridState oGridState = (GridState) GetControlValue( "gAssetGroups" );
							if ( oGridState != null )
							{
								oResult = oResult + oGridState.Refresh( true );
							}
						}
					}
				}
			}
			catch( Exception Ex )
			{
				oResult = oResult + OpenMessageBox( Ex.ToString() );
			}

			return oResult;
		}

		/// <summary>
		/// The lookup's selections come back through AddMitigationAssetGroups; an exception opens
		/// an error box and Success is still returned.
		/// </summary>
		public virtual Result OnAddAssetGroup()
		{
			Result oResult = Result.Success;

			try
			{
				oResult = oResult + CallChildApplet(
														"Welririx.AssetManagement.AssetGroupLookupApplet", 
														new EventDelegate( AddMitigationAssetGroups ), 
														new Object[] { true, true }
													);
			}
			catch( Exception Ex )
			{
				OpenErrorBox( Ex );
			}

			return oResult;
		}

		/// <summary>
		/// Callback from the formula popup; it acts only when exactly two values arrive: a handler
		/// key and a display name. A nonzero key replaces the formula handler key, while zero
		/// leaves it unchanged, and the name is written to the formula box either way. A cast
		/// failure becomes an error result.
		/// </summary>
		public Result FormulaPopupClosed(
			params object [] val)
		{
			Result oResult = Result.Success;
			try
			{
				if(val.Length == 2)
				{
					IMitigation oMit = (IMitigation)CompList.GetByID(_MITIGATION);
				
					int iEvtHandlerKey = (int)val[0];
					if(iEvtHandlerKey != 0)
					{
						oMit.Formula.HandlerKey = iEvtHandlerKey;
					}
					String sName = (String)val[1];
					oResult = oResult + SetControlValue(_CONTROL_EDITBOX_FORMULA, sName);
				}

			}
			catch (Exception Ex)
			{
				oResult = oResult + new Result(0L, ResultSeverity.Error, Ex.Message, Ex);
			}

			return oResult;
		}

		/// <summary>
		/// Resolves the typed name to a handler key. An unknown name gives 0, which sets a
		/// validation message on the formula box and is still stored as the handler key.
		/// </summary>
		public void OnFormulaChanged()
		{
			Result oResult = Result.Success;
			IMitigation oMit = (IMitigation) CompList.GetByID(_MITIGATION);

			String sFormulaName = (String)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
			//The value in the code ID box needs to be set to the proper value.
			int iEvtHandlerKey = GetEventHandlerKeyByName(sFormulaName);
			if(iEvtHandlerKey == 0)
			{
				oResult = oResult + SetValidationMessage(_CONTROL_EDITBOX_FORMULA, ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
			}
			oMit.Formula.HandlerKey = iEvtHandlerKey;
		}
		
		/// <summary>
		/// The MitigationFormula event of the mitigation component is offered in the popup, and
		/// FormulaPopupClosed receives the selection; an exception returns an error result at once.
		/// </summary>
		public Result OnFormulaSelect()
		{
			Result oResult = Result.Success;

			try
			{
				oResult = oResult + SelectEventKey(_COMPONENT_MITIGATION,
					"MitigationFormula",
					"Set Mitigation Formula",
					new EventDelegate(FormulaPopupClosed));
			}
			catch (Exception Ex)
			{
				return new Result(0L, ResultSeverity.Error, Ex.Message, Ex);
			}

			return oResult;
		}

		/// <summary>
		/// Reads the current drop-down value and applies it through the string overload.
		/// </summary>
		public Result OnMethodChanged()
		{
			Result oResult = Result.Success;

			String sMethod = (String) GetControlValue( "ddbMethod" );
			
			oResult = OnMethodChanged( sMethod );

			return oResult;
		}
		
		// DF130730 - Enable/Disable Default Value/Formula edit boxes based on selected method
		public Result OnMethodChanged( String sMethod )
		{
			Result oResult = Result.Success;

			IMitigation oMit = (IMitigation) CompList.GetByID( _MITIGATION );
			// A missing mitigation, or a null, empty or "1" method, leaves the controls untouched
			// and returns Success.
			if (	( oMit != null ) &&
				( sMethod != null ) &&
				( sMethod != "" ) &&
				( sMethod != "1" ) )
			{	// 1 == not selected
				
				// Enum.Parse accepts an enum name or numeric string; anything else throws, and
				// nothing here catches it.
				RiskMitigationMethod method = (RiskMitigationMethod)
							Enum.Parse( typeof( RiskMitigationMethod ), sMethod );

				switch ( method )
				{
					case RiskMitigationMethod.FORMULA :
					{
						// Show formula belt box, allow user to enter formula name
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Visible", true );
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Required", true );

						// Hide Default Value belt box
						oResult = oResult +
						SetControlAttribute( "EBDefaultValue", "Visible", false );

						break;
					}
					case RiskMitigationMethod.STATIC :
					{
						// Hide formula belt box
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Visible", false );
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Required", false );

						// Show Default Value belt box
						oResult = oResult +
						SetControlAttribute( "EBDefaultValue", "Visible", true );

						break;
					}
					// Any method other than FORMULA or STATIC hides both boxes and clears the
					// formula requirement.
					default :
					{
						// Hide formula belt box
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Visible", false );
						oResult = oResult +
						SetControlAttribute( _CONTROL_EDITBOX_FORMULA, "Required", false );

						// Hide Default Value belt box
						oResult = oResult +
						SetControlAttribute( "EBDefaultValue", "Visible", false );

						break;
					}
				} // eo switch
			} // eo if

			return oResult;

		} // eo OnMethodChanged()

		/// <summary>
		/// Returns false at the first loaded asset group with the given key; returns true when none
		/// matches, including an empty list.
		/// </summary>
		private bool CheckForDuplicate(IMitigation oMit, int AddingAssetGroupKey)
		{
			bool isOk = true;
			int iGroupKey = 0;
			foreach(IMitigationAssetGroup Mag in oMit.AssetGroups)
			{
				iGroupKey = Mag.AssetGroup.GroupKey;
				if(iGroupKey == AddingAssetGroupKey)
				{
					isOk = false;
					break;
				}
			}
			return isOk;
		}

		/// <summary>
		/// A null or empty collection of associated risk event types shows nothing.
		/// </summary>
		private void DisplayWarning( IMitigation oMit )
		{
			IRiskEventTypeCollection reCol = oMit.GetAssociatedRiskEventTypes();
			if ( (reCol != null) && (reCol.Count > 0) )
			{
				String sMsg = "RETypesStillUsingObject";
				OpenMessageBox(
						LoadLocalString(sMsg, sMsg) );
			}
		}

		/// <summary>
		/// This method asssumes that there is only one AssetGrid.
		/// </summary>
		/// <param name="sName"></param>
		private String GetControlName( String sName )
		{
			// Returns the first control-value key ending with sName in enumeration order, or an
			// empty string when none matches.
			String returnVal = "";

			System.Collections.IDictionaryEnumerator myEnumerator = VContext.ControlValues.GetEnumerator();
			if ( myEnumerator != null )
			{
				while ( myEnumerator.MoveNext() )
				{
					if ( myEnumerator.Key.ToString().EndsWith( sName ) )
					{
						returnVal = myEnumerator.Key.ToString();
						break;
					}
				}
			}

			return returnVal;
		}

		/// <summary>
		/// Returns an empty string only on a failed load; a no-data-found result is not checked
		/// separately.
		/// </summary>
		private String GetEventHandlerNameByKey(int EventKey)
		{
			Result oResult = Result.Success;
			IEventHandler evt   = (IEventHandler) NewComponent( "Welririx.Core.EventHandler" );
			evt.PrimaryKey = EventKey;
			oResult = evt.LoadByKey();
			if(oResult.IsSuccess)
			{
				return evt.HandlerDisplayName;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Loads the MitigationFormula event of the Mitigation business object first, then the
		/// handler with this display name under it. Returns 0 on a failed load. If the event is not
		/// found, the handler load is skipped and the unloaded component's key is returned.
		/// </summary>
		private int GetEventHandlerKeyByName(String EventName)
		{
			Result oResult = Result.Success;
			IEventHandler evtHndl = (IEventHandler) NewComponent( "Welririx.Core.EventHandler" );
			evtHndl.HandlerDisplayName = EventName;
			evtHndl.Event.ProductFamilyName = "AssetManagement.Risk.Mgmt";
			evtHndl.Event.BusinessObjectName = _MITIGATION;
			evtHndl.Event.Name = "MitigationFormula";

			oResult = evtHndl.Event.LoadByID();
			if (oResult.IsSuccess && !oResult.IsNoDataFound)
			{
				oResult = evtHndl.LoadByID();
			}
			if(oResult.IsSuccess)
			{
				return evtHndl.HandlerKey;
			}
			else
			{
				return 0;
			}		
		}

		/// <summary>
		/// Saves the current source ID to state before opening the formula popup; the chosen
		/// handler comes back through oDelegate.
		/// </summary>
		private Result SelectEventKey(String BusinessObjectMoniker,
			String MethodSignature,
			String ScreenTitle,
			EventDelegate  oDelegate )
		{
			Result oResult = Result.Success;

			this.SaveStateValue(
				_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID );

			oResult = oResult + CallChildApplet(
				_APPLET_FORMULA_POPUP,
				oDelegate,
				true,					//Show cancel button
				BusinessObjectMoniker, //BO Name
				MethodSignature,      //Method Signature
				-1,		//BO Key Value
				ScreenTitle,           //Window Title String
				0,							//Optional Creation Rule FLSC Key Value   (so we won't use parameter substitution)
				0,                          //Optional Evnt Message CodeID FLSC key value (so we won't use parameter substitution)
				0							//Optional Remark Definition Code FLSC key value (so we won't use parameter substitution)
				);

			return oResult;
		}

		private void SavePopupSelectionToState( GridState oGridState )
		{
			string confTempKey = "";

			if ( ( oGridState != null ) &&
				( oGridState.SelectedKey != null ) &&
				( confTempKey != null ) )
			{
				int SelectedKey = int.Parse( oGridState.SelectedKey.ToString() );
				string TempDescription = oGridState.SelectedRows[ 0 ].Cells[ "dispName" ].Value.ToString();
			}
		}

	} // eoc

} // eon
