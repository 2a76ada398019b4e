/*
 * Runs the PoF multiplier search page. InitView shows the lookup control, and deleting takes two
 * steps: OnDeletePOFMRule checks the grid selection and asks for confirmation, then DeletePOFM,
 * called back from the message box, deletes the chosen record and runs the search again.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Services.Searching;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class PoFMultiplierLookupApplet : SearchApplet
	{
		#region Constants
		protected const string _COMPONENT_POFMULTI = "Welririx.AssetManagement.Risk.Mgmt.PoFMultiplier";
		protected const string _PAGE_LOOKUP = "/Configuration/PoFMultiplier_Lookup.ascx";
		#endregion

		#region Initialization

		public override Result InitView()
		{
			return InitView(false, this.PagePath + _PAGE_LOOKUP);
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			oResult = base.InitialLoad();
			return oResult;
		}

		/// <summary>
		/// Acts only when the first value is the Yes button's name. It loads the multiplier by the
		/// grid's selected key, deletes it, and runs the search again only if both the load and the
		/// delete succeed.
		/// </summary>
		public Result DeletePOFM(params object[] vals)
		{
			Result oResult = Result.Success;

			if ((vals.Length > 0) && 
				(vals[0].ToString() == 
				CmdShowMessageBox.MessageBoxButton.Yes.ToString()))
			
			{
				IPoFMultiplier oPoFMulti = (IPoFMultiplier)this.NewComponent(_COMPONENT_POFMULTI);
				GridState oGrid = GetControlValue(GetDecoratedName("gPoFMultiplier")) as GridState;

				if (oGrid != null)
				{
					oPoFMulti.PoFMultiplierKey = Converter.CastToInt(oGrid.SelectedKey);

					oResult += oPoFMulti.LoadByKey();

					if (oResult.IsSuccess)
					{
						oResult += oPoFMulti.Delete();

						if (oResult.IsSuccess)
						{
							oResult += PerformSearch();
						}
					}
				}
			}

			return oResult;
		}


		/// <summary>
		/// With no row selected it shows a prompt, with exactly one it asks for confirmation with
		/// DeletePOFM as the callback, and with more than one it does nothing.
		/// </summary>
		public Result OnDeletePOFMRule()
		{
			Result oResult = Result.Success;
			try
			{
				GridState oGrid = (GridState)GetControlValueContaining("gPoFMultiplier");

				if(oGrid != null)
				{
					if (oGrid.SelectedRows.Count == 0)
					{
						OpenMessageBox(ServerApplication.Strings.LoadLocalString("SelectPoFMultiplierToDelete", this));
					}
					else if(oGrid.SelectedRows.Count == 1)
					{
						OpenMessageBox(ServerApplication.Strings.LoadLocalString("ConfirmPoFMultiplierDelete", this), 
							CmdShowMessageBox.MessageBoxType.YesNo,
							new EventDelegate(this.DeletePOFM),
							CmdShowMessageBox.MessageBoxButton.Yes);
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return oResult;
		}

		#endregion
	}
}
