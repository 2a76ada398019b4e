/*
 * Drives the page for creating or editing a risk history record and linking asset groups to it.
 * SetDefaultValues puts a new risk history component into the applet's component list under the ID
 * "RiskHistory", and later calls fetch it back from there by that ID, so that list is the state
 * shared between requests. InitView(int) loads an existing record by key before showing the create
 * page. The save callback validates, then adds or updates, then calls SaveToHistory with the
 * current time. Asset groups arrive through a lookup child applet, whose callback appends keys not
 * yet present as new child rows and refreshes the grid.
 */
using System;

namespace Welririx.AssetManagement.Risk.Mgmt
{

    public class RiskHistoryCreateApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Component type name passed to NewComponent; the instance it creates is stored under
        /// m_RISKHISTORY.
        /// </summary>
        protected const string m_COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskHistory";
        protected const string m_RISKHISTORY = "RiskHistory";
        protected const string m_PAGE_CREATE = "/RiskHistory/RiskHistory_Create.aspx";

        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result _oResult = base.SetDefaultValues();

            // The component is added only when a component list exists; the base defaults are
            // returned either way.
            if (this.CompList != null)
            {
                Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory = (IRiskHistory) base.NewComponent(m_COMPONENT, this.CurrentUser);
                if (_oRiskHistory != null)
                {
                    this.CompList.Add(_oRiskHistory, m_RISKHISTORY);
                }
            }
            return _oResult;
        }

        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                _oResult = base.InitialLoad();

                Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory =
                        (Welririx.AssetManagement.Risk.Mgmt.IRiskHistory)this.CompList.GetByID(m_RISKHISTORY);

            }
            catch (Exception _oException)
            {
                // Exceptions are reported through an error box rather than rethrown, so the caller
                // still receives the result from base loading.
                this.OpenErrorBox(_oException);

            }
            return _oResult;
        }

        //****************************************
        //InitView method is called to setup for the creating view page
        //call the view page wich the applet will be presented to the client
        //****************************************

        public override Welririx.Core.Result InitView()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;
            // Both new and existing records use the same create page; this overload shows it
            // without loading anything.
            string strPath = base.PagePath + m_PAGE_CREATE;
            _oResult = base.SetViewPage(strPath);
            return _oResult;
        }

        //****************************************
        //Set the Risk History key to Risk History object
        //to be called by initview
        //****************************************
        public Welririx.Core.Result InitView(int RiskHistoryKey)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;
            Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory =
                (Welririx.AssetManagement.Risk.Mgmt.IRiskHistory)this.CompList.GetByID(m_RISKHISTORY);

            if (_oRiskHistory != null)
            {
                // The key is set on the stored component before LoadByKey, so the load works on
                // the instance kept in the component list, which the save callback later reads.
                _oRiskHistory.RiskHistoryKey = RiskHistoryKey;

                _oResult += _oRiskHistory.LoadByKey();

                // If the load fails, the view page is not set and the failing result is returned;
                // a null component returns success without setting any view.
                if (_oResult.IsSuccess)
                {
                    Welririx.AssetManagement.Risk.Mgmt.IRiskHistoryAssetGroupCollection _riskHistoryAssetGroupCollection = _oRiskHistory.AssetGroups;

                    if (_riskHistoryAssetGroupCollection != null)
                    {

                        foreach (IRiskHistoryAssetGroup _oRiskHistoryAssetGroup in _riskHistoryAssetGroupCollection)
                        {
                            int _key = _oRiskHistoryAssetGroup.RiskHistoryAssetGroupKey;

                        }
                    }
                    string strPath = base.PagePath + m_PAGE_CREATE;
                    _oResult = base.SetViewPage(strPath);
                }
            }
            return _oResult;
        }

        /// <summary>
        /// This is the callback for the save button
        /// </summary>
        public Welririx.Core.Result OnSaveRiskHistory()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory
                    = (Welririx.AssetManagement.Risk.Mgmt.IRiskHistory)this.CompList.GetByID(m_RISKHISTORY);

                if (_oRiskHistory != null)
                {
                    // A validation failure returns before any write, so nothing is added, updated
                    // or sent to history.
                    _oResult = _oRiskHistory.ValidateData();
                    if (!_oResult.IsSuccess)
                    {
                        return _oResult;
                    }

                    //check if need to save
                    if (!_oRiskHistory.IsLoaded)
                    {
                        //Save to Add
                        _oResult = _oRiskHistory.Add();

                        // Add's result replaces the validation result, whereas the update branch
                        // combines with it; either way a failed write returns before the history
                        // step.
                        if (!_oResult.IsSuccess)
                        {
                            return _oResult;
                        }
                    }
                    else
                    {
                        //Save to Update
                        _oResult += _oRiskHistory.Update();

                        if (!_oResult.IsSuccess)
                        {
                            return _oResult;
                        }
                    }

                    // After a successful write, CreateHistoryNow records the history with the
                    // current server time; a failure here is returned without going home, even
                    // though the add or update already succeeded.
                    _oResult += CreateHistoryNow(_oRiskHistory);
                    if (!_oResult.IsSuccess)
                    {
                        return _oResult;
                    }

                    if (_oResult.IsSuccess)
                    {
                        // Navigation home is requested before the localized confirmation message
                        // is opened.
                        base.ReturnToHomePage();
                        base.OpenMessageBox(LoadLocalString("RiskHistorySaved", "RiskHistorySaved"));
                    }

                }
            }
            catch (Exception _oException)
            {
                // Exceptions from the component or navigation calls are shown in an error box, and
                // the last assigned result is returned.
                this.OpenErrorBox(_oException);
            }

            return _oResult;

        }

        public virtual Welririx.Core.Result NewItemOnGrid()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                // Opens the asset group lookup as a child applet and registers
                // AddRiskHistoryAssetGroups as its callback, so the keys chosen there flow back
                // into that method.
                _oResult = _oResult + this.CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet", new Welririx.UI.Web.Events.EventDelegate(this.AddRiskHistoryAssetGroups), true, true);
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }
            return _oResult;
        }

        /// <summary>
        /// This is the callback for the close button
        /// </summary>
        public Welririx.Core.Result OnClosePage()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                // Cleanup goes through the override below, which catches its own base failure;
                // _oResult is never reassigned, so closing always reports success.
                this.CleanUpStateSettings();
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }

            return _oResult;
        }

        #region helpers

        /// <summary>
        /// Adds the AssetGroup choosen in the Lookup Applet as item on the Asset Group  Grid.
        /// </summary>
        /// <param name="items">AssetGroup Keys</param>
        public Welririx.Core.Result AddRiskHistoryAssetGroups(params object[] items)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory =
                    (IRiskHistory)this.CompList.GetByID(m_RISKHISTORY);

                if (_oRiskHistory != null)
                {
                    int _iTotalRows = _oRiskHistory.AssetGroups.Count;

                    foreach (object _oKey in items)
                    {
                        // CheckForDuplicate returns true when no existing row carries this group
                        // key; for example, with rows for keys 3 and 7 and items {7, 9}, only 9
                        // gets a new row.
                        if (CheckForDuplicate(_oRiskHistory, Welririx.Core.Converter.CastToInt(_oKey)))
                        {
                            IRiskHistoryAssetGroup _oRiskHistoryAssetGroup;
                            // NewChild creates the row first; the group key is set only when the
                            // incoming item is non-null and the row has an AssetGroup object,
                            // otherwise the new child gets no key.
                            _oRiskHistoryAssetGroup = (IRiskHistoryAssetGroup)_oRiskHistory.AssetGroups.NewChild();
                            if ((_oKey != null) && (_oRiskHistoryAssetGroup.AssetGroup != null))
                            {
                                _oRiskHistoryAssetGroup.AssetGroup.GroupKey = Welririx.Core.Converter.CastToInt(_oKey);
                            }
                        }
                    }

                    // The grid state is read by the plain control name gAssetGroups and refreshed
                    // so the new rows appear; when no grid state is found, the refresh is skipped.
                    Welririx.UI.Web.Controls.GridState _oRiskHistoryAssetGroupGrid
                        = (Welririx.UI.Web.Controls.GridState)this.GetControlValue("gAssetGroups");

                    if (_oRiskHistoryAssetGroupGrid != null)
                    {
                        _oRiskHistoryAssetGroupGrid.Refresh(true);
                    }
                }
            }
            catch (Exception _oException)
            {
                // Here failures are shown as the raw exception text in a message box, and the
                // result stays success.
                this.OpenMessageBox(_oException.ToString());
            }
            return _oResult;
        }

        /// <summary>
        /// A linear scan of the collection: true means the key is absent and may be added, false
        /// means a row already has it. Each row's AssetGroup is dereferenced, so every row is
        /// expected to carry one.
        /// </summary>
        private bool CheckForDuplicate(
            IRiskHistory oRiskHistory,
            int AddingAssetGroupKey)
        {
            bool _Result = true;

            foreach (IRiskHistoryAssetGroup _oRiskHistoryAssetGroup in oRiskHistory.AssetGroups)
            {
                if (_oRiskHistoryAssetGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
                {
                    _Result = false;
                    break;
                }
            }
            return _Result;

        }
        /// <summary>
        /// Wraps base cleanup so that a failure is shown as the localized PageCleanupFail text
        /// followed by the exception, instead of propagating to OnClosePage.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            try
            {
                base.CleanUpStateSettings();
            }
            catch (Exception _oException)
            {
                string sPageCleanupFail = Welririx.Core.ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);

                this.OpenMessageBox(sPageCleanupFail + " " + _oException.ToString());
            }
        }

        private Welririx.Core.Result CreateHistoryNow(IRiskHistory oRiskHistory)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            // DateTime.Now is local server time, so the history timestamp follows the server's
            // clock and time zone.
            _oResult = oRiskHistory.SaveToHistory(DateTime.Now);

            return _oResult;

        }

        /// <summary>
        /// Returns the first control-values key whose text ends with sName, or an empty string when
        /// none does; keys with the same suffix resolve to whichever the dictionary enumerates
        /// first.
        /// </summary>
        private string GetControlName(string sName)
        {
            string _Result = "";
            System.Collections.IDictionaryEnumerator _oEnumerator = this.VContext.ControlValues.GetEnumerator();
            if (_oEnumerator != null)
            {
                while (_oEnumerator.MoveNext())
                {
                    if (_oEnumerator.Key.ToString().EndsWith(sName))
                    {
                        _Result = _oEnumerator.Key.ToString();
                        break;
                    }
                }
            }
            return _Result;
        }

        #endregion

    }

}
