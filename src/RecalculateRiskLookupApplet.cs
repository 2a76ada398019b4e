using System;
using System.Collections;
using Welririx.Search;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    ///		This class provides the behaviour 
    ///		for the search and results layout (RecalculateRisk_Lookup.ascx)
    /// </summary>
    public class RecalculateRiskLookupApplet : SearchApplet
    {
        protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk";

        #region "View Variables"
        protected const string _PAGE_LOOKUP = "/RiskEvent/RecalculateRisk_Lookup.ascx";
        #endregion "View Variables"


        /// <summary>
		/// This method initializes the view
		/// </summary>
		/// <returns>A Result object.</returns>
		public override Result InitView()
		{
            if (this.ParentDelegate == null)
            {
                return InitView(false, this.PagePath + _PAGE_LOOKUP);
            }
            else
            {
                return InitView(true, false, this.PagePath + _PAGE_LOOKUP);
            }
		}

        /// <summary>
        /// Performs setup that is dependent upon the logon event.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {

            Result theResult = Result.Success;

            if (this.ParentDelegate == null)
            {
                // Standalone there is no caller to return keys to and OnSelect returns at once, so
                // the Select button is hidden.
                NavigationBar theNav = FindControl("NavBar") as NavigationBar;
                Button theSelectButton = theNav.FindControl("btnSelect") as Button;
                if (theSelectButton != null)
                    theSelectButton.Visible = false;
            }
            else
            {
                NavigationBar theNav = FindControl("NavBar") as NavigationBar;
                Grid theResultsGrid = FindControl("gRecalculateRisk") as Grid;
                if (theResultsGrid != null)
                {
                    // As a child lookup several rows may be picked, and OnSelect returns all of
                    // them. Zoom actions are cleared on every column in this mode.
                    theResultsGrid.MultiSelect = true;
                    //iterate thru the columns
                    //and remove any zoom actions
                    foreach (GridColumn theColumn in theResultsGrid.Columns)
                    {
                        if (theColumn.Zoom != null)
                            theColumn.Zoom = string.Empty;
                    }
                }
            }
            theResult += base.InitialLoad();
            return theResult;
        }


        protected override Result SetDefaultValues()
        {
            Result theResult = base.SetDefaultValues();

            IComponentList theCompList = CompList;

            return theResult;
        }


        /// <summary>
        /// Clears the form to empty values.
        /// </summary>
        /// <returns>SUCCESS if values are cleared, FAILURE otherwise.</returns>
        public override Result ClearForm()
        {
            Result theResult = Result.Success;

            theResult += base.ClearForm();

            return theResult;
        }

        /// <summary>
        /// Sends request to delete the given Risc from the database.
        /// </summary>
        /// <param name="vals">Arguments passed as vals instead of args comes from the messagebox.</param>
        /// <returns>SUCCESS if it can delete the given Risc, FAILURE otherwise.</returns>
        public Result DeleteRecalculateRisk(params Object[] vals)
        {
            Result theResult = Result.Success;

            // Called back by the confirmation box with the pressed button as vals[0]. Any button
            // other than OK, or no argument, leaves the record untouched and returns Success.
            if ((vals.Length > 0) && (vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.OK.ToString()))
            {
                GridState theState = (GridState)this.GetControlValueContaining("gRecalculateRisk");
                if (theState != null)
                {
                    // Only the grid's single SelectedKey is deleted, even when several rows are
                    // selected.
                    int recalcKeyToDelete = Converter.CastToInt(theState.SelectedKey);

                    //get the RiscKey to delete
                    IRecalculateRisk theRecalcToDelete = (IRecalculateRisk)NewComponent(_COMPONENT);
                    if (theRecalcToDelete != null)
                    {
                        theRecalcToDelete.RecalculateRiskKey = recalcKeyToDelete;

                        //check if it exists, then delete it
                        theResult = theRecalcToDelete.LoadByKey();

                        // A record that no longer exists is not deleted, and the load result is
                        // what gets returned.
                        if (theResult.IsSuccess && (!theResult.IsNoDataFound))
                        {
                            theResult = theRecalcToDelete.Delete();

                            if (theResult.IsSuccess)
                            {
                                this.OpenMessageBox(ServerApplication.Strings.LoadLocalString("RecalculateRiskDeletedSuccessfully", this));
                                // The search is rerun and the grid state refreshed so the deleted
                                // row leaves the results.
                                theResult += this.PerformSearch();
                                theState.Refresh(true);
                            }
                        }
                    }
                }
            }

            return theResult;
        }
        
        /// <summary>
        /// This method opens a message box asking for confirmation of deletion
        /// of the selected Risc.
        /// </summary>
        /// <returns>Result.Success.</returns>
        public Result OnDeleteRecalculateRisk()
        {
            Result theResult = Result.Success;

            GridState theGridState = (GridState)this.GetControlValueContaining("gRecalculateRisk");

            if (theGridState != null)
            {
                // With no row selected the user is only asked to select one. Otherwise deletion
                // waits for confirmation through DeleteRecalculateRisk.
                if (theGridState.SelectedRows.Count == 0)
                {
                    this.OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectRecalculateRiskToDelete", this));
                }
                else
                {
                    this.OpenMessageBox(ServerApplication.Strings.LoadLocalString("ConfirmRecalculateRiskDelete", this),
                       CmdShowMessageBox.MessageBoxType.OkCancel,
                       new EventDelegate(this.DeleteRecalculateRisk),
                       CmdShowMessageBox.MessageBoxButton.OK);
                }
            }

            return theResult;
        }

        /// <summary>
        /// This event was wired to the Select button.
        /// </summary>
        /// <returns>The result of closing the lookup with the selected keys.</returns>
        public Result OnSelect()
        {
            Result theResult = Result.Success;
            try
            {
                if (ParentDelegate == null)
                {
                    return theResult;
                }

                ArrayList theRiskIdList = new ArrayList();

                GridState theGridState = this.GetControlValue(this.GetDecoratedName("gRecalculateRisk")) as GridState;

                // With no selected row nothing happens, the modal view stays open and Success is
                // returned.
                if ((theGridState != null) && (theGridState.SelectedKey != null))
                {
                    foreach (GridState.GridRow theRow in theGridState.SelectedRows)
                    {
                        // Keys come from each selected row's RecalculateRiskKey cell, in
                        // SelectedRows order, and reach the caller as an object array.
                        theRiskIdList.Add(theRow.Cells["RecalculateRiskKey"].Value);
                    }
                    theResult = CloseModalView(theRiskIdList.ToArray());
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are shown in an error box rather than propagated.
                OpenErrorBox(e);
            }
            return theResult;
        }
    }
}
