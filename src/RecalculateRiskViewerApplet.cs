/*
 * Backs a viewer page for one risk recalculation record and its list of criteria. The record is a
 * single IRecalculateRisk component held in CompList under m_RECALCULATERISK, and every handler
 * fetches it from there. Its SelectionType decides which child lookup NewItemOnGrid opens, which
 * Add... callback receives the picks, and which key, name and description OnLoadGrid shows in the
 * "gCriteria" grid. Navigation, edit, save and delete handlers all end in OnMethodChanged, which
 * reloads that grid, while an edit-mode flag is kept as a page state value. A saved record can
 * either be queued as a one-off batch task or calculated at once in this request, with the run's
 * counts shown to the user.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System;
using System.Collections;
using Welririx.Resources;
using Welririx.Core.BatchProcessing;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;


namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for IRecalculateRiskViewApplet.
	/// </summary>
	public class RecalculateRiskViewerApplet : InfoViewerApplet
	{
        #region Public Fields and Private Variables


        /// <summary>
        /// String state variable to read/persist EditMode.
        /// </summary>		
        private string _STATE_VARIABLE_EDITMODE = "EditMode";
        /// <summary>
        /// Containment relationship name for IRecalculateRisk
        /// </summary>
        protected const string m_COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk";

        /// <summary>
        /// Containment relationship name for IRecalculateRisk
        /// </summary>
        protected const string m_RECALCULATERISK = "RecalculateRisk";

        /// <summary>
        /// Relative page that InitView appends to PagePath and opens in an 800 by 736 window once a
        /// record has loaded.
        /// </summary>
        protected const string m_PAGE_VIEWER = "/RiskEvent/RecalculateRisk_Viewer.aspx";

        // Children Keys
        protected const string m_ASSETTYPE = "AssetTypeCollection";

        #endregion 

        #region Result-returning methods
        /// <summary>
		/// Set the default values for the instance of this class.
		/// </summary>
		/// <returns>A result detailing the outcome of the operation.</returns>
		override protected Result SetDefaultValues()
		{
			// The base outcome is taken first and later outcomes are added with +=, so one failure
			// anywhere leaves the combined result unsuccessful.
			Result result = base.SetDefaultValues();

			// When CompList is null nothing is created, and only the base result is returned.
			if (CompList!=null)
			{
                // Registering the new component under m_RECALCULATERISK is what makes every later
                // CompList.GetByID(m_RECALCULATERISK) call in this class find it.
                IRecalculateRisk oRecalc = (IRecalculateRisk)NewComponent(m_COMPONENT, CurrentUser);

                // A null component is skipped rather than added, so the handlers that check for
                // null then do nothing.
                if (oRecalc != null)
				{
					CompList.Add(oRecalc, m_RECALCULATERISK);
				}

                // The full asset type list is loaded here on every default setup, and only a
                // derived subset is kept.
                IAssetTypeCollection iAssetTypeCollection = NewComponent<IAssetTypeCollection>();
                result += iAssetTypeCollection.Load();
                // result already holds the base outcome, so a failure in base.SetDefaultValues
                // also keeps the asset type subset out of CompList.
                if(result.IsSuccess)
                {
                    // Only the purchased asset types are stored, keyed by m_ASSETTYPE.
                    CompList.Add(iAssetTypeCollection.GetPurchasedAssetTypesCollection(), m_ASSETTYPE);
                }

				
                
            }

			return result;
		}

		/// <summary>
		/// Load required objects up front for performance and set default values.
		/// </summary>
		/// <returns>A result detailing the outcome of the operation.</returns>
		override protected Result InitialLoad()
		{
			// The result stays Success unless grid loading or the base load adds a failure; an
			// exception is shown through OpenErrorBox and is not added to this result.
			Result result = Result.Success;
			try
			{
                // The component is used below without a null check, so a missing entry throws and
                // ends up in the catch block.
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

                // The blank entry is added only when a control named "ddbAssetType" exists on the
                // page.
                Welririx.UI.Web.Controls.DropDownBox ddB = this.FindControl("ddbAssetType") as DropDownBox;
                if (ddB != null)
                {
                    // The blank item carries the value "1" and is made the default, so the
                    // drop-down starts on an empty entry; note that OnLoadGrid also leaves out
                    // criteria whose keys are 0 or 1.
                    Welririx.UI.Web.Controls.DropDownItem emptyDDItem = new Welririx.UI.Web.Controls.DropDownItem("", "1", "");
                    ddB.Items.Add(emptyDDItem);
                    ddB.DefaultValue = "1";
                }
               
                // Edit mode starts off on first load; InfoEditButtonClicked is the only handler
                // here that turns it on.
                SaveStateValue(_STATE_VARIABLE_EDITMODE, false);
                // The criteria grid is filled before base.InitialLoad runs.
                result += OnMethodChanged(oRecalc.SelectionType.ToString());
                result += base.InitialLoad();
			}
			catch(Exception e)
			{
			    this.OpenErrorBox(e);
            }

			return result;
		}

        /// <summary>
        /// Opens the viewer for the record with the given key. The page opens only when the
        /// component exists and loads successfully; otherwise the accumulated result is returned
        /// without a window.
        /// </summary>
        public Result InitView(int iRecalRiskKey)
		{
            Result result = Result.Success;

            // The info viewer is set up with the key and relationship name before the component is
            // fetched and loaded.
            InitInfoViewer(iRecalRiskKey, m_RECALCULATERISK);
            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            if( oRecalc != null )
            {
                // The key must be set before LoadByKey, which loads the record for that key.
                oRecalc.RecalculateRiskKey = iRecalRiskKey;
                result += oRecalc.LoadByKey();
                if(result.IsSuccess)
                {
                    // Load Recal criteria.
                    IRecalculateRiskCriteriaCollection coll = oRecalc.RecalculateRiskCriterias;
                    if (coll != null)
                    {
                        foreach (IRecalculateRiskCriteria oRecalCrit in coll)
                        {
                            int iTemp = oRecalCrit.RecalculateRiskCriteriaKey;
                        }
                    }
                
                    // The viewer page is built from PagePath plus the fixed viewer path and opened
                    // only after a successful load.
                    string sPage = PagePath + m_PAGE_VIEWER;


                    result += OpenWindow(sPage, 800, 736);
                }
            }
            return result;
		}

        /// <summary>
        /// Removes nothing itself and only reloads the grid from the component's current criteria.
        /// The reload's result is not added, so this method returns Result.Success in every path,
        /// including after an exception.
        /// </summary>
        public virtual Result DeleteItemOnGrid()
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
                if( oRecalc != null)
                {
                    OnMethodChanged( oRecalc.SelectionType.ToString() );
                }
            }
            catch(Exception e)
            {
                this.OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Method to handle New buttons being pressed on creation grids.
        /// </summary>
        /// <returns>A result detailing the outcome of the operation.</returns>
        public virtual Result NewItemOnGrid()
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
                if( oRecalc != null)
                {
                    // The same SelectionType also picks the columns OnLoadGrid shows, so lookups
                    // and grid stay matched.
                    switch( oRecalc.SelectionType )
                    {
                        // The asset lookup hands back its arguments; only the first, cast to
                        // GridState in AddRecalRiskAssets, is passed on.
                        case RiskCalculationType.Asset:
                            result += this.CallChildApplet("Welririx.AssetManagement.AssetLookupApplet",
                                new EventDelegate(items => AddRecalRiskAssets(items[0])), new object[] {true, true});
                            break;
                        case RiskCalculationType.AssetGroup:
                            result += this.CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet",
                                new EventDelegate(AddRecalRiskAssetGroups), new object[] {true, true});
                            break;
                        // The asset type popup gets no arguments, and its callback takes the whole
                        // argument array and reads the first entry.
                        case RiskCalculationType.AssetType:
                            result += this.CallChildApplet("Welririx.AssetManagement.AssetTypePopupApplet",
                                new EventDelegate(AddRecalRiskAssetType), new object[0]);
                            break;
                        // The extra arguments are passed to the lookup applet unchanged.
                        case RiskCalculationType.EventType:
                            result += this.CallChildApplet( "Welririx.AssetManagement.Risk.Mgmt.RiskEventTypeLookupApplet",
                                new EventDelegate(AddRecalRiskEventTypes),
                                new object[] {true, true, "Welririx.AssetManagement.Risk.Mgmt.RiskEventType", "RiskEventType", -1, "Select Risk Event Type", 0, 0, 0});
                            break;
                        case RiskCalculationType.SummaryGroup:
                            result += this.CallChildApplet( "Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupLookupApplet",
                                new EventDelegate(AddRecalRiskSummaryGroups),
                                new object[] {true, true, "Welririx.AssetManagement.Risk.Mgmt.SummaryGroup", "SummaryGroup", -1, "Select Risk Summary Group", 0, 0, 0});
                            break;
                        // Any other selection type opens no lookup and returns Success.
                        default:
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                this.OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
		/// Event handler for InfoEditButtonClicked.
		/// </summary>
        
        public override Result InfoEditButtonClicked(string editID)
		{
			// Edit mode is set only when the base handler succeeds, but the grid is reloaded
			// either way.
			Result result = Result.Success;
			result += base.InfoEditButtonClicked(editID);
			if(result.IsSuccess)
			{
				SaveStateValue(_STATE_VARIABLE_EDITMODE, true);
			}
			result += OnMethodChanged();
			return result;
		}

		/// <summary>
		/// Event handler for InfoNextButtonClicked.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			// After the base handler moves to another record, edit mode is cleared and the grid is
			// rebuilt from that record's SelectionType.
			result += base.InfoNextButtonClicked(val, windowClosed);
			SaveStateValue(_STATE_VARIABLE_EDITMODE, false);
            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            result += OnMethodChanged(oRecalc.SelectionType.ToString());
			
			return result;
		}

		/// <summary>
		/// Event handler for InfoPreviousButtonClicked.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			// Same sequence as the Next handler: base navigation, edit mode off, grid rebuild.
			result += base.InfoPreviousButtonClicked(val, windowClosed);
			SaveStateValue(_STATE_VARIABLE_EDITMODE, false);
            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            result += OnMethodChanged(oRecalc.SelectionType.ToString());
			
			return result;
		}

        /// <summary>
        /// Queues a batch run for the saved record and tells the user it was scheduled. If the
        /// record or its criteria have unsaved changes, a message is shown and Success is returned
        /// without scheduling.
        /// </summary>
        public Result OnRecalculateRisk()
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
                if( oRecalc != null)
                {
                    //Validate the object is persisted. - Applet Level Validations 
                    if( oRecalc.IsDirty() || oRecalc.RecalculateRiskCriterias.IsDirty() )
                    {
                        this.OpenMessageBox( ServerApplication.Strings.LoadLocalString( "CommitChangesBeforeUpdate", this ) );
                        return result;
                    }

                    // A failed schedule returns its result with no message here; success shows the
                    // localized "RecalculateRiskScheduled" text.
                    result += CreateAndScheduleTask(oRecalc);
                    if(!result.IsSuccess)
                    {
                        return result;
                    }
                    else
                    {
                        this.OpenMessageBox( ServerApplication.Strings.LoadLocalString( "RecalculateRiskScheduled", this ) );
                    }

                }
            }
            catch(Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;

        }

        /// <summary>
        /// Runs the calculation at once in this request, shows a count summary, then reloads the
        /// record and its criteria. Unsaved changes block the run in the same way as
        /// OnRecalculateRisk.
        /// </summary>
        public Result OnRecalculateRiskNow()
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
                if( oRecalc != null)
                {
                    //Validate the object is persisted. - Applet Level Validations 
                    if( oRecalc.IsDirty() || oRecalc.RecalculateRiskCriterias.IsDirty() )
                    {
                        this.OpenMessageBox( ServerApplication.Strings.LoadLocalString( "CommitChangesBeforeUpdate", this ) );
                        return result;
                    }

                    // we need to set the IsScheduled to false to let the Recalculate Open a connection for itself
                    oRecalc.IsScheduled = false;
                    // The calculation's result is added, but the summary below is shown whether or
                    // not it succeeded.
                    result += oRecalc.CalculateRisk();
                    // The summary groups asset counts (total, successful, failed, skipped) and
                    // event counts (the same four plus added and updated); "\n" starts a line and
                    // "\t" pairs two figures on it.
                    string sMessage = "Finished calculating Risk:";
                    sMessage += "\n  Assets";
                    sMessage += string.Concat("\n         Total: ", oRecalc.AssetTotalCount.ToString());
                    sMessage += string.Concat("\t    Successful: ", oRecalc.AssetSuccessCount.ToString());
                    sMessage += string.Concat("\n        Failed: ", oRecalc.AssetFailCount.ToString());
                    sMessage += string.Concat("\t       Skipped: ", oRecalc.AssetSkippedCount.ToString());
                    sMessage += "\n  Events";
                    sMessage += string.Concat("\n         Total: ", oRecalc.EventTotalCount.ToString());
                    sMessage += string.Concat("\t    Successful: ", oRecalc.EventSuccessCount.ToString());
                    sMessage += string.Concat("\n        Failed: ", oRecalc.EventFailCount.ToString());
                    sMessage += string.Concat("\t       Skipped: ", oRecalc.EventSkippedCount.ToString());
                    sMessage += string.Concat("\n         Added: ", oRecalc.EventAddedCount.ToString());
                    sMessage += string.Concat("\t       Updated: ", oRecalc.EventUpdatedCount.ToString());

                    result += OpenMessageBox(sMessage);
                    // Reloading both the record and its criteria after the run lets the page show
                    // what is stored, not the in-memory state.
                    result += oRecalc.LoadByKey();
                    result += oRecalc.RecalculateRiskCriterias.Load();
                }
            }
            catch(Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;

        }

        /// <summary>
		/// Loads/reloads the grid.
		/// </summary>
		public Result OnLoadGrid()
		{
			// Rebuilds the "gCriteria" data from scratch on every call, so callers can invoke it
			// after any change. Returns Success, including when the component is missing.
			Result result = Result.Success;

            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            if (oRecalc != null)
            {
                // A posted GridState is used when present; when it is null the Grid control itself
                // receives the data.
                GridState oCriteriaGridState = GetControlValue("gCriteria") as GridState;

                System.Data.DataTable oDT = new System.Data.DataTable();

                RiskCalculationType enumRiskCalcType = oRecalc.SelectionType;

                // Four columns: the criterion's own key, the key of the object it refers to, a
                // code or name, and a description.
                oDT.Columns.Add("gcRecalRiskCritKey", typeof(int));
                oDT.Columns.Add("gcKey", typeof(int));
                oDT.Columns.Add("gcName", typeof(string));
                oDT.Columns.Add("gcDesc", typeof(string));
                
			
                // Every criterion is visited, but only the property that matches the current
                // SelectionType is read.
                foreach (IRecalculateRiskCriteria oCrit in oRecalc.RecalculateRiskCriterias)
                {
                    switch( enumRiskCalcType )
                    {
                        case RiskCalculationType.Asset:
                            // Keys 0 and 1 produce no row; for example, a criterion whose
                            // Asset.AssetKey is 1 is left out of the grid while still in the
                            // collection.
                            if( oCrit.Asset.AssetKey != 0 && oCrit.Asset.AssetKey != 1 )
                            {
                                oDT.Rows.Add( 
                                    new object[] 
                                    { 
                                        oCrit.RecalculateRiskCriteriaKey,
                                        oCrit.Asset.AssetKey,
                                        oCrit.Asset.ID, 
                                        oCrit.Asset.UnitDesc    
                                    }
                                    );
                            }
                            break;
                        case RiskCalculationType.AssetGroup:
                            if( oCrit.AssetGroup.GroupKey != 0 && oCrit.AssetGroup.GroupKey != 1 )
                            {
                                oDT.Rows.Add( 
                                    new object[] 
                                    { 
                                        oCrit.RecalculateRiskCriteriaKey,
                                        oCrit.AssetGroup.GroupKey,
                                        oCrit.AssetGroup.AssetGroupID, 
                                        oCrit.AssetGroup.Description
                                    }
                                    );
                            }
                            break;
                        case RiskCalculationType.AssetType:
                            if( oCrit.AssetType.AssetType != 0 && oCrit.AssetType.AssetType != 1 )
                            {
                                oDT.Rows.Add( 
                                    new object[] 
                                    { 
                                        oCrit.RecalculateRiskCriteriaKey,
                                        oCrit.AssetType.AssetType,
                                        oCrit.AssetType.ComponentTypeCode, 
                                        oCrit.AssetType.Description
                                    }
                                    );
                            }
                            break;
                        // Event types supply no description, so the fourth column is an empty
                        // string.
                        case RiskCalculationType.EventType:
                            if( oCrit.RiskEventType.RiskEventTypeKey != 0 && oCrit.RiskEventType.RiskEventTypeKey != 1 )
                            {
                                oDT.Rows.Add( 
                                    new object[] 
                                    { 
                                        oCrit.RecalculateRiskCriteriaKey,
                                        oCrit.RiskEventType.RiskEventTypeKey,
                                        oCrit.RiskEventType.FailureDefinition, 
                                        ""
                                    }
                                    );
                            }
                            break;
                        case RiskCalculationType.SummaryGroup:
                            if( oCrit.SummaryGroup.SummaryGroupKey != 0 && oCrit.SummaryGroup.SummaryGroupKey != 1 )
                            {
                                oDT.Rows.Add(
                                    new object[] 
                                    { 
                                        oCrit.RecalculateRiskCriteriaKey,
                                        oCrit.SummaryGroup.SummaryGroupKey,
                                        oCrit.SummaryGroup.Name, 
                                        oCrit.SummaryGroup.Description
                                    }
                                    );
                            }
                            break;
                    }
                }
                // With no grid state, rows are added to the control directly without clearing it
                // first.
                if (oCriteriaGridState == null)
                {
                    Grid oCritGrid = (Grid)FindControl("gCriteria");
                    if (oCritGrid != null)
                    {
                        oCritGrid.AddData(oDT, false);
                    }
                }
                else if (oCriteriaGridState != null)
                {
                    // The existing state is cleared before new data is added, so repeated reloads
                    // do not stack duplicate rows.
                    oCriteriaGridState.ClearData();
                    oCriteriaGridState.AddData(oDT, false);
                }
            }
			return result;
	
        }        

        /// <summary>
        /// Validates and saves the record, then leaves edit mode and reloads the grid. A
        /// terminating validation result is shown to the user and returned; a failed update is
        /// returned with edit mode still on.
        /// </summary>
        public Result OnSaveRecalculateRisk()
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
                if( oRecalc != null)
                {

                    //Validate the object is persisted. - Applet Level Validations 
                    result += oRecalc.ValidateData();
                    // Only a terminating result stops the save here; weaker validation findings
                    // are kept in result and the update continues.
                    if (result.IsTerminating)
                    {
                        result += OpenMessageBox(result);
                        return result;
                    }

                    result += this.DefaultUpdateRule();
                    if(!result.IsSuccess)
                    {
                        return result;
                    }
							
                    // Edit mode is cleared only after the update has succeeded.
                    SaveStateValue(_STATE_VARIABLE_EDITMODE, false);

                    result += OnMethodChanged(oRecalc.SelectionType.ToString());

                }
            }
            catch(Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Convenience overload that reads SelectionType itself; it does nothing and returns
        /// Success when the component is missing.
        /// </summary>
        public Result OnMethodChanged()
        {
            Result result = Result.Success;
            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            if( oRecalc != null)
            {
                result += OnMethodChanged( oRecalc.SelectionType.ToString() );
            }
            return result;
        }

        /// <summary>
        /// sMethod is not read, so every call rebuilds the grid from the component's current
        /// SelectionType.
        /// </summary>
        public Result OnMethodChanged(string sMethod)
        {
            Result result = Result.Success;
            result += OnLoadGrid();

            return result;
        }

        /// <summary>
        /// Receives the chosen asset group keys, each converted with Core.Converter.CastToInt, and
        /// adds one criterion per key not already present. The grid is reloaded once after the
        /// loop; exceptions are shown as message text.
        /// </summary>
        public Result AddRecalRiskAssetGroups(params object[] items)
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

                if( oRecalc != null )
                {
                    int iCurrentCount = oRecalc.RecalculateRiskCriterias.Count;

                    //Loop through the selected Items
                    foreach( object item in items)
                    {
                        // The duplicate check runs before the item's null check, on the converted
                        // value.
                        if( CheckForAssetGroupDuplicate(oRecalc, Core.Converter.CastToInt(item)) )
                        {
                            IRecalculateRiskCriteria oRecalCrit = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", ((IComponent)this.CurrentUser).UserInfo);
                     
                            if(item != null && oRecalCrit.AssetGroup != null)
                            {
                                // GetNextCriteriaKey scans the collection, and each new criterion
                                // is added before the next pick; with existing keys 3 and 7, two
                                // picks get 8 and then 9.
                                oRecalCrit.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
                                oRecalCrit.AssetGroup.GroupKey = Core.Converter.CastToInt(item);
                                oRecalc.RecalculateRiskCriterias.Add(oRecalCrit);
                            }
                        }
                    }
                    result += OnLoadGrid();
                }
            }
            catch(Exception exc)
            {
                this.OpenMessageBox(exc.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads asset keys from the selected rows of the GridState that the asset lookup returns,
        /// and adds one criterion per asset not already in the list.
        /// </summary>
        public Result AddRecalRiskAssets(object oItem)
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

                if( oRecalc != null )
                {
                    int iCurrentCount = oRecalc.RecalculateRiskCriterias.Count;
                    // The direct cast means an argument that is not a GridState throws and is
                    // reported through the catch block.
                    GridState oGrid = (GridState)oItem;
                    for (int i = 0; i < oGrid.SelectedRows.Count; i++)
                    {
                        foreach (GridState.GridCell cell in oGrid.SelectedRows[i].Cells)
                        {
                            // Every cell whose column binding ends in "AssetKey" is taken as an
                            // asset key, so a row with two such columns yields two candidates.
                            if( cell.Column.Bind.ToString().EndsWith("AssetKey") )
                            {
                                if( CheckForAssetDuplicate(oRecalc, Core.Converter.CastToInt(cell.Value)) )
                                {
                                    IRecalculateRiskCriteria oRecalCrit = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", ((IComponent)this.CurrentUser).UserInfo);

                                    oRecalCrit.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
                                    oRecalCrit.Asset.AssetKey = Core.Converter.CastToInt(cell.Value);
                                    oRecalc.RecalculateRiskCriterias.Add(oRecalCrit);
                                }
                            }
                        }
                    }

                    result += OnLoadGrid();
                }
            }
            catch(Exception exc)
            {
                this.OpenMessageBox(exc.ToString());
            }
            return result;
        }

        /// <summary>
        /// Adds at most one criterion, from the first selected row's "AssetType" cell. This method
        /// has no try/catch, so exceptions go to the caller.
        /// </summary>
        public Result AddRecalRiskAssetType(object[] parameters)
        {
            Result result = Result.Success;
            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

            // The argument array must be non-empty with a GridState first; otherwise nothing
            // happens and Success is returned.
            if (oRecalc != null && parameters != null && parameters.Length > 0 && parameters[0] is GridState)
            {
                GridState oGrid = (GridState)parameters[0];
                if( oGrid != null)
                {
                    if(oGrid.SelectedRows.Count > 0)
                    {
                        int iSelectedAssetType = Core.Converter.CastToInt(oGrid.SelectedRows[0].Cells.GetByInternalColumnID("AssetType").Value);

                        if(CheckForAssetTypeDuplicate(oRecalc, iSelectedAssetType))
                        {
                            IRecalculateRiskCriteria oRecalCrit = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", ((IComponent)this.CurrentUser).UserInfo);

                            // Only positive asset type values are added; 0 or a negative value is
                            // dropped even when it is not a duplicate.
                            if(iSelectedAssetType > 0 && oRecalCrit.AssetType != null)
                            {
                                oRecalCrit.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
                                oRecalCrit.AssetType.AssetType = iSelectedAssetType;
                                oRecalc.RecalculateRiskCriterias.Add(oRecalCrit);
                            }
                        }
                        // The grid reloads whenever a row was selected, even if no criterion was
                        // added.
                        result += OnLoadGrid();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Works like AddRecalRiskAssetGroups but fills RiskEventType.RiskEventTypeKey from each
        /// picked key.
        /// </summary>
        public Result AddRecalRiskEventTypes(params object[] items)
        {
            Result result = Result.Success;
            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

                if( oRecalc != null )
                {
                    int iCurrentCount = oRecalc.RecalculateRiskCriterias.Count;

                    //Loop through the selected Items
                    foreach( object item in items)
                    {
                        if( CheckForEventTypeDuplicate(oRecalc, Core.Converter.CastToInt(item)) )
                        {
                            IRecalculateRiskCriteria oRecalCrit = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", ((IComponent)this.CurrentUser).UserInfo);
                     
                            if(item != null && oRecalCrit.AssetGroup != null)
                            {
                                oRecalCrit.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
                                oRecalCrit.RiskEventType.RiskEventTypeKey = Core.Converter.CastToInt(item);
                                oRecalc.RecalculateRiskCriterias.Add(oRecalCrit);
                            }
                        }
                    }
                    result += OnLoadGrid();
                }
            }
            catch(Exception exc)
            {
                this.OpenMessageBox(exc.ToString());
            }
            return result;
        }

        /// <summary>
        /// Adds a criterion for each picked summary group key that is not a duplicate and passes
        /// CheckForSummaryGroupHistories. Rejected groups set a flag, and a single localized
        /// message appears after the loop however many were rejected.
        /// </summary>
        public Result AddRecalRiskSummaryGroups(params object[] items)
        {
            Result result = Result.Success;
            
            bool blnDisplayError = false;
            string sErrorMessage;

            try
            {
                IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

                if( oRecalc != null )
                {
                    

                    int iCurrentCount = oRecalc.RecalculateRiskCriterias.Count;

                    //Loop through the selected Items
                    foreach( object item in items)
                    {
                        if( CheckForSummaryGroupDuplicate(oRecalc, Core.Converter.CastToInt(item)) )
                        {
                            // Duplicates are skipped silently; only keys that fail the history
                            // check count toward the error message.
                            if( CheckForSummaryGroupHistories(Core.Converter.CastToInt(item)) )
                            {
                                IRecalculateRiskCriteria oRecalCrit = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", ((IComponent)this.CurrentUser).UserInfo);
                     
                                if(item != null && oRecalCrit.AssetGroup != null)
                                {
                                    oRecalCrit.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
                                    oRecalCrit.SummaryGroup.SummaryGroupKey = Core.Converter.CastToInt(item);
                                    oRecalc.RecalculateRiskCriterias.Add(oRecalCrit);
                                }
                            }
                            else
                            {
                                blnDisplayError = true;
                            }
                        }
                    }
                    result += OnLoadGrid();
                }

                if(blnDisplayError)
                {
                    sErrorMessage = "RecalcRiskOnHistSummGrpError";
                    // The message key is also passed as the string's only argument.
                    this.OpenMessageBox(LoadLocalString(sErrorMessage, new string []{ sErrorMessage }));
                }

            }
            catch(Exception exc)
            {
                this.OpenMessageBox(exc.ToString());
            }
            return result;
        }

        /// <summary>
        /// Clears this applet's edit-mode state and then runs the base cleanup. An exception is
        /// shown with the localized "PageCleanupFail" text in front of it.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            try
            {
                ClearStateValue(_STATE_VARIABLE_EDITMODE);

                base.CleanUpStateSettings();
            }
            catch(Exception exc)
            {
                string cleanMessage = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
                this.OpenMessageBox( cleanMessage + " " + exc.ToString() );
            }
            return ;
        }

        /// <summary>
        /// Returns true when the key is not yet used, meaning the group may be added. For example,
        /// with criteria whose group keys are 5 and 9, adding 9 returns false and adding 4 returns
        /// true.
        /// </summary>
        private bool CheckForAssetGroupDuplicate( IRecalculateRisk oRecalRisk, int AddingAssetGroupKey )
        {
            bool result = true;

            // Every criterion's AssetGroup is compared, whatever the SelectionType.
            foreach (IRecalculateRiskCriteria oCrit in oRecalRisk.RecalculateRiskCriterias)
            {
                if(oCrit.AssetGroup.GroupKey == AddingAssetGroupKey  )
                {
                    result = false;
                    break;
                }           
            }


            return result;
        }

        /// <summary>
        /// Same rule as the group check, applied to Asset.AssetKey: true means the key is absent.
        /// </summary>
        private bool CheckForAssetDuplicate( IRecalculateRisk oRecalRisk, int AddingAssetKey )
        {
            bool result = true;

            foreach (IRecalculateRiskCriteria oCrit in oRecalRisk.RecalculateRiskCriterias)
            {
                if(oCrit.Asset.AssetKey == AddingAssetKey  )
                {
                    result = false;
                    break;
                }           
            }

            return result;
        }

        /// <summary>
        /// True when no criterion already holds this AssetType value.
        /// </summary>
        private bool CheckForAssetTypeDuplicate( IRecalculateRisk oRecalRisk, int AddingAssetType )
        {
            bool result = true;

            foreach (IRecalculateRiskCriteria oCrit in oRecalRisk.RecalculateRiskCriterias)
            {
                if(oCrit.AssetType.AssetType == AddingAssetType )
                {
                    result = false;
                    break;
                }           
            }

            return result;
        }

        /// <summary>
        /// True when no criterion already holds this RiskEventTypeKey.
        /// </summary>
        private bool CheckForEventTypeDuplicate( IRecalculateRisk oRecalRisk, int AddingEventTypeKey )
        {
            bool result = true;

            foreach (IRecalculateRiskCriteria oCrit in oRecalRisk.RecalculateRiskCriterias)
            {
                if(oCrit.RiskEventType.RiskEventTypeKey == AddingEventTypeKey )
                {
                    result = false;
                    break;
                }           
            }

            return result;
        }

        /// <summary>
        /// True when no criterion already holds this SummaryGroupKey.
        /// </summary>
        private bool CheckForSummaryGroupDuplicate( IRecalculateRisk oRecalRisk, int AddingSummaryGroupKey )
        {
            bool result = true;

            foreach (IRecalculateRiskCriteria oCrit in oRecalRisk.RecalculateRiskCriterias)
            {
                if(oCrit.SummaryGroup.SummaryGroupKey == AddingSummaryGroupKey )
                {
                    result = false;
                    break;
                }           
            }

            return result;
        }

        /// <summary>
        /// Loads the summary group and returns true only when the load succeeds and its RiskHistory
        /// key equals 1. Every other case, including a null component, returns false.
        /// </summary>
        private bool CheckForSummaryGroupHistories(int AddingSummaryGroupKey)
        {
            bool oResult = false;
            Result result = null;

            ISummaryGroup oSummaryGroup = (ISummaryGroup)this.NewComponent("Welririx.AssetManagement.Risk.Mgmt.SummaryGroup");
            if (oSummaryGroup != null)
            {
                oSummaryGroup.SummaryGroupKey = AddingSummaryGroupKey;
                result = oSummaryGroup.LoadByKey();

                if(result.IsSuccess && oSummaryGroup.RiskHistory.RiskHistoryKey == 1)
                {
                    oResult =  true;
                }
            }
            return oResult;
        }

        /// <summary>
        /// Creates a batch schedule for the record, queues it, and opens the batch status applet.
        /// Each step runs only if all earlier ones succeeded, so a failure stops before queueing.
        /// </summary>
        private Result CreateAndScheduleTask(IRecalculateRisk oRecalc)
        {
            Result oResult = Result.Success;
            Welririx.Core.BatchProcessing.ISchedule oSchedule;
            Welririx.Core.BatchProcessing.IServer oServer;

            oSchedule = (Welririx.Core.BatchProcessing.ISchedule) this.NewComponent("Welririx.Core.BatchProcessing.Schedule");
            oServer = Welririx.Core.ConfigurationNew.Derived.BatchManager.BatchManagerConfig.GetDefaultServer(this.CurrentUser);

            // Without a default batch server, a terminating result with code 100 and the localized
            // "NoBatchManagerServer" text is returned before anything is stored.
            if( oServer == null)
            {
                string sMessage = Welririx.Core.ServerApplication.Strings.LoadLocalString("NoBatchManagerServer", this);
                oResult += new Welririx.Core.Result(this, 100, Welririx.Core.ResultSeverity.Terminating, sMessage);
                return oResult;
            }

            // Setup
            oSchedule.Server = oServer;

            // Task
            oSchedule.Task.TaskName = "Recalculate Risk - " + oRecalc.RecalculateRiskKey.ToString();
            oSchedule.Task.TaskType = "1";
            oSchedule.Task.Moniker = m_COMPONENT;
            // The record key is passed as the Condition text, alongside the component name in
            // Moniker.
            oSchedule.Task.Condition = oRecalc.RecalculateRiskKey.ToString();
            oSchedule.Task.UccappletName = "Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskTaskManagerApplet";
            oResult += oSchedule.Task.Add();

            // TimeSchedule
            if( oResult.IsSuccess)
            {
                oSchedule.TimeSchedule.StartingDate = System.DateTime.Now;
                // Immediate type with a start of now, so the schedule runs once at the current
                // time.
                oSchedule.TimeSchedule.ScheduleType = TimeScheduleType.Immediate; // execute Once

                oResult += oSchedule.TimeSchedule.Add();

            }

            // Schedule
            if( oResult.IsSuccess)
            {
                oSchedule.ScheduleStatus = Welririx.Core.BatchProcessing.BatchScheduleStatus.Active;
                // The schedule itself is added only after both the task and the time schedule have
                // been stored.
                oResult += oSchedule.Add();
            }

            // Queue the Task
            if( oResult.IsSuccess)
            {
                // After queueing, the status applet opens with the task key, the server key and
                // true, and with no callback.
                BatchManagerProxy.EnqueueWelririxBatchTask(oSchedule);
                // Open up status viewer
                oResult += this.CallChildApplet( "Welririx.Core.BatchProcessing.BatchManagerStatusApplet",
                    null, new object[] {oSchedule.Task.TaskKey, oSchedule.Server.ServerKey, true});
            }

            
            return oResult;
        }

        /// <summary>
        /// Returns one more than the highest criterion key in the list, so 1 for an empty list and
        /// 6 for keys 2, 5 and 3. It returns 0 when the component is missing.
        /// </summary>
        private int GetNextCriteriaKey()
        {
            int iMaxKey = 0;

            IRecalculateRisk oRecalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
            if( oRecalc != null)
            {
                foreach (IRecalculateRiskCriteria oCrit in oRecalc.RecalculateRiskCriterias)
                {
                    if( oCrit.RecalculateRiskCriteriaKey > iMaxKey )
                    {
                        iMaxKey = oCrit.RecalculateRiskCriteriaKey;
                    }
                }
                iMaxKey = iMaxKey + 1;
            }

            return iMaxKey;
        }

        #endregion
	}
}
