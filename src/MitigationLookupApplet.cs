/*
 * Runs the mitigation search screen in one of two modes, chosen by whether a parent delegate
 * exists. Without one it is a stand-alone page with the select button hidden. With one it is a
 * popup whose grid allows several selected rows and has its column zooms cleared. In popup mode,
 * OnSelect closes the modal view and hands the chosen mitigation keys back to the caller.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web;
using System.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.EventMaintenance;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    public class MitigationLookupApplet : SearchApplet
    {
        protected const string	_COMPONENT_MITIGATION = "Welririx.AssetManagement.Risk.Mgmt.Mitigation";
        protected const string    _PAGE_LOOKUP		= "/Configuration/Mitigation_Lookup.ascx";

        public override Result InitView()
        {
            Result result = Result.Success;

            if (ParentDelegate == null)
            {
                // If the Delegate is null then there is no parent so it is NOT in Search Pop-Up mode, it is a stand-alone screen  
                result = InitView(false, PagePath + _PAGE_LOOKUP);
            }
            else
            {
                result = InitView(true, false, PagePath + _PAGE_LOOKUP);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The controls are adjusted first; base.InitialLoad then runs in both modes.
            if (ParentDelegate == null)
            {
                NavigationBar oNB = FindControl("NavBar") as NavigationBar;
                Button oSelectButton = oNB.FindControl("btnSelect") as Button;
                oSelectButton.Visible = false;
            }
            else
            {
                Grid oGrid = FindControl("gMitigation") as Grid;
                oGrid.MultiSelect = true;
                // In popup mode, every column that has a zoom set gets an empty one.
                foreach (GridColumn oGridColumn in oGrid.Columns)
                {
                    if (oGridColumn.Zoom != null)
                    {
                        oGridColumn.Zoom = "";
                    }
                }
            }

            result = base.InitialLoad();
            return result;
        }

        public Result OnSelect()
        {
            Result result = Result.Success;
            try
            {
                // Stand-alone mode has no caller to return keys to, so selecting does nothing.
                if (ParentDelegate == null)
                {
                    return result;
                }

                ArrayList returnKeys = new ArrayList();
                // Find the data grid
                GridState oGridState = GetControlValue(GetDecoratedName("gMitigation")) as GridState;
                if (oGridState != null)
                {
                    // With no selected key the view stays open and Success is returned. Otherwise
                    // each selected row adds its Mitigation.MitigationKey cell, so the parent's
                    // delegate receives an object array holding one key per row, in the order of
                    // SelectedRows.
                    if (oGridState.SelectedKey != null)
                    {
                        foreach (GridState.GridRow oRow in oGridState.SelectedRows)
                        {
                            returnKeys.Add(oRow.Cells["Mitigation.MitigationKey"].Value);
                        }
                        result = CloseModalView(returnKeys.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
    }
}
