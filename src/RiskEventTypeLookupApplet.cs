/*
 * Search applet for risk event types that works in two modes, chosen by whether ParentDelegate is
 * set: a standalone search, or a picker that hands selected rows back to a parent. InitView and
 * InitialLoad both branch on that test, and OnSelect returns the picked keys only in picker mode.
 */
using System;
using System.Collections;
using Welririx.Search;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class RiskEventTypeLookupApplet : SearchApplet
	{
		protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskEventType";
		protected const string _PAGE_LOOKUP = "/Configuration/RiskEventType_Lookup.ascx";

		public override Result InitView()
		{
			if (ParentDelegate == null)
			{
				return base.InitView(false, PagePath + _PAGE_LOOKUP);
			}
			else
			{
				return base.InitView(true, false, PagePath + _PAGE_LOOKUP);
			}
		}

		protected override Result InitialLoad()
		{
			Result rResult = Result.Success;

			if (ParentDelegate == null)
			{
				NavigationBar navBar = FindControl("NavBar") as NavigationBar;
				Welririx.UI.Web.Controls.Button btnSelect = navBar.FindControl("btnSelect") as Welririx.UI.Web.Controls.Button;

				// With no parent to receive a selection, the Select button is hidden when the
				// navigation bar contains it.
				if (btnSelect != null)
				{
					btnSelect.Visible = false;
				}
			}
			else
			{
				NavigationBar navBar = FindControl("NavBar") as NavigationBar;
				Grid gRiskEventType = FindControl("gRiskEventType") as Grid;

				if (gRiskEventType != null)
				{
					// In picker mode the grid allows multiple rows to be chosen, and each column's
					// non-null Zoom value is cleared.
					gRiskEventType.MultiSelect = true;
					
					foreach (GridColumn gridCol in gRiskEventType.Columns)
					{
						if (gridCol.Zoom != null)
						{
							gridCol.Zoom = "";
						}
					}
				}
			}

			// The control changes above are made before the base load runs, and its result is
			// merged with the local one.
			rResult += base.InitialLoad();			

			return rResult;
		}

		public Result OnSelect()
		{
			Result result = Result.Success;

			try
			{
				if (ParentDelegate == null)
					return result;

				ArrayList keys = new ArrayList();
				GridState gridState = GetControlValue(GetDecoratedName("gRiskEventType")) as GridState;

				// The view closes only when a key is selected; otherwise the result stays Success
				// and the view stays open. Keys are collected from the RiskEventTypeKey cell of
				// each selected row, in SelectedRows order.
				if (gridState != null && gridState.SelectedKey != null)
				{
					foreach (GridState.GridRow gridrow in gridState.SelectedRows)
					{
						keys.Add(gridrow.Cells["RiskEventTypeKey"].Value);
					}
					result = CloseModalView(keys.ToArray());
				}
			}
			catch (Exception ex)
			{
				// Any exception is shown in an error box, and the method returns whatever result
				// it held at that point.
				OpenErrorBox(ex);
			}

			return result;
		}
	}
}
