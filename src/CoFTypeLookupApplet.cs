/*
 * Searches and lists consequence-of-failure types in two modes, chosen by whether a parent
 * delegate is set. Standalone, the user can browse and delete. As a popup, the user picks rows
 * that are returned to the parent. InitialLoad hides the button that the current mode does not
 * use. In popup mode it also makes the grid multi-select, blocks adding rows and clears column
 * zoom settings. Deleting takes two steps: OnDeleteCOFTRule asks for confirmation, and DeleteCOFT
 * runs as the message box callback.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
	using Welririx.Core.Security;
	using Welririx.Core;
	using Welririx.Core.Localization;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Welririx.Search;

	public class CoFTypeLookupApplet : SearchApplet
	{
		protected const string _COMPONENT_COFTYPE	= "Welririx.AssetManagement.Risk.Mgmt.CoFType";
		protected const string _PAGE_LOOKUP			= "/Configuration/CoFType_Lookup.ascx";

		/// <summary>
		/// Without a parent delegate the lookup opens standalone; with one it opens through the
		/// overload used for popups.
		/// </summary>
		public override Result InitView()
		{
			if (ParentDelegate == null)
				return InitView(false, PagePath + _PAGE_LOOKUP);
			else
				return InitView(true, false, PagePath + _PAGE_LOOKUP);
		}

		protected override Result InitialLoad()
		{
			Result lcRes = Result.Success;

			if (ParentDelegate == null)
			{
				NavigationBar navBar = (NavigationBar)FindControl("NavBar");
				if (navBar != null)
				{
					Button btnHide = navBar.FindControl("btnSelect") as Button;
					if (btnHide != null)
						btnHide.Visible = false;
				}
			}
			else
			{
				NavigationBar navBar = (NavigationBar)FindControl("NavBar");
				if (navBar != null)
				{
					Button btnHide = navBar.FindControl("btnAction") as Button;
					if (btnHide != null)
						btnHide.Visible = false;
				}

				Welririx.UI.Web.Controls.Grid lcGrid = FindControl("gCoFType") as Welririx.UI.Web.Controls.Grid;
				lcGrid.MultiSelect = true;
				lcGrid.CanAdd = false;
				
				// Clears each column's zoom setting in popup mode.
				foreach(Welririx.UI.Web.Controls.GridColumn col in lcGrid.Columns)
				{
					if (col.Zoom != null)
					{
						col.Zoom="";
					}
				}
			}

			lcRes += base.InitialLoad();
			return lcRes;
		}

		/// <summary>
		/// Deletes the selected CoF Type.
		/// </summary>
		/// <returns>Success or Failure.</returns>
		public Result DeleteCOFT(params Object[] vals)
		{
			Result lcRes = Result.Success;

			// Acts only when the message box callback reports the Yes button; any other answer
			// leaves the record alone.
			if(vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.YesButton.ToString())
			{
				ICoFType lcCoFType = (ICoFType) NewComponent(_COMPONENT_COFTYPE);
				GridState gsResult = GetControlValue(GetDecoratedName("gCoFType")) as GridState;
				
				if(gsResult != null)
				{
					// The selected row's key is loaded first, so a missing record fails before
					// Delete runs; the grid refreshes only after a successful delete.
					lcCoFType.CoFTypeKey  = Converter.CastToInt(gsResult.SelectedKey);

                    lcRes += lcCoFType.LoadByKey();
                    if (lcRes.IsSuccess)
						lcRes += lcCoFType.Delete();
				
					if(lcRes.IsSuccess)
						lcRes += gsResult.Refresh(true);
				}
			}

			return lcRes;
		}

		public Result OnDeleteCOFTRule()
		{
			Result lcRes = Result.Success;

			try
			{
				GridState gs = (GridState) GetControlValueContaining("gCoFType");
				if(gs != null)
				{
					// No selection shows a prompt and exactly one asks for confirmation; a
					// selection of more than one does nothing.
					if(gs.SelectedRows.Count == 0)
					{
						string sMsg = LoadLocalString("SelectCoFTypeToDelete",
							"Please select a CoF Type to delete.");
						OpenMessageBox(sMsg);
					}
					else if(gs.SelectedRows.Count == 1)
					{
						string sMsg = LoadLocalString("ConfirmCoFTypeDelete", 
							"Are you sure you wish to delete this CoF Type?");
						
						OpenMessageBox(sMsg, CmdShowMessageBox.MessageBoxType.OkCancel, 
							new EventDelegate(DeleteCOFT),
							CmdShowMessageBox.MessageBoxButton.YesButton);
					}
				}

			}     
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return lcRes;
		}

		public Result OnSelect()
		{
			Result lcRes = Result.Success;

			try
			{
				// Standalone mode has no parent to return to, so nothing happens.
				if (ParentDelegate == null)
					return lcRes;

				System.Collections.ArrayList alKeys = new System.Collections.ArrayList();
				GridState gsResult = GetControlValue(GetDecoratedName("gCoFType")) as GridState;
				if (gsResult != null)
				{
					if (gsResult.SelectedKey != null)
					{
						// Collects the key cell of every selected row and closes the modal view,
						// passing the keys array to the parent delegate.
						foreach(GridState.GridRow gcSelectedRow in gsResult.SelectedRows)
							alKeys.Add(gcSelectedRow.Cells["CoFType.CoFTypeKey"].Value);

						lcRes = this.CloseModalView(alKeys.ToArray());
					}
				}
			}
			catch (Exception earg)
			{
				this.OpenErrorBox(earg);
			}
			return lcRes;
		}
    }
}
