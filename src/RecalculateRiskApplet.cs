using System;
using System.Web;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Resources;
using System.Security.Permissions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Data.Search;
using Welririx.Core.Utilities.Logging.Client;
using Welririx.Core.Utilities.ExceptionManagement;
using Welririx.Core.BatchProcessing;
using Welririx.Extensibility.Runtime;
using Welririx.Resources;
using Welririx.AMSLifeCycle.Research;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for RecalculateRiskApplet
	/// </summary>
	public class RecalculateRiskApplet : VisualApplet
	{
		#region Fields

		/// <summary>
		/// The moniker for the recalculation component; it is also stored on the scheduled task so
		/// the batch run creates the same component.
		/// </summary>
		protected const string m_COMPONENT			= "Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk";
		protected const string m_RECALCULATERISK	= "RecalculateRisk";
		protected const string m_PAGE_CREATE		= "/RiskEvent/RecalculateRiskPage.aspx";
		protected const string m_ASSETTYPE			= "AssetTypeCollection";
		#endregion
	
		#region Setup/Teardown Fields and Methods
		/// <summary>
		/// Sets up the default values for the Applet, it does the following:
		///   - The collections that got added to the local collection are loaded.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// Base defaults go into the result first, so a base failure also keeps the asset type
			// collection from being added below.
			Result result = base.SetDefaultValues();

			// With no CompList nothing is registered, and later CompList.GetByID lookups find no
			// recalculation component.
			if(CompList != null)
			{
				IRecalculateRisk recalc = (IRecalculateRisk)this.NewComponent(m_COMPONENT, this.CurrentUser);
				if (recalc != null)
				{
					CompList.Add(recalc, m_RECALCULATERISK);
				}

				IAssetTypeCollection assetTypes = this.NewComponent<IAssetTypeCollection>();
				result += assetTypes.Load();
				if(result.IsSuccess)
				{
					// Only the purchased asset types are registered, and only when every result so
					// far has succeeded.
					this.CompList.Add(assetTypes.GetPurchasedAssetTypesCollection(), m_ASSETTYPE);
				}
			}
			return result;
		}

		/// <summary>
		/// Does the initial loading the assets and any collections needed to display the risk event page
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result += base.InitialLoad();
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);				
				this.OnMethodChanged(recalc.SelectionType.ToString());
				
				// The asset type drop-down gets one blank-text item with value "1" that is also
				// its default value.
				DropDownBox ddbAssetType = this.FindControl("ddbAssetType") as DropDownBox;
				if (ddbAssetType != null)
				{
					DropDownItem item = new DropDownItem("", "1", "");
					ddbAssetType.Items.Add(item);
					ddbAssetType.DefaultValue = "1";
				}
				
			}
			catch (Exception ex)
			{
				// Exceptions are shown to the user and not rethrown, so the caller gets the result
				// as it stood before the failure.
				OpenErrorBox(ex);
			}
			return result;
		}
		#endregion

		#region Client Methods

		/// <summary>
		/// Initialize the view
		/// </summary>
		public override Welririx.Core.Result InitView()
		{
			Result result = Result.Success;
			string sPagePath = PagePath + m_PAGE_CREATE;
			
			result = SetViewPage(sPagePath);
			return result;
		}

		/// <summary>
		/// Initializes the view depending on the key of the current record that is clicked.
		/// </summary>
		/// <param name="RecalRiskKey">The key of the recalculate risk record</param>
		/// <returns>Result of performing the action</returns>
		public Result InitView(int RecalRiskKey)
		{
			Result result = Result.Success;
			IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

			if(recalc != null)
			{
				recalc.RecalculateRiskKey = RecalRiskKey ;			
				result += recalc.LoadByKey();
				if(result.IsSuccess)
				{
					IRecalculateRiskCriteriaCollection critCol = recalc.RecalculateRiskCriterias;
					if(critCol != null)
					{
						foreach(IRecalculateRiskCriteria crit in critCol)
						{
							Int32 criteriaKey = crit.RecalculateRiskCriteriaKey ;
						}
					}
					string sPagePath = PagePath + m_PAGE_CREATE;
					result = SetViewPage(sPagePath);
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes an item off the grid
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public virtual Result DeleteItemOnGrid()
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
					OnMethodChanged(recalc.SelectionType.ToString());
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Adds a new item to the grid
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public virtual Result NewItemOnGrid()
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					// Each selection type opens its own lookup with a matching Add callback; any
					// other type opens nothing.
					switch(recalc.SelectionType)
					{
						case RiskCalculationType.Asset:
							// The asset lookup callback receives only the first returned item,
							// which AddRecalRiskAssets expects to be a GridState.
							result += this.CallChildApplet("Welririx.AssetManagement.AssetLookupApplet", new EventDelegate(items => AddRecalRiskAssets(items[0])), true, true);
							break;
						case RiskCalculationType.AssetGroup:
							result += this.CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet", new EventDelegate(AddRecalRiskAssetGroups), true, true);
							break;
						case RiskCalculationType.AssetType:
							result += this.CallChildApplet("Welririx.AssetManagement.AssetTypePopupApplet", new EventDelegate(AddRecalRiskAssetType));
							break;
						case RiskCalculationType.RiskEventType:
							result += this.CallChildApplet("Welririx.AssetManagement.Risk.Mgmt.RiskEventTypeLookupApplet", new EventDelegate(AddRecalRiskEventTypes), true, true, "Welririx.AssetManagement.Risk.Mgmt.RiskEventType", "RiskEventType", -1, "Select Risk Event Type", 0, 0, 0);
							break;
						case RiskCalculationType.RiskSummaryGroup:
							result += this.CallChildApplet("Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupLookupApplet", new EventDelegate(AddRecalRiskSummaryGroups), true, true, "Welririx.AssetManagement.Risk.Mgmt.SummaryGroup", "SummaryGroup", -1, "Select Risk Summary Group", 0, 0, 0);
							break;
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
		/// Fires when page is closed, used to clean up the stateful applet
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public Result OnClosePage()
		{
			Result result = Result.Success;
			try
			{
				CleanUpStateSettings();
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}	
			return result;
		}

		/// <summary>
		/// Begins the process of recalculating risk by first validating that the correct criteria has been entered
		/// and then creating a task to be put in the Task Manager.
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public Result OnBeginRecalculateRisk()
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					// Validation and saving come before scheduling because the task name and
					// condition use RecalculateRiskKey. An unloaded component is added and a
					// loaded one updated.
					result += recalc.ValidateData();
					if(!result.IsSuccess)
						return result;

					if(!recalc.IsLoaded)
					{
						result += recalc.Add();
						if(!result.IsSuccess)
							return result;
					}
					else
					{
						result += recalc.Update();
						if(!result.IsSuccess)
							return result;
					}
					// The view is closed before the task is created, so a scheduling failure is
					// returned after the page is already closed.
					this.CloseView();
					result += this.CreateAndScheduleTask(recalc);
					if(!result.IsSuccess)
						return result;
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Recalculates the Risk for the selected criteria.
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public Result OnRecalculateRiskNow()
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					result += recalc.ValidateData();
					if(!result.IsSuccess)
						return result;

					if(!recalc.IsLoaded)
					{
						result += recalc.Add();
						if(!result.IsSuccess)
							return result;
					}
					else
					{
						result += recalc.Update();
						if(!result.IsSuccess)
							return result;
					}

					// The flag is cleared because this calculation runs now, in the request, not
					// through the Task Manager.
					recalc.IsScheduled = false;
					// The summary below is built and shown even when CalculateRisk reports a
					// failure, since its result is not checked first.
					result += recalc.CalculateRisk();

					string strOutput = null;
	                
					strOutput ="Finished calculating Risk:" ;
	                    
					strOutput += "\n  Assets" ;
					strOutput += "\n         Total: " + recalc.AssetTotalCount.ToString();
					strOutput += "\t    Successful: " + recalc.AssetSuccessCount.ToString();
					strOutput += "\n        Failed: " + recalc.AssetFailCount.ToString();
					strOutput += "\t       Skipped: " + recalc.AssetSkippedCount.ToString();
					
					strOutput += "\n  Events" ;
					strOutput += "\n         Total: " + recalc.EventTotalCount.ToString();
					strOutput += "\t    Successful: " + recalc.EventSuccessCount.ToString();
					strOutput += "\n        Failed: " + recalc.EventFailCount.ToString();
					strOutput += "\t       Skipped: " + recalc.EventSkippedCount.ToString();
					strOutput += "\n         Added: " + recalc.EventAddedCount.ToString();
					strOutput += "\t       Updated: " + recalc.EventUpdatedCount.ToString();

					result += this.OpenMessageBox(strOutput);
					if(!result.IsSuccess)
						return result;
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Loads the grid with the criterias that will be used in determining recalculation of the risk
		/// </summary>
		public Result OnLoadGrid()
		{
			Result result = Result.Success;
			IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
			if(recalc != null)
			{
				GridState gridState = this.GetControlValue("gCriteria") as GridState;
				DataTable gridData = new DataTable();
				RiskCalculationType type = recalc.SelectionType;

				// Column order must match the object arrays added below, since rows are added by
				// position.
				gridData.Columns.Add("gcRecalRiskCritKey", typeof(int));
				gridData.Columns.Add("gcKey", typeof(int));
				gridData.Columns.Add("gcName", typeof(string));
				gridData.Columns.Add("gcDesc", typeof(string));

				// The table is rebuilt from the whole criteria collection on each call. Each
				// criterion is read through the member for the current SelectionType, and criteria
				// whose key there is 0 or 1 are left out.
				foreach(IRecalculateRiskCriteria criteria in recalc.RecalculateRiskCriterias)
				{
					switch(type)
					{
						case RiskCalculationType.Asset:
							if(criteria.Asset.AssetKey != 0 && criteria.Asset.AssetKey != 1)
							{
								gridData.Rows.Add(new object[]{criteria.RecalculateRiskCriteriaKey, criteria.Asset.AssetKey, criteria.Asset.ID, criteria.Asset.UnitDesc});
							}
							break;
						case RiskCalculationType.AssetGroup:
							if(criteria.AssetGroup.GroupKey != 0 && criteria.AssetGroup.GroupKey != 1)
							{
								gridData.Rows.Add(new object[]{criteria.RecalculateRiskCriteriaKey, criteria.AssetGroup.GroupKey, criteria.AssetGroup.AssetGroupID, criteria.AssetGroup.Description});
							}
							break;
						case RiskCalculationType.AssetType:
							if(criteria.AssetType.AssetType != 0 && criteria.AssetType.AssetType != 1)
							{
								gridData.Rows.Add(new object[]{criteria.RecalculateRiskCriteriaKey, criteria.AssetType.AssetType, criteria.AssetType.ComponentTypeCode, criteria.AssetType.Description});
							}
							break;
						case RiskCalculationType.RiskEventType:
							if(criteria.RiskEventType.RiskEventTypeKey != 0 && criteria.RiskEventType.RiskEventTypeKey != 1)
							{
								gridData.Rows.Add(new object[]{criteria.RecalculateRiskCriteriaKey,criteria.RiskEventType.RiskEventTypeKey, criteria.RiskEventType.FailureDefinition, ""});
							}
							break;
						case RiskCalculationType.RiskSummaryGroup:
							if(criteria.SummaryGroup.SummaryGroupKey != 0 && criteria.SummaryGroup.SummaryGroupKey != 1)
							{
								gridData.Rows.Add(new object[]{criteria.RecalculateRiskCriteriaKey,criteria.SummaryGroup.SummaryGroupKey, criteria.SummaryGroup.Name, criteria.SummaryGroup.Description});
							}
							break;
					}
				}

				// Without posted grid state the data is bound straight to the control; otherwise
				// the posted state is cleared first so rows are not doubled.
				if(gridState == null)
				{
					Grid grid = (Grid)this.FindControl("gCriteria");
					if(grid != null)
						grid.AddData(gridData, false);
				}
				else
				{
					gridState.ClearData();
					gridState.AddData(gridData, false);
				}
			}

			return result;
		}

		/// <summary>
		/// On method changed, based on which DropDownBox was changed, this method will take care of load and setup
		/// the grid with the correct fields
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public Result OnMethodChanged()
		{
			Result result = Result.Success;
			IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
			if(recalc != null)
				result += this.OnMethodChanged(recalc.SelectionType.ToString());
			return result;
		}

		/// <summary>
		/// On method changed, based on which DropDownBox was changed, this method will take care of load and setup
		/// the grid with the correct fields
		/// </summary>
		/// <returns>Result of performing the action</returns>
		public Result OnMethodChanged(string sMethod)
		{
			// The grid is rebuilt from the component's current SelectionType.
			Result result = Result.Success;
			result += OnLoadGrid();
			return result;
		}

		/// <summary>
		/// Adds an item to the grid
		/// </summary>
		/// <param name="items">the asset group keys to be added</param>
		/// <returns>Result of performing the action</returns>
		public Result AddRecalRiskAssetGroups(params Object[] items)
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					int nRecalCriteriaCount = recalc.RecalculateRiskCriterias.Count;
					IRecalculateRiskCriteria newCriteria;
					foreach (object assetGroup in items)
					{
						// Keys already in the collection are skipped, so selecting the same group
						// twice adds it once.
						if(this.CheckForAssetGroupDuplicate(recalc, Converter.CastToInt(assetGroup)))
						{
							newCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", this.CurrentUser.UserInfo);
							if(assetGroup != null && newCriteria.AssetGroup != null)
							{
								// New criteria get a key one above the current maximum so keys
								// stay unique within this recalculation.
								newCriteria.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
								newCriteria.AssetGroup.GroupKey = Converter.CastToInt(assetGroup);
								recalc.RecalculateRiskCriterias.Add(newCriteria);
							}
						}
					}
					result += OnLoadGrid();
				}
			}
			catch (Exception ex)
			{
				// Exceptions are shown as full text in a message box, and Success is still
				// returned.
				OpenMessageBox(ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Adds an item to the grid
		/// </summary>
		/// <param name="oItem">the grid state holding the selected assets</param>
		/// <returns>Result of performing the action</returns>
		public Result AddRecalRiskAssets(Object oItem)
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					int nRecalCriteriaCount = recalc.RecalculateRiskCriterias.Count;
					IRecalculateRiskCriteria newCriteria;
					// Only a GridState is accepted, matched by full type name; anything else adds
					// nothing and the grid is not reloaded.
					if(oItem != null && oItem.GetType().FullName == "Welririx.UI.Web.Controls.GridState")				
					{
						GridState gridState = (GridState) oItem;
						foreach (GridState.GridRow row in gridState.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								// Any cell in a selected row whose binding ends in "AssetKey"
								// supplies an asset key, and duplicates are skipped.
								if(cell.Column.Bind.ToString().EndsWith("AssetKey"))
								{
									if(this.CheckForAssetDuplicate(recalc, Converter.CastToInt(cell.Value)))
									{
										newCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", this.CurrentUser.UserInfo);
										newCriteria.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
										newCriteria.Asset.AssetKey = Converter.CastToInt(cell.Value);
										recalc.RecalculateRiskCriterias.Add(newCriteria);
									}
								}
							}
						}
						result += OnLoadGrid();
					}
				}
			}
			catch (Exception ex)
			{
				OpenMessageBox(ex.ToString());
			}
			return result;
		}

		public Result AddRecalRiskAssetType(Object[] parameters)
		{
			Result result = Result.Success;

			IRecalculateRisk recalc = (IRecalculateRisk)this.CompList.GetByID(m_RECALCULATERISK);

			if(recalc != null && parameters != null && parameters.Length > 0 && parameters[0] is GridState)
			{
				GridState gridState = (GridState) parameters[0];
				if(gridState != null)
				{
					if(gridState.SelectedRows.Count > 0)
					{
						// Only the first selected row is used; its "AssetType" cell gives the key.
						int assetType = Converter.CastToInt(gridState.SelectedRows[0].Cells.GetByInternalColumnID("AssetType").Value);

						if(this.CheckForAssetTypeDuplicate(recalc, assetType))
						{
							IRecalculateRiskCriteria newCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", this.CurrentUser.UserInfo);

							// Asset types of zero or less are not added, but the grid is still
							// reloaded.
							if(assetType > 0 && newCriteria.AssetType != null)
							{
								newCriteria.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
								newCriteria.AssetType.AssetType = assetType;
								recalc.RecalculateRiskCriterias.Add(newCriteria);
							}
						}

						result += OnLoadGrid();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Adds an item to the grid
		/// </summary>
		/// <param name="items">the risk event type keys to be added</param>
		/// <returns>Result of performing the action</returns>
		public Result AddRecalRiskEventTypes(params Object[] items)
		{
			Result result = Result.Success;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					int nRecalCriteriaCount = recalc.RecalculateRiskCriterias.Count;
					IRecalculateRiskCriteria newCriteria;
					foreach (object eventType in items)
					{
						if(this.CheckForEventTypeDuplicate(recalc, Converter.CastToInt(eventType)))
						{
							newCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", this.CurrentUser.UserInfo);
							if(eventType != null && newCriteria.AssetGroup != null)
							{
								newCriteria.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
								newCriteria.RiskEventType.RiskEventTypeKey = Converter.CastToInt(eventType);
								recalc.RecalculateRiskCriterias.Add(newCriteria);								
							}
						}
					}
					result += OnLoadGrid();
				}
			}
			catch (Exception ex)
			{
				OpenMessageBox(ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Adds an item to the grid
		/// </summary>
		/// <param name="items">the summary group keys to be added</param>
		/// <returns>Result of performing the action</returns>
		public Result AddRecalRiskSummaryGroups(params Object[] items)
		{
			Result result = Result.Success;
			bool historyCheck = false;
			try
			{
				IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);
				if(recalc != null)
				{
					int nRecalCriteriaCount = recalc.RecalculateRiskCriterias.Count;
					IRecalculateRiskCriteria newCriteria;
					foreach (object summaryGroup in items)
					{
						if(this.CheckForSummaryGroupDuplicate(recalc, Converter.CastToInt(summaryGroup)))
						{
							// A summary group is added only when it loads and its risk history key
							// is 1. Otherwise it is skipped, and one message is shown after the
							// loop however many were skipped.
							if(CheckForSummaryGroupHistories(Converter.CastToInt(summaryGroup)))
							{
								newCriteria = (IRecalculateRiskCriteria)ServerApplication.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskCriteria", this.CurrentUser.UserInfo);
								if(summaryGroup != null && newCriteria.AssetGroup != null)
								{
									newCriteria.RecalculateRiskCriteriaKey = GetNextCriteriaKey();
									newCriteria.SummaryGroup.SummaryGroupKey = Converter.CastToInt(summaryGroup);
									recalc.RecalculateRiskCriterias.Add(newCriteria);
								}
							}
							else
								historyCheck = true;
						}
					}
					result += OnLoadGrid();
				}
				if(historyCheck)
				{
					string message = "RecalcRiskOnHistSummGrpError";
					this.OpenMessageBox(this.LoadLocalString(message, message));
				}

			}
			catch (Exception ex)
			{
				OpenMessageBox(ex.ToString());
			}
			return result;
		}
		#endregion

		#region Cleanup and Helper Methods
		/// <summary>
		/// Handle the cleanup - occurs in Releasing status.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			try
			{
				// A cleanup failure is reported in a message box and not rethrown, so closing the
				// page still completes.
				base.CleanUpStateSettings();
			}
			catch (Exception ex)
			{
				string message = ServerApplication.Strings.LoadLocalString("PageCleanupFail",this);
				OpenMessageBox(message + " " + ex.ToString());
			}
		}

		/// <summary>
		/// Used to check if the new Asset Group to be added already is in the collection
		/// </summary>
		/// <param name="oRecalRisk">Recalculate Risk Component that contains the already added criteria</param>
		/// <param name="AddingAssetGroupKey">New asset group key to check if it is valid</param>
		/// <returns>True if no duplicates, False if duplicates are found</returns>
		private bool CheckForAssetGroupDuplicate(IRecalculateRisk oRecalRisk, int AddingAssetGroupKey)
		{
			// Returns true when the key is absent, including on an empty collection.
			bool returnFlag = true;

			foreach(IRecalculateRiskCriteria oRecalRiskCriteria in oRecalRisk.RecalculateRiskCriterias)
			{
				if(oRecalRiskCriteria.AssetGroup.GroupKey == AddingAssetGroupKey)
				{
					returnFlag = false;
					break;
				}
			}

			return returnFlag;
		}

		/// <summary>
		/// Used to check if the new Asset to be added already is in the collection
		/// </summary>
		/// <param name="oRecalRisk">Recalculate Risk Component that contains the already added criteria</param>
		/// <param name="AddingAssetKey">New Asset key to check if it is valid</param>
		/// <returns>True if no duplicates, False if duplicates are found</returns>
		private bool CheckForAssetDuplicate(IRecalculateRisk oRecalRisk, int AddingAssetKey)
		{
			bool returnFlag = true;

			foreach(IRecalculateRiskCriteria oRecalRiskCriteria in oRecalRisk.RecalculateRiskCriterias)
			{
				if(oRecalRiskCriteria.Asset.AssetKey == AddingAssetKey)
				{
					returnFlag = false;
					break;
				}
			}

			return returnFlag;
		}

		private bool CheckForAssetTypeDuplicate(IRecalculateRisk oRecalRisk, int AddingAssetType)
		{
			bool returnFlag = true;

			foreach(IRecalculateRiskCriteria oRecalRiskCriteria in oRecalRisk.RecalculateRiskCriterias)
			{
				if(oRecalRiskCriteria.AssetType.AssetType == AddingAssetType)
				{
					returnFlag = false;
					break;
				}
			}

			return returnFlag;
		}

		/// <summary>
		/// Used to check if the new EventType to be added already is in the collection
		/// </summary>
		/// <param name="oRecalRisk">Recalculate Risk Component that contains the already added criteria</param>
		/// <param name="AddingEventTypeKey">New EventType key to check if it is valid</param>
		/// <returns>True if no duplicates, False if duplicates are found</returns>
		private bool CheckForEventTypeDuplicate(IRecalculateRisk oRecalRisk, int AddingEventTypeKey)
		{
			bool returnFlag = true;

			foreach(IRecalculateRiskCriteria oRecalRiskCriteria in oRecalRisk.RecalculateRiskCriterias)
			{
				if(oRecalRiskCriteria.RiskEventType.RiskEventTypeKey == AddingEventTypeKey)
				{
					returnFlag = false;
					break;
				}
			}

			return returnFlag;
		}

		/// <summary>
		/// Used to check if the new SummaryGroup to be added already is in the collection
		/// </summary>
		/// <param name="oRecalRisk">Recalculate Risk Component that contains the already added criteria</param>
		/// <param name="AddingSummaryGroupKey">New SummaryGroup key to check if it is valid</param>
		/// <returns>True if no duplicates, False if duplicates are found</returns>
		private bool CheckForSummaryGroupDuplicate(IRecalculateRisk oRecalRisk, int AddingSummaryGroupKey)
		{
			bool returnFlag = true;

			foreach(IRecalculateRiskCriteria oRecalRiskCriteria in oRecalRisk.RecalculateRiskCriterias)
			{
				if(oRecalRiskCriteria.SummaryGroup.SummaryGroupKey == AddingSummaryGroupKey)
				{
					returnFlag = false;
					break;
				}
			}

			return returnFlag;
		}

		private bool CheckForSummaryGroupHistories(int AddingSummaryGroupKey)
		{
			// Stays false when the component cannot be created or the load fails.
			bool returnFlag = false;
			Result result = null;

			ISummaryGroup oSummGroup = (ISummaryGroup)this.NewComponent("Welririx.AssetManagement.Risk.Mgmt.SummaryGroup");
			if(oSummGroup != null)
			{
				oSummGroup.SummaryGroupKey = AddingSummaryGroupKey;
				result = oSummGroup.LoadByKey();
				if(result.IsSuccess)
				{
					if(oSummGroup.RiskHistory.RiskHistoryKey == 1)
						returnFlag = true;
				}
			}
			return returnFlag;
		}

		/// <summary>
		/// Creates a new task through the Task Manager using the information retrieved off the page
		/// </summary>
		/// <param name="oRecalc">Recalculate Risk Component the task is created for</param>
		/// <returns>Result of performing the action</returns>
		private Result CreateAndScheduleTask(IRecalculateRisk oRecalc)
		{
			Result result = Result.Success;
			
			ISchedule newSchedule = (ISchedule)this.NewComponent("Welririx.Core.BatchProcessing.Schedule");
			// Without a default batch server an error result with code 100 is returned and no
			// task, time schedule or schedule is added.
			IServer server = BatchManagerConfig.GetDefaultServer(this.CurrentUser);
			if(server == null)
			{
				string message = ServerApplication.Strings.LoadLocalString("NoBatchManagerServer",this);
				result += new Result(this, 100, ResultSeverity.ERROR, message);
				return result;
			}

			newSchedule.Server = server;

			// The recalculation key goes into both the task name and the condition; the condition
			// is how the batch run finds the record.
			newSchedule.Task.TaskName = "Recalculate Risk - " + oRecalc.RecalculateRiskKey.ToString();
			newSchedule.Task.TaskType = "1";
			newSchedule.Task.Moniker = m_COMPONENT;
			newSchedule.Task.Condition	= oRecalc.RecalculateRiskKey.ToString();
			newSchedule.Task.UccappletName = "Welririx.AssetManagement.Risk.Mgmt.RecalculateRiskTaskManagerApplet";

			// Each step runs only if all earlier ones succeeded: task, then a one-time schedule
			// starting now, then the queued schedule.
			result += newSchedule.Task.Add();
			
			if(result.IsSuccess)
			{
				newSchedule.TimeSchedule.StartingDate = DateTime.Now;
				newSchedule.TimeSchedule.ScheduleType = TimeScheduleType.OneTime;
				result += newSchedule.TimeSchedule.Add();
			}
		
			if(result.IsSuccess)
			{
				newSchedule.ScheduleStatus = BatchScheduleStatus.Queued;
				result += newSchedule.Add();
			}

			if(result.IsSuccess)
			{
				// The schedule is handed to the batch manager only after all three records are
				// added, and then the status applet is opened for that task and server.
				BatchManagerProxy.EnqueueWelririxBatchTask(newSchedule);
				result += this.CallChildApplet("Welririx.Core.BatchProcessing.BatchManagerStatusApplet", null, newSchedule.Task.TaskKey, newSchedule.Server.ServerKey, true);
			}
			return result;
		}

		/// <summary>
		/// Get the next possible CriteriaKey for this recalculate risk
		/// </summary>
		private int GetNextCriteriaKey()
		{
			// Keys are the current maximum plus one. With keys 3 and 7 it returns 8, on an empty
			// collection 1, and without a component 0.
			int nKey = 0;
			IRecalculateRisk recalc = (IRecalculateRisk)CompList.GetByID(m_RECALCULATERISK);

			if(recalc != null)
			{
				foreach(IRecalculateRiskCriteria crit in recalc.RecalculateRiskCriterias)
				{
					if(crit.RecalculateRiskCriteriaKey > nKey)
						nKey = crit.RecalculateRiskCriteriaKey;
				}
				nKey++;
			}
			return nKey;
		}
		#endregion
	}	
}
