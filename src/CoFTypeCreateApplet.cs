/*
 * Drives the page that creates or edits one consequence-of-failure type and its list of name/value
 * items. SetDefaultValues puts a new blank component into CompList under the "CoFType" ID, and
 * every handler works on that same instance by looking it up there. InitView shows the page for a
 * new record, and InitView(int) first loads an existing one into that instance. Grid handlers add
 * or change items in the component's item collection after a duplicate check, and the method
 * dropdown switches which inputs are shown. The formula popup opens through SelectEventKey and
 * reports back through FormulaPopupClosed. OnSaveCoFType validates, then adds or updates, then
 * closes the view.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	#region References..

	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	#endregion

	public class CoFTypeCreateApplet : VisualApplet
	{

		#region Data_Members...

		/// <summary>
		/// Component monikers passed to NewComponent; the type moniker is also handed to the
		/// formula popup as the business object in OnFormulaSelect.
		/// </summary>
		protected const string _COMPONENT		= "Welririx.AssetManagement.Risk.Mgmt.CoFType";
		protected const string _COMPONENT_ITEM	= "Welririx.AssetManagement.Risk.Mgmt.CoFTypeItem";
		/// <summary>
		/// CompList ID of the single type component; handlers that find nothing under it do
		/// nothing, so SetDefaultValues must have added it.
		/// </summary>
		protected const string _COFTYPE			= "CoFType";
		/// <summary>
		/// Page path relative to PagePath, shared by both InitView overloads.
		/// </summary>
		protected const string _PAGE_CREATE		= "/Configuration/CoFType_Create.aspx";

        protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";
        private const string _CONTROL_EDITBOX_FORMULA = "EBFormula";
        /// <summary>
        /// State key for the source ID saved when the formula popup opens; CleanUpStateSettings
        /// clears it.
        /// </summary>
        private const string _STATE_VARIABLE_SESSION_POPUP = "PopupSession";

        #endregion

        #region Required_Overrides...

		/// <summary>
		/// Creates a blank component for the current user and registers it; if CompList or the new
		/// component is null, nothing is added and the base result is returned as is.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result lcRes = base.SetDefaultValues();
			if(CompList != null)
			{
				ICoFType lcCoFType = (ICoFType)base.NewComponent(_COMPONENT,CurrentUser);

				if(lcCoFType != null)
					CompList.Add(lcCoFType,_COFTYPE);
			}

			return lcRes;
		}

		/// <summary>
		/// Create mode: shows the page over the blank component added by SetDefaultValues.
		/// </summary>
		public override Result InitView()
		{
			Result lcRes = Result.Success;
			
			string lsPage = PagePath + _PAGE_CREATE;

			lcRes = SetViewPage(lsPage);
			return lcRes;
		}

		#endregion

		#region Overrides...

		/// <summary>
		/// Popup state is cleared before the base cleanup; any exception is shown as the localized
		/// failure text plus the exception text instead of being rethrown.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			try
			{
                ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);

                base.CleanUpStateSettings();
			}
			catch(Exception earg)
			{
				string lsMsg = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
			
				this.OpenMessageBox(lsMsg + " " + earg.ToString());
			}
		}

		#endregion

		/// <summary>
		///	Initializes view for edit mode.
		/// </summary>
		/// <param name="CoFTypeKey">Key of existing cof type to edit.</param>
		/// <returns>Success or Failure.</returns>
		public Result InitView(int CoFTypeKey)
		{
			Result lcRes = Result.Success;

			// Reuses the instance from SetDefaultValues; setting its key and calling LoadByKey
			// fills it, and the page is set only when the load succeeds, so a failed load returns
			// its error without showing the page. If the component is missing, Success is returned
			// and no page is set.
			ICoFType lcCoFType = (ICoFType) CompList.GetByID(_COFTYPE);
			if(lcCoFType != null)
			{
				lcCoFType.CoFTypeKey = CoFTypeKey;
				lcRes += lcCoFType.LoadByKey();

				if (lcRes.IsSuccess)
				{
					ICoFTypeItemCollection lcItems = lcCoFType.CoFTypeItems;
					if (lcItems != null)
					{
						foreach (ICoFTypeItem lcItem in lcItems)
						{
							int iSortNo = lcItem.CoFTypeItemKey;
						}
					}

					string lcStartPage = this.PagePath + _PAGE_CREATE;
					
					lcRes = this.SetViewPage(lcStartPage);
				}
			}
			return lcRes;
		}

		public Result OnSaveCoFType()
		{
			Result lcRes = Result.Success;

			try
			{
				ICoFType lcCoFType = (ICoFType) CompList.GetByID(_COFTYPE);
				if(lcCoFType != null)
				{
					// Enum.Parse accepts a member name or a numeric string; an unknown value
					// throws into the catch, which opens an error box and returns the result
					// gathered so far.
					string sMethod = GetControlValue(GetControlName("ddbMethod")) as string;
					if(!string.IsNullOrEmpty(sMethod))
						lcCoFType.Method = (RiskCoFTypeMethod) Enum.Parse( typeof(RiskCoFTypeMethod), sMethod );

					// Validation runs before any write; on failure the method returns at once and
					// the view stays open.
					lcRes = lcCoFType.ValidateData();
					if(!lcRes.IsSuccess)
						return lcRes;

					// IsLoaded tells edit mode (loaded by InitView(int)) from create mode: new
					// records are added and a saved message is shown, loaded ones are updated
					// without a message.
					if(!lcCoFType.IsLoaded)
					{
						lcRes = lcCoFType.Add();
						if(!lcRes.IsSuccess)
							return lcRes;
						
						string sMsg = LoadLocalString("CoFTypeSaved","CoFTypeSaved");
						lcRes += OpenMessageBox(sMsg);

					}
					else
					{
						lcRes += lcCoFType.Update();
						if(!lcRes.IsSuccess)
							return lcRes;
					}
	
					// The view closes only after the add or update has succeeded.
					lcRes += CloseView();
				}
			}
			catch(Exception earg)
			{
				this.OpenErrorBox(earg);
			}

			return lcRes;
		}

        /// <summary>
        /// Callback from the formula popup, expecting exactly two values: the chosen handler key as
        /// an int and its display name as a string; any other count is ignored. A key of 0 leaves
        /// the formula's handler key unchanged, but the name is still written to the formula box.
        /// Cast failures become an error Result, not an error box.
        /// </summary>
        public Result FormulaPopupClosed(params object[] val)
        {
            Result lcRes = Result.Success;
            try
            {
                if (val.Length == 2)
                {
                    ICoFType lcCoFType = (ICoFType)CompList.GetByID(_COFTYPE);

                    int iControlEventKey = (int)val[0];
                    if (lcCoFType != null)
                    {
                        if (iControlEventKey != 0)
                            lcCoFType.Formula.HandlerKey = iControlEventKey;
                    }
                    string sControlDisplayName = (string)val[1];

                    lcRes += SetControlValue(GetDecoratedName(_CONTROL_EDITBOX_FORMULA), sControlDisplayName);
                }
            }
            catch (Exception earg)
            {
                lcRes += new Result(0L, ResultSeverity.Error, earg.Message, earg);
            }
            return lcRes;
        }

        public Result OnAddCoFItem()
        {
            Result lcRes = Result.Success;

            try
            {
                // Despite its name, bFound stays true only while no duplicate has been seen, and
                // it decides whether the item is added.
                bool bFound = true;
                // Tracks the highest existing item key so the new item can get the next one.
                int iKey = 0;

                ICoFType lcCoFType = (ICoFType)CompList.GetByID(_COFTYPE);
                if(lcCoFType != null)
                {
                    GridState gsResults = GetControlValue("gCoFTypeItem") as GridState;
                    if(gsResults != null)
                    {
                        ICoFTypeItem lcItem = (ICoFTypeItem)base.NewComponent(_COMPONENT_ITEM);
                        if(lcItem != null)
                        {
                            // Only the first added row is read; cells are matched by the end of
                            // their bind path, so a binding ending in "Name" fills Name and one
                            // ending in "Value" fills Value.
                            foreach(Welririx.UI.Web.Controls.GridState.GridCell gc in gsResults.AddedRows[0].Cells)
                            {
                                if(gc.Column.Bind.ToString().EndsWith("Name"))
                                {
                                    lcItem.Name = (string)gc.Value;
                                }
                                else if(gc.Column.Bind.ToString().EndsWith("Value"))
                                {
                                    lcItem.Value = Converter.CastToDouble(gc.Value.ToString());
                                }
                            }
                                
                            // The first existing item with the same name, or exactly the same
                            // value, stops the scan and puts a validation message on that grid
                            // column; otherwise the running maximum key is updated.
                            foreach (ICoFTypeItem l in lcCoFType.CoFTypeItems)
                            {
                                if (l.Name == lcItem.Name)
                                {
                                    bFound = false;

                                    string sMess = "DuplicateEntryFound";
                                    sMess = LoadLocalString(sMess, sMess);
                                    lcRes += SetValidationMessage(
                                        "gCoFTypeItem!gcName",
                                        sMess);

                                    break;
                                }

                                if (l.Value == lcItem.Value)
                                {
                                    bFound = false;

                                    string sMess = "DuplicateValueFound";
                                    sMess = LoadLocalString(sMess, sMess);
                                    lcRes += SetValidationMessage(
                                        "gCoFTypeItem!gcValue",
                                        sMess);

                                    break;
                                }

                                if(l.CoFTypeItemKey > iKey)
                                    iKey = l.CoFTypeItemKey;

                            }
                            
                            if(bFound)
                            {
                                // The new key is one past the highest seen: existing keys 1 and 3
                                // give iKey 3 and a new key of 4; an empty collection gives 1.
                                iKey++;
                                lcItem.CoFTypeItemKey = iKey;

                                // The collection add replaces the result; accepting the edits and
                                // refreshing then redraws the grid from the collection.
                                lcRes = lcCoFType.CoFTypeItems.Add(lcItem);
                                lcRes += gsResults.AcceptEdits();
                                lcRes += gsResults.Refresh(true);
                            }
                        }
                    }
                }
            }
            catch(Exception earg)
            {
                this.OpenErrorBox(earg);
            }

            return lcRes;

        }		

		/// <summary>
		/// CleanUpStateSettings catches its own exceptions, so this normally returns Success.
		/// </summary>
		public Result OnClosePage()
		{
			Result lcRes = Result.Success;

			try
			{
				CleanUpStateSettings();
			}
			catch(Exception earg)
			{
				OpenErrorBox(earg);
			}

			return lcRes;
		}

        /// <summary>
        /// Looks up the typed formula name as a handler display name; an unknown name gives key 0
        /// and a validation message, and that 0 is still stored as the formula's handler key.
        /// </summary>
        public void OnFormulaChanged()
        {
            Result lcRes = Result.Success;
            ICoFType lcCoFType = (ICoFType)CompList.GetByID(_COFTYPE);
            // Finds the control whose name contains the formula box ID, since the rendered name
            // carries a prefix.
            string sEvent = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);
           int iEventKey  = GetEventHandlerKeyByName(sEvent);
           
           if (iEventKey == 0)
               lcRes += this.SetValidationMessage(_CONTROL_EDITBOX_FORMULA,
           Welririx.Core.ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
            lcCoFType.Formula.HandlerKey = iEventKey;
        
        }

        /// <summary>
        /// Opens the formula popup for the "CoFTypeFormula" signature; the choice comes back
        /// through FormulaPopupClosed.
        /// </summary>
        public Result OnFormulaSelect()
        {
            Result lcRes = Result.Success;

            try
            {
                lcRes += SelectEventKey(_COMPONENT, "CoFTypeFormula", "Set Consequence of Failure Type Formula", new EventDelegate(FormulaPopupClosed));

            }
            catch (Exception earg)
            {
                return new Result(0L, ResultSeverity.Error, earg.Message, earg);
            }
            return lcRes;
        }

		/// <summary>
		/// Reads the dropdown value and passes it on to the string overload.
		/// </summary>
		public Result OnMethodChanged()
		{
			Result lcRes = Result.Success;

			string sMethod = (string)GetControlValue("ddbMethod");
			lcRes = OnMethodChanged(sMethod);

			return lcRes;
		}

		public Result OnMethodChanged(string sMethod)
		{
			Result lcRes = Result.Success;

			ICoFType lcCoFType = (ICoFType)CompList.GetByID(_COFTYPE);
			// Null, empty and "1" leave every control attribute unchanged.
			if(lcCoFType != null && sMethod != null && sMethod.Length > 0 && sMethod != "1")
			{
                // Required is cleared first so that only the Formula case turns it back on.
                lcRes += base.SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);

				// An unknown value makes Enum.Parse throw, and nothing here catches it.
				RiskCoFTypeMethod eMethod = (RiskCoFTypeMethod) Enum.Parse( typeof(RiskCoFTypeMethod), sMethod );
				switch(eMethod)
				{
					// Formula shows a required formula box, hides the default value and disables
					// the item grid; Range shows the default value and enables the grid; any other
					// method hides both boxes and enables the grid.
					case RiskCoFTypeMethod.Formula:
						lcRes += base.SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", true);
						lcRes += base.SetControlAttribute("EBDefaultValue", "Visible", false);
                        lcRes += base.SetControlAttribute(GetDecoratedName("gCoFTypeItem"), "enabled", false);
                        lcRes += base.SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", true);
						break;
					case RiskCoFTypeMethod.Range:
						lcRes += base.SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
						lcRes += base.SetControlAttribute("EBDefaultValue", "Visible", true);
                        lcRes += base.SetControlAttribute(GetControlName("gCoFTypeItem"), "enabled", true);
                        break;
					default:
						lcRes += base.SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
                        lcRes += base.SetControlAttribute("EBDefaultValue", "Visible", false);
                        lcRes += base.SetControlAttribute(GetControlName("gCoFTypeItem"), "enabled", true);
                        break;
				}
			}

			return lcRes;
		}

		public Result OnUpdateCoFItem()
		{
			Result lcRes = Result.Success;
			
			try
			{
				bool bFound = true;

				ICoFType lcCoFType = (ICoFType)CompList.GetByID(_COFTYPE);
				if(lcCoFType != null)
				{
					GridState gsResults = GetControlValue("gCoFTypeItem") as GridState;
					if(gsResults != null)
					{
						ICoFTypeItem lcItem = (ICoFTypeItem)base.NewComponent(_COMPONENT_ITEM);
						if(lcItem != null)
						{
							// Only the first updated row is read; unlike the add path, its key
							// cell is read too, to identify the item being edited.
							foreach(Welririx.UI.Web.Controls.GridState.GridCell gc in gsResults.UpdatedRows[0].Cells)
							{
								if(gc.Column.Bind.ToString().EndsWith("Name"))
								{
									lcItem.Name = (string)gc.Value;
								}
								else if(gc.Column.Bind.ToString().EndsWith("Value"))
								{
									lcItem.Value = Converter.CastToDouble(gc.Value.ToString());
								}
								else if(gc.Column.Bind.ToString().EndsWith("Key"))
								{
									lcItem.CoFTypeItemKey = Converter.CastToInt(gc.Value.ToString());
								}
							}

							foreach (ICoFTypeItem l in lcCoFType.CoFTypeItems)
							{
								// Duplicates are checked only against items with a different key,
								// so saving a row with its own name and value unchanged passes.
								if (l.Name == lcItem.Name && l.CoFTypeItemKey != lcItem.CoFTypeItemKey)
								{
									bFound = false;

									string sMess = "DuplicateEntryFound";
									sMess = LoadLocalString(sMess, sMess);
									
									lcRes += SetValidationMessage(
										"gCoFTypeItem!gcName",
										sMess);

									break;
								}

								if(l.Value == lcItem.Value && l.CoFTypeItemKey != lcItem.CoFTypeItemKey)
								{
									bFound = false;

									string sMess = "DuplicateValueFound";

                                    lcRes += SetValidationMessage(
										"gCoFTypeItem!gcValue",
										LoadLocalString(sMess, sMess));
								
									break;
								}
							}
							
							if(bFound)
							{
								// Copies name and value into the collection item with the same
								// key; the grid is refreshed only when such an item exists.
								foreach (ICoFTypeItem l in lcCoFType.CoFTypeItems)
								{
									if(l.CoFTypeItemKey == lcItem.CoFTypeItemKey)
									{
										l.Name = lcItem.Name;
										l.Value = lcItem.Value;

										lcRes += gsResults.Refresh(true);
										break;
									}
								}
							}
						}
					}
				}
			}
			catch(Exception earg)
			{
				this.OpenErrorBox(earg);
			}

			return lcRes;

		}		

		#region Helper Methods...

		/// <summary>
		/// Returns the first control-value key ending with the given suffix, or an empty string if
		/// none does; when several match, the dictionary's enumeration order decides.
		/// </summary>
		private string GetControlName(string sName)
		{
			string sControlName = "";
			IDictionaryEnumerator dicEnum = VContext.ControlValues.GetEnumerator();



			if(dicEnum != null)
			{
				while(dicEnum.MoveNext())
				{
					if(dicEnum.Key.ToString().EndsWith(sName))
					{
						sControlName = dicEnum.Key.ToString();
						break;
					}
				}
			}	

			return sControlName;
		}
        /// <summary>
        /// Loads a handler by primary key and returns its display name, or an empty string if the
        /// load fails.
        /// </summary>
        private string GetEventHandlerNameByKey(int EventKey)
        {
            Result res = Result.Success;
            IEventHandler iEvent = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            iEvent.PrimaryKey = EventKey;
            res = iEvent.LoadByKey();
            if (res.IsSuccess)
                return iEvent.HandlerDisplayName;
            return "";
        }
        /// <summary>
        /// Loads a handler by display name through LoadByID and returns its key, or 0 if the load
        /// fails; callers treat 0 as not found.
        /// </summary>
        private int GetEventHandlerKeyByName(string EventName)
        {
            Result res = Result.Success;
            IEventHandler iEvent = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
            iEvent.HandlerDisplayName = EventName;
            res = iEvent.LoadByID();
            if (res.IsSuccess)
                return iEvent.HandlerKey;
            return 0;
        }
        /// <summary>
        /// Saves the current source ID in state before opening the formula popup as a child applet;
        /// oDelegate is called with the popup's result.
        /// </summary>
        public Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature,
            string ScreenTitle, EventDelegate oDelegate)
        {

            Result result = Result.Success;
            SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID );
             result = result + CallChildApplet(_APPLET_FORMULA_POPUP,
                oDelegate, new object[]{true,
				BusinessObjectMoniker,
                MethodSignature,
				-1,
				ScreenTitle, 0, 0, 0});

            return result;
        }
        public void SavePopupSelectionToState(GridState oGridState)
        {
            string EventName = "";
            if (oGridState != null)
                if (oGridState.SelectedKey != null)
                    if (EventName != null)
                    {
                        int.Parse(oGridState.SelectedKey.ToString());
                        oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
                    }
           
        }

		#endregion
	}
}
