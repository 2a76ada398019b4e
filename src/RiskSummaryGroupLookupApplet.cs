/*
 * Summary group search applet with two modes chosen by ParentDelegate: with no parent it runs as a
 * standalone search page, and with a parent it acts as a lookup whose selection is handed back
 * through CloseModalView. Deleting takes two steps: OnDeleteSummaryGroupRule asks for
 * confirmation, and the Yes/No reply is delivered to DeleteSummaryGroup, which deletes the chosen
 * group and reruns the search.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
  using System;
  using System.Collections;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.Data;
  using UIControls = Welririx.UI.Web.Controls;
  using UIEvents = Welririx.UI.Web.Events;

  /// <summary>
  /// Summary description for RiskSummaryGroupLookupApplet.
  /// </summary>
  public class RiskSummaryGroupLookupApplet : Welririx.Search.SearchApplet
  {
    protected const string m_COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.SummaryGroup";
    protected const string m_PAGE_LOOKUP = "/RiskSummaryGroup/RiskSummaryGroup_Lookup.ascx";

    #region InitView
    public override Result InitView()
    {
      // With no parent delegate the page opens through the single-flag overload; otherwise the
      // overload with two flags is used, with the same page path.
      if (ParentDelegate == null)
        return InitView(false, PagePath + m_PAGE_LOOKUP);
      return InitView(true, false, PagePath + m_PAGE_LOOKUP);
    }
    #endregion

    #region InitialLoad
    protected override Result InitialLoad()
    {
      Result res = Result.Success;
      if (ParentDelegate == null) //LOOKUP DIRECTLY FROM SEARCH PAGE?
      {
        UIControls.NavigationBar navbar = FindControl("NavBar") as UIControls.NavigationBar;
        UIControls.Button btnSelect = navbar.FindControl("btnSelect") as UIControls.Button;
        // Standalone mode has no caller to return rows to, so Select is hidden.
        btnSelect.Visible = false;
      }
      else // NOT LOOKUP DIRECTLY
      {
        //Make Action Button Invisible
        UIControls.NavigationBar navbar = FindControl("NavBar") as UIControls.NavigationBar;
        UIControls.Button btnAction = navbar.FindControl("btnAction") as UIControls.Button;
        btnAction.Visible = false;
        //Allow multiselect on the grid.
        UIControls.Grid grid = FindControl("gSummaryGroup") as UIControls.Grid;
        // Lookup mode lets several rows be picked at once, and OnSelect returns every selected
        // row.
        grid.MultiSelect = true;
        // Get rid of zoom buttons they aren't needed for lookups
        foreach (UIControls.GridColumn gc in grid.Columns)
        {
          // Only columns that already have a zoom value are blanked; columns whose Zoom is null
          // keep it.
          if (gc.Zoom != null)
            gc.Zoom = "";
        }
      }

      // The base load runs after the navigation bar and grid have been adjusted.
      res += base.InitialLoad();
      return res;
    }
    #endregion

    #region Actions
    public Result DeleteSummaryGroup(params object[] vals)
    {
      Result res = Result.Success;
      // Runs only when the first value is the Yes reply; a No reply or an empty vals array deletes
      // nothing and returns Success.
      if (vals.Length > 0 && vals[0].ToString() == UIControls.CmdShowMessageBox.MessageBoxButton.Yes.ToString())
      {
        // Sets up BO to delete the SummaryGroup
        ISummaryGroup osummGrp = (ISummaryGroup)NewComponent("Welririx.AssetManagement.Risk.Mgmt.SummaryGroup");

        UIControls.GridState selectedGrid = GetControlValue(GetDecoratedName("gSummaryGroup")) as UIControls.GridState;
        if (selectedGrid != null)
        {
          // Only the grid's SelectedKey is used, so a single group is deleted per confirmation.
          osummGrp.SummaryGroupKey = Converter.CastToInt(selectedGrid.SelectedKey);

          res += osummGrp.LoadByKey();
          // Delete and the grid refresh happen only if the group loaded; PerformSearch reruns the
          // search so the deleted row no longer shows.
          if (res.IsSuccess)
          {
            res += osummGrp.Delete();
            res += PerformSearch();
          }
        }
      }
      return res;
    }

    public Result OnDeleteSummaryGroupRule()
    {
      Result res = Result.Success;
      try
      {
        UIControls.GridState selectedGrid = (UIControls.GridState)GetControlValueContaining("gSummaryGroup");
        if (selectedGrid != null)
        {
          // With nothing selected the user gets a prompt and no confirmation box opens.
          if (selectedGrid.SelectedRows.Count == 0)
          {
            OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectSummaryGroupToDelete", this));
          }
          else
          {
            string strMessage = ServerApplication.Strings.LoadLocalString ("ConfirmSummaryGroupDelete", this);
            OpenMessageBox(strMessage, UIControls.CmdShowMessageBox.MessageBoxType.YesNo,
              new UIEvents.EventDelegate(this.DeleteSummaryGroup),
              UIControls.CmdShowMessageBox.MessageBoxButton.Yes);
          }
        }
      }
      catch (Exception ex)
      {
        // The exception is only shown to the user; res is never changed here, so the caller still
        // receives Success.
        OpenErrorBox(ex);
      }

      return res;
    }

    public Result OnSelect()
    {
      Result res = Result.Success;
      try
      {
        if (ParentDelegate == null) //LOOKUP DIRECTLY FROM SEARCH PAGE?
        {
          //NOT USING LOOKUP                        
        }
        else // A LOOKUP, SO PROCEED
        {
          ArrayList oKeys = new ArrayList();
          UIControls.GridState selectedGrid = GetControlValue(GetDecoratedName("gSummaryGroup")) as UIControls.GridState;
          // Rows are collected only when a SelectedKey exists; otherwise no CloseModalView call is
          // made and Success is returned.
          if (selectedGrid != null && selectedGrid.SelectedKey != null)
          {
            foreach (UIControls.GridState.GridRow item in selectedGrid.SelectedRows)
            {
              oKeys.Add(item.Cells["SummaryGroupKey"].Value);
            }
            // Return all the selected keys
            res = CloseModalView(oKeys.ToArray());
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return res;
    }
    #endregion
  }
}
