/*
 * Runs the risk history search screen in two modes, chosen by whether a parent delegate exists.
 * Opened on its own, it hides the select button. Opened as a lookup by another applet, it hides
 * the action button, switches the grid to multi-select and blanks column zooms, and OnSelect hands
 * the selected keys to CloseModalView. Deletion takes two steps: OnDeleteRiskHistRule asks for
 * confirmation, and DeleteRiskHistory deletes only when the answer matches Yes, then reruns the
 * search.
 */
using System;

namespace Welririx.AssetManagement.Risk.Mgmt
{

    public class RiskHistoryLookupApplet : Welririx.Search.SearchApplet
    {
        protected const string m_COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskHistory";
        protected const string m_PAGE_LOOKUP = "/RiskHistory/RiskHistory_Lookup.ascx";


        /// <summary>
        /// The two modes pass different flags to base.InitView but use the same lookup control
        /// path.
        /// </summary>
        public override Welririx.Core.Result InitView()
        {
            if (base.ParentDelegate == null)
            {
                return base.InitView(false, base.PagePath + m_PAGE_LOOKUP);
            }
            else
            {
                return base.InitView(true, false, base.PagePath + m_PAGE_LOOKUP);
            }
        }

        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            if (base.ParentDelegate == null)
            {
                // FindControl results are dereferenced directly, so the lookup control must
                // contain NavBar holding btnSelect and btnAction.
                Welririx.UI.Web.Controls.NavigationBar _oNavbar = this.FindControl("NavBar") as Welririx.UI.Web.Controls.NavigationBar;
                Welririx.UI.Web.Controls.Button _oBtnSelect = _oNavbar.FindControl("btnSelect") as Welririx.UI.Web.Controls.Button;
                _oBtnSelect.Visible = false;
            }
            else
            {
                Welririx.UI.Web.Controls.NavigationBar _oNavbar = this.FindControl("NavBar") as Welririx.UI.Web.Controls.NavigationBar;
                Welririx.UI.Web.Controls.Button _oBtnAction = _oNavbar.FindControl("btnAction") as Welririx.UI.Web.Controls.Button;
                _oBtnAction.Visible = false;

                //--------------------------------------------------
                // Modify Grid, for multi select
                //--------------------------------------------------
                Welririx.UI.Web.Controls.Grid _oGrid = this.FindControl("gRiskHistory") as Welririx.UI.Web.Controls.Grid;
                // In lookup mode the grid allows several selected rows, and every column that has
                // a zoom value gets it set to an empty string.
                _oGrid.MultiSelect = true;

                foreach (Welririx.UI.Web.Controls.GridColumn _oColumn in _oGrid.Columns)
                {
                    if (_oColumn.Zoom != null)
                    {
                        _oColumn.Zoom = "";
                    }
                }
            }

            // The button and grid changes above are made before base loading runs.
            _oResult += base.InitialLoad();

            return _oResult;
        }

        /// <summary>
        /// Deletes a record of RiskHistory.
        /// </summary>
        public Welririx.Core.Result DeleteRiskHistory(
           params object[] vals)
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            // The callback acts only when its first argument's text matches the Yes button's name;
            // no arguments or any other answer leaves the record untouched and returns success.
            if (vals.Length > 0 && vals[0].ToString() ==
                (Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Yes).ToString())
            {
                //Delete the record just selected
                Welririx.AssetManagement.Risk.Mgmt.IRiskHistory _oRiskHistory = (Welririx.AssetManagement.Risk.Mgmt.IRiskHistory)NewComponent(m_COMPONENT);
                // A fresh component is loaded by the grid's selected key rather than taken from a
                // component list, so the delete works on the row currently selected.
                Welririx.UI.Web.Controls.GridState _oGrid = GetControlValue(GetDecoratedName("gRiskHistory")) as Welririx.UI.Web.Controls.GridState;

                if (_oGrid != null)
                {
                    _oRiskHistory.RiskHistoryKey = Welririx.Core.Converter.CastToInt(_oGrid.SelectedKey);

                    _oResult += _oRiskHistory.LoadByKey();

                    if (_oResult.IsSuccess)
                    {
                        _oResult += _oRiskHistory.Delete();
                        // When Delete reports code 6012, the localized constraint-violation title
                        // and message are shown and the result is replaced by the message box
                        // result; the search below runs either way.
                        if (_oResult.Code == 6012)
                        {
                            string msg = LoadLocalString("ConstraintViolationMessage");
                            string title = LoadLocalString("ConstraintViolationTitle");
                            _oResult = Welririx.UI.Web.VisualApplet.OpenMessageBox(title, msg, VContext.Page);
                        }
                        _oResult += PerformSearch();
                    }
                }
            }
            return _oResult;
        }

        public Welririx.Core.Result OnDeleteRiskHistRule()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;
            try
            {
                Welririx.UI.Web.Controls.GridState _oGrid
                    = (Welririx.UI.Web.Controls.GridState)this.GetControlValueContaining("gRiskHistory");
                if (_oGrid != null)
                {
                    // Zero selected rows gives a localized prompt. Exactly one opens a Yes/No
                    // confirmation wired to DeleteRiskHistory, with Yes passed as the button
                    // argument. More than one does nothing.
                    if (_oGrid.SelectedRows.Count == 0)
                    {
                        string message = Welririx.Core.ServerApplication.Strings.LoadLocalString("SelectRiskHisoryToDelete", this);
                        this.OpenMessageBox(message);
                    }
                    else if (_oGrid.SelectedRows.Count == 1)
                    {
                        const string message = "ConfirmRiskHistoryDelete";
                        string msg = Welririx.Core.ServerApplication.Strings.LoadLocalString(message, this);

                        // create dialog
                        this.OpenMessageBox(msg,
                            Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.YesNo,
                            new Welririx.UI.Web.Events.EventDelegate(this.DeleteRiskHistory),
                            Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Yes);
                    }
                }
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }

            return _oResult;
        }

        public Welririx.Core.Result OnSelect()
        {
            Welririx.Core.Result _oResult = Welririx.Core.Result.Success;

            try
            {
                // Outside lookup mode this does nothing and returns success.
                if (base.ParentDelegate != null)
                {
                    System.Collections.ArrayList _oKeys = new System.Collections.ArrayList();

                    Welririx.UI.Web.Controls.GridState _oGrid
                        = this.GetControlValue(GetDecoratedName("gRiskHistory")) as Welririx.UI.Web.Controls.GridState;

                    // Rows are gathered only when SelectedKey is set; the RiskHistoryKey cell of
                    // each selected row is collected, and the array is passed to CloseModalView.
                    if (_oGrid != null && _oGrid.SelectedKey != null)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridRow _oRow in _oGrid.SelectedRows)
                        {
                            _oKeys.Add(_oRow.Cells["RiskHistoryKey"].Value);
                        }

                        _oResult = this.CloseModalView(_oKeys.ToArray());
                    }
                }
            }
            catch (Exception _oException)
            {
                this.OpenErrorBox(_oException);
            }
            return _oResult;
        }
    }
}
