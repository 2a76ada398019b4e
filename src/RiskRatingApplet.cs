using System;
using System.Text;

using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// This class provides the behaviour to the RiskRatingConfig.aspx
    /// </summary>
    public class RiskRatingApplet : Welririx.UI.Web.VisualApplet
    {
        #region Static Variables
        protected const string _RISKRATING = "RiskRating";
        protected const string _RISKRATINGS = "RiskRatingCollection";

        protected const string _COMPONENT_RISKRATING = "Welririx.AssetManagement.Risk.Mgmt.RiskRating";
        protected const string _COMPONENT_RISKRATINGS = "Welririx.AssetManagement.Risk.Mgmt.RiskRatingCollection";

        #region "View Variables"
        protected const string _PAGE = "/Configuration/RiskRatingConfig.aspx";
        #endregion "View Variables"

        #endregion

        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <returns>A Result.</returns>
        protected override Result SetDefaultValues()
        {
            Result theResult = base.SetDefaultValues();

            if (null != CompList)
            {
                //as the NC and the results page need to interact
                //with different collection objects,
                //we need to create the collections ourselves
                //rather than leaving it to create them in the
                //results page.
                IRiskRatingCollection theRiskRatings = (IRiskRatingCollection) NewComponent(_COMPONENT_RISKRATINGS);
                if (null != theRiskRatings)
                {
                    // Paging is off, so the whole list loads at once, capped by the system-wide
                    // unpaged lookup limit.
                    theRiskRatings.AutoPage = false;
                    theRiskRatings.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;
                    CompList.Add(theRiskRatings, _RISKRATINGS);
                }

                // A separate single-rating component used by the save handler; the collection
                // above serves the grid and the delete handler.
                IRiskRating theRiskRating = (IRiskRating) NewComponent(_COMPONENT_RISKRATING);
                if (null != theRiskRating)
                {
                    CompList.Add(theRiskRating, _RISKRATING);
                }
            }

            return theResult;
        }

		/// <summary>
		/// This method initializes the view
		/// </summary>
		/// <returns>A Result object.</returns>
		public override Result InitView()
		{
            Result theResult = Result.Success;
            theResult += base.InitView();

            if (theResult.IsSuccess)
            {
                theResult += SetViewPage(this.PagePath + _PAGE);
            }

			return theResult;
		}

        /// <summary>
        /// This method offers the applet an opportunity to set up its initial values
        /// </summary>
        /// <returns>A Result object.</returns>
        protected override Result InitialLoad()
        {
            Result theResult = Result.Success;

            try
            {
                IRiskRatingCollection theRiskRatingCollection = (IRiskRatingCollection) CompList.GetByID(_RISKRATINGS);
                // Loads only when the collection is empty, so a repeated initial load keeps rows
                // already loaded.
                if ((theRiskRatingCollection != null) && (theRiskRatingCollection.Count == 0))
                {
                    theResult += theRiskRatingCollection.Load();
                }

                theResult += base.InitialLoad();
            }
            catch (Exception anException)
            {
                OpenErrorBox(anException);
            }

            return theResult;
        }

        /// <summary>
        /// Additional state elements of an applet can be destroyed through the
        /// overloading of this method so long as the overload ensures that the base()
        /// method is called as well to destroy the default state.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the "CurrentPage" value that OnSaveRiskRating stores, after the base state
            // has been cleared.
            ClearStateValue("CurrentPage");
        }

        /// <summary>
        /// This method closes the page.
        /// </summary>
        /// <returns>A Result.</returns>
        public Result Close()
        {
            Result theResult = Result.Success;
            this.IsClean = true;
            theResult = this.CloseView();
            return theResult;
        }

        /// <summary>
        /// This method saves the risk rating.
        /// </summary>
        /// <returns>A Result.</returns>
        public Result OnSaveRiskRating()
        {
            Result theResult = Result.Success;
            bool isValid = true;
            IRiskRating theRiskRating = (IRiskRating)CompList.GetByID(_RISKRATING);

            if (null != theRiskRating)
            {
                // Nothing is saved when any page control fails validation, and the result then
                // stays Success.
                if (!this.ValidatePageControls())
                {
                    isValid = false;
                }

                if (isValid)
                {
                    // Set before Add so the rating's child collections are written in the same
                    // call.
                    theRiskRating.ProcessCollectionsRecursively = true;
                    theResult = theRiskRating.Add();

                    if (theResult.IsSuccess)
                    {
                        // The current page is recorded and the configuration page shown again only
                        // after a successful add.
                        SaveStateValue("CurrentPage", "RiskRating.aspx");
                        theResult += SetViewPage(this.PagePath + _PAGE);
                    }
                }
            }

            return theResult;
        }

        /// <summary>
        /// Deletes the selected Risk Ratings
        /// </summary>
        /// <returns></returns>
        public Result OnRiskRatingDeleted()
        {
            Result theResult = Result.Success;
            GridState gridState = (GridState)this.GetControlValueContaining("gRiskRating");

            IRiskRatingCollection deletableRiskRatings = (IRiskRatingCollection)CompList.GetByID(_RISKRATINGS);

            string validationMsg = LoadLocalString("ConstraintViolationMessage");
            StringBuilder validationString = new StringBuilder(validationMsg);
            validationString.AppendLine();

            //validate the constraint
            bool badDelete = false;
            // Each deleted key must be a boxed int, or the cast below throws.
            foreach (object id in gridState.DeletedKeys)
            {
                foreach (IRiskRating deletedRating in deletableRiskRatings)
                {
                    // A rating still referenced by any AssetRiskAverageRiskRating entry blocks
                    // deletion, and its name is added to the message.
                    if ((int)id == deletedRating.RiskRatingKey && deletedRating.AssetRiskAverageRiskRating.Count > 0)
                    {
                        validationString.AppendLine(deletedRating.Name);
                        badDelete = true; //ignore deleting this rating and display an error
                        break;
                    }
                }
            }

            //if the delete is valid  ...
            if (!badDelete)
            {
                // All or nothing: one blocked rating cancels the whole delete, and only the
                // message is shown.
                theResult += DeleteGridRows(gridState);
            }
            else // ... else it is not valid ...
            {
                OpenMessageBox(validationString.ToString());
            }

            gridState.Refresh(true);
            return theResult;
        }
    }
}
