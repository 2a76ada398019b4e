/*
 * Drives the page for creating or editing a risk summary group, its asset groups, and the
 * selection method that decides how the group is built. SetDefaultValues stores a new summary
 * group component in the component list under "SummaryGroup", and later calls fetch it from there.
 * InitialLoad and the method-changed callback enable the risk history edit box only for the
 * UseRiskHistory method. Saving resolves a risk history by name when needed, validates, adds or
 * updates, then calls CreateMatrix on the group. Asset groups are added through the same
 * lookup-and-callback flow as in the risk history applet.
 */
using System;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class RiskSummaryGroupCreateApplet : Welririx.UI.Web.VisualApplet
    {
        protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.SummaryGroup";
        protected const string _SUMMARYGROUP = "SummaryGroup";
        protected const string _PAGE_CREATE = "/RiskSummaryGroup/RiskSummaryGroup_Create.aspx";

        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result _oResult = base.SetDefaultValues();

            if (this.CompList != null)
            {
                // The component is created for the current user and added only when a component
                // list exists.
                Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup = (ISummaryGroup) base.NewComponent(_COMPONENT, this.CurrentUser);
                if (_oSummaryGroup != null)
                {
                    this.CompList.Add(_oSummaryGroup, _SUMMARYGROUP);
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

                Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup =
                        (Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

                // Runs the method handler with the group's current selection type, so the risk
                // history box starts enabled or disabled to match; a missing group throws here,
                // and the error box below reports it.
                OnMethodChanged(_oSummaryGroup.SelectionType.ToString());


            }
            catch (Exception _oException)
            {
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
            string strPath = base.PagePath + _PAGE_CREATE;
            _oResult = base.SetViewPage(strPath);
            return _oResult;
        }

        //****************************************
        //Set the summary group key to summary group object
        //to be called by initview
        //****************************************
        public Welririx.Core.Result InitView(int SummaryGroupKey)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;
            Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup =
                (Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

            if (_oSummaryGroup != null)
            {
                // Setting the key and then calling LoadByKey works on the instance kept in the
                // component list, which OnSaveSummaryGroup later writes back; a failed load leaves
                // the view unset and returns the failure.
                _oSummaryGroup.SummaryGroupKey = SummaryGroupKey;

                _oResult += _oSummaryGroup.LoadByKey();

                if (_oResult.IsSuccess)
                {
                    Welririx.AssetManagement.Risk.Mgmt.ISummaryGroupAssetGroupCollection _summaryGroupAssetGroupCollection = _oSummaryGroup.AssetGroups;

                    if (_summaryGroupAssetGroupCollection != null)
                    {

                        foreach (ISummaryGroupAssetGroup _oSummaryGroupAssetGroup in _summaryGroupAssetGroupCollection)
                        {
                            int _key = _oSummaryGroupAssetGroup.SummaryGroupAssetGroupKey;

                        }
                    }
                    string strPath = base.PagePath + _PAGE_CREATE;
                    _oResult = base.SetViewPage(strPath);
                }
            }
            return _oResult;
        }

        /// <summary>
        /// This is the callback for the save button
        /// </summary>
        public Welririx.Core.Result OnSaveSummaryGroup()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup
                    = (Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

                if (_oSummaryGroup != null)
                {
                    //Get the risk history key, needed when the risk history method is used
                    if (_oSummaryGroup.SelectionType == RiskSummaryGroupMethod.UseRiskHistory)
                    {
                        // Only for the UseRiskHistory method, and only when the attached risk
                        // history has a non-empty name and its key equals 1, the key is looked up
                        // with an equality filter on RiskHistory.Name and copied onto the group's
                        // risk history.
                        if (_oSummaryGroup.RiskHistory != null && _oSummaryGroup.RiskHistory.Name != "" && _oSummaryGroup.RiskHistory.RiskHistoryKey == 1)
                        {
                            Welririx.Core.Data.DBOperativeCollection _oOperativeCollection = null;
                            _oOperativeCollection = new Welririx.Core.Data.DBOperativeCollection();
                            // The filter holds a single equality condition on RiskHistory.Name, so
                            // the name must match a stored history exactly.
                            _oOperativeCollection.Add(new Welririx.Core.Data.IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskHistory.Name", Welririx.Core.Data.ComparisonOperator.Equals, _oSummaryGroup.RiskHistory.Name));
                            Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory = (Welririx.AssetManagement.Risk.Mgmt.IRiskHistory)this.NewComponent("Welririx.AssetManagement.Risk.Mgmt.RiskHistory", this.CurrentUser);
                            _oResult += _oRiskHistory.Load(_oOperativeCollection);
                            // The key is copied only when the load succeeds; otherwise the group
                            // keeps its current risk history key.
                            if (_oResult.IsSuccess)
                            {
                                _oSummaryGroup.RiskHistory.RiskHistoryKey = _oRiskHistory.RiskHistoryKey;
                            }
                        }
                    }
                    int NewRiskID = _oSummaryGroup.RiskHistory != null ? _oSummaryGroup.RiskHistory.RiskHistoryKey : 1;
                    // Validation is combined with any result from the name lookup above rather
                    // than replacing it.
                    _oResult += _oSummaryGroup.ValidateData();
                    if (!_oResult.IsSuccess)
                    {
                        return _oResult;
                    }

                    //check if need to save
                    if (!_oSummaryGroup.IsLoaded)
                    {
                        //Save to Add
                        _oResult = _oSummaryGroup.Add();

                        // Add's result replaces the accumulated result, while Update combines with
                        // it; a failed write returns before CreateMatrix runs.
                        if (!_oResult.IsSuccess)
                        {
                            return _oResult;
                        }
                    }
                    else
                    {
                        //Save to Update
                        _oResult += _oSummaryGroup.Update();

                        if (!_oResult.IsSuccess)
                        {
                            return _oResult;
                        }
                    }
                    // CreateSummaryNow runs CreateMatrix on the saved group; only when it succeeds
                    // does the page go home and open the localized saved message, otherwise the
                    // failing result is returned.
                    _oResult += CreateSummaryNow(_oSummaryGroup);
                    if (_oResult.IsSuccess)
                    {
                        base.ReturnToHomePage();
                        base.OpenMessageBox(LoadLocalString("RiskSummGrpSaved", "RiskSummGrpSaved"));
                    }

                }
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }

            return _oResult;

        }

        public virtual Welririx.Core.Result NewItemOnGrid()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                // Opens the asset group lookup and registers AddSummaryGroupAssetGroups as the
                // callback that receives the chosen keys.
                _oResult = _oResult + this.CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet", new Welririx.UI.Web.Events.EventDelegate(this.AddSummaryGroupAssetGroups), true, true);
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
                // _oResult is never changed here, so closing reports success even when cleanup
                // shows a failure message.
                this.CleanUpStateSettings();
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }

            return _oResult;
        }

        /// <summary>
        /// This is the callback for the Method got changed
        /// </summary>
        public Welririx.Core.Result OnMethodChanged()
        {
            // Parameterless callback for the method control; it re-reads the stored group's
            // SelectionType and forwards its text to the string overload, so it acts on the value
            // the component holds at that moment.
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup
                 = (Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

            if (_oSummaryGroup != null)
            {
                _oResult = _oResult + OnMethodChanged(_oSummaryGroup.SelectionType.ToString());
            }

            return _oResult;

        }

        public Welririx.Core.Result OnMethodChanged(string sMethod)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup
                 = (Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

            if (_oSummaryGroup != null)
            {
                // Null, empty and "1" leave the box as it is. Any other value first disables the
                // risk history box, then goes to Enum.Parse, which accepts a member name or a
                // numeric string; an unknown value throws ArgumentException, and this method does
                // not catch it.
                if ((sMethod != null) && (sMethod != "") && (sMethod != "1"))
                {
                    _oResult = _oResult + EnableControl("ebRiskHistoy", false);
                    Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod enSelectionMethod =
                        (Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod)Enum.Parse(typeof(Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod), sMethod);

                    // The two percent methods keep the box disabled and UseRiskHistory enables it
                    // again, so switching from UseRiskHistory to PercentAssetsHighestRisk leaves
                    // it disabled; any other parsed value also leaves it disabled.
                    switch (enSelectionMethod)
                    {
                        case Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod.PercentAssetsHighestLikelihood:
                        case Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod.PercentAssetsHighestRisk:
                            break;

                        case Welririx.AssetManagement.Risk.Mgmt.RiskSummaryGroupMethod.UseRiskHistory:
                            _oResult = _oResult + EnableControl("ebRiskHistoy", true);
                            break;
                    }
                }
            }
            return _oResult;

        }

        #region helpers

        /// <summary>
        /// Adds the AssetGroup choosen in the Lookup Applet as item on the Asset Group  Grid.
        /// </summary>
        /// <param name="items">AssetGroup Keys</param>
        public Welririx.Core.Result AddSummaryGroupAssetGroups(params object[] items)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                Welririx.AssetManagement.Risk.Mgmt.ISummaryGroup _oSummaryGroup =
                    (ISummaryGroup)this.CompList.GetByID(_SUMMARYGROUP);

                if (_oSummaryGroup != null)
                {
                    int _iTotalRows = _oSummaryGroup.AssetGroups.Count;

                    foreach (object _oKey in items)
                    {
                        // CheckForDuplicate is true when no existing row carries the key; for
                        // example, with rows for groups 2 and 5, items {5, 8} add a row only for
                        // 8.
                        if (CheckForDuplicate(_oSummaryGroup, Welririx.Core.Converter.CastToInt(_oKey)))
                        {
                            ISummaryGroupAssetGroup _oSummaryGroupAssetGroup;
                            // The child row is created before its key is set; the key is assigned
                            // only when the item is non-null and the row has an AssetGroup.
                            _oSummaryGroupAssetGroup = (ISummaryGroupAssetGroup)_oSummaryGroup.AssetGroups.NewChild();
                            if ((_oKey != null) && (_oSummaryGroupAssetGroup.AssetGroup != null))
                            {
                                _oSummaryGroupAssetGroup.AssetGroup.GroupKey = Welririx.Core.Converter.CastToInt(_oKey);
                            }
                        }
                    }

                    // Refreshing the gAssetGroups grid state makes the new rows visible; without a
                    // grid state the rows are still added to the component but no refresh happens.
                    Welririx.UI.Web.Controls.GridState _oSummaryGroupAssetGroupGrid
                        = (Welririx.UI.Web.Controls.GridState)this.GetControlValue("gAssetGroups");

                    if (_oSummaryGroupAssetGroupGrid != null)
                    {
                        _oSummaryGroupAssetGroupGrid.Refresh(true);
                    }
                }
            }
            catch (Exception _oException)
            {
                // Failures here show the raw exception text in a message box, and the result stays
                // success.
                this.OpenMessageBox(_oException.ToString());
            }
            return _oResult;
        }

        /// <summary>
        /// A linear scan that returns false as soon as a row's AssetGroup has the same key, and
        /// true if none does; each row's AssetGroup is dereferenced, so every row must have one.
        /// </summary>
        private bool CheckForDuplicate(
            ISummaryGroup oSumGroup,
            int AddingAssetGroupKey)
        {
            bool _Result = true;

            foreach (ISummaryGroupAssetGroup _oSummaryGroupAssetGroup in oSumGroup.AssetGroups)
            {
                if (_oSummaryGroupAssetGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
                {
                    _Result = false;
                    break;
                }
            }
            return _Result;

        }
        /// <summary>
        /// Base cleanup failures are shown with the localized PageCleanupFail prefix and the
        /// exception text instead of propagating.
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

        /// <summary>
        /// Runs only after a successful add or update; the CreateMatrix result becomes the save
        /// result.
        /// </summary>
        private Welririx.Core.Result CreateSummaryNow(ISummaryGroup oSummGrp)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            _oResult = _oResult + oSummGrp.CreateMatrix();

            return _oResult;

        }

        /// <summary>
        /// Returns the first key in the control values, in dictionary enumeration order, whose text
        /// ends with sName, or an empty string if none matches.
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
