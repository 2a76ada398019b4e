/*
 * Drives a search screen for asset risk records that doubles as a lookup picker. With no parent
 * delegate it only searches and hides the select button. With one, it turns on multi-select in the
 * grid and returns the chosen AssetRiskKey values through CloseModalView. SetDefaultValues stores
 * the asset type, failure and risk rating collections in CompList under fixed keys, and
 * InitialLoad reads them back through the Load helpers to fill three drop-down boxes, each given a
 * blank item valued "1". PerformSearch turns the failure and rating choices into extra query
 * conditions and treats 1 or less as no filter.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Risk.Mgmt;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for AssetRiskLookupApplet
	/// </summary>
	public class AssetRiskLookupApplet : Welririx.Search.SearchApplet
	{
		#region Member variables
		protected const string	_COMPONENT			= "Welririx.AssetManagement.Risk.Mgmt.AssetRisk";
		protected const string	_PAGE_LOOKUP		= @"/Asset/AssetRisk_Lookup.ascx";

		protected const string _ASSETRISK			= "AssetRisk";
		/// <summary>
		/// These keys are shared between SetDefaultValues, which stores each collection in
		/// CompList, and the Load helpers, which fetch it back by the same key; changing one side
		/// alone leaves that drop-down with only its blank item.
		/// </summary>
		private const	string	_ASSETTYPE			= "AssetTypeCollection";
		private const	string	_FAILURE			= "FailureCollection";
		private const	string	_RISKRATING			= "RiskRatingCollection";
		#endregion

		#region Init methods
		/// <summary>
		/// The three-argument overload is used only when a caller is waiting for a selection; both
		/// branches load the control at PagePath plus _PAGE_LOOKUP.
		/// </summary>
		public override Result InitView()
		{
			if (ParentDelegate == null)
				return InitView(false, PagePath + _PAGE_LOOKUP);// return a search result with only close button
			else
				return InitView(true, false, PagePath + _PAGE_LOOKUP);//single select will be on		
		}
		
		override protected Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();
			
			//null parentDelegate means we are Searching for info, else we are Looking up
			if (ParentDelegate == null)
			{
				// In search mode the select button is hidden, because OnSelect returns without
				// doing anything when ParentDelegate is null.
				Welririx.UI.Web.Controls.NavigationBar NavBar = FindControl("NavBar") as Welririx.UI.Web.Controls.NavigationBar;
				Welririx.UI.Web.Controls.Button btnSelect =  NavBar.FindControl("btnSelect") as Welririx.UI.Web.Controls.Button;
				btnSelect.Visible = false;
			}
			else
			{
				Welririx.UI.Web.Controls.NavigationBar NavBar = FindControl("NavBar") as Welririx.UI.Web.Controls.NavigationBar;
				Welririx.UI.Web.Controls.Grid gAssetRisk = FindControl("gAssetRisk") as Welririx.UI.Web.Controls.Grid;
				// In lookup mode several rows can be picked and OnSelect returns the AssetRiskKey
				// of each; every column that has a Zoom setting is given an empty one.
				gAssetRisk.MultiSelect = true;
		
				foreach (GridColumn column in gAssetRisk.Columns)
				{
					if (column.Zoom != null)
						column.Zoom = "";
				}
			}
			
			#region Loading of ddbs
			// A box is filled from CompList only when it has no items yet; after that the blank
			// item is added and made the default.
			DropDownBox ddb = FindControl("SearchCombo_ddbAssetType") as DropDownBox;
			if (ddb != null)
			{
				if (ddb.Items.Count == 0)
					result += LoadAssetType(ddb);
						
				// Insert a blank option in the drop down box
				DropDownItem itemNew = new DropDownItem("", "1", "");
				ddb.Items.Add( itemNew );
				ddb.DefaultValue = "1";
			}
			ddb = FindControl("SearchCombo_ddbFailure") as DropDownBox;
			if (ddb != null)
			{
				if (ddb.Items.Count == 0)
					result += LoadFailure(ddb);
						
				// Insert a blank option in the drop down box
				DropDownItem itemNew = new DropDownItem("", "1", "");
				ddb.Items.Add( itemNew );
				ddb.DefaultValue = "1";
			}
			ddb = FindControl("SearchCombo_ddbRating") as DropDownBox;
			if (ddb != null)
			{
				if (ddb.Items.Count == 0)
					result += LoadRiskRating(ddb);
						
				// Insert a blank option in the drop down box
				DropDownItem itemNew = new DropDownItem("", "1", "");
				ddb.Items.Add( itemNew );
				ddb.DefaultValue = "1";
			}
			#endregion

			return result;
		}
		
		override protected Result SetDefaultValues()
		{
			Result result = Result.Success;

			result += base.SetDefaultValues();
			
			//load AssetType, Failure and Risk Rating Dropdown Box collections
			if (CompList != null)
			{
				// Only purchased asset types are stored, and only when the accumulated result,
				// including the base call, is still a success; the failure and rating collections
				// are stored even if their own Load fails.
				IAssetTypeCollection oAssetTypeColl = NewComponent<IAssetTypeCollection>();
				result += oAssetTypeColl.Load();
				if (result.IsSuccess)
					CompList.Add(oAssetTypeColl.GetPurchasedAssetTypesCollection(), _ASSETTYPE);	// Store the asset type list

				// Created by component name; if this yields null nothing is stored, and
				// LoadFailure later leaves the box with just the blank item.
				IFailureCollection failureColl = NewComponent("Welririx.AssetManagement.FailureCollection") as IFailureCollection;
				if (failureColl != null)
				{
					result += failureColl.Load();
					CompList.Add(failureColl, _FAILURE);	// Store the failure list
				}
				
				IRiskRatingCollection oRiskRatingColl = NewComponent("Welririx.AssetManagement.Risk.Mgmt.RiskRatingCollection") as IRiskRatingCollection;
				if (oRiskRatingColl != null)
				{
					result += oRiskRatingColl.Load();
					CompList.Add(oRiskRatingColl, _RISKRATING);		// Store the Risk Rating list
				}
			}

			return result;
		}
	#endregion
		
		public override Result ClearForm()
		{
			// The asset control and its type code are reset first, then failure and rating go back
			// to the blank value "1", and base.ClearForm runs last.
			Result result = Result.Success;
			
			// We need to clear the asset info.
			result += SetControlValueContaining("acAsset_ddl", "Welririx.AssetManagement.AssetControl_NULLApplet");
			result += SetControlValueContaining("acAssettypecodeEB", "");
			
			// now the Failure
			string ctlName = GetDecoratedName("ddbFailure");
			if ((ctlName != null) && (ctlName.Length > 0))
				result += SetControlValue(ctlName, "1");	// Must set the value to a numeric
			
			// now the Rating
			ctlName = GetDecoratedName("ddbRating");
			if ((ctlName != null) && (ctlName.Length > 0))
				result += SetControlValue(ctlName, "1");	// Must set the value to a numeric
			
			// now Clear Form
			result += base.ClearForm();

			return result;
		}


		#region Event Handling
		public Result OnSelect()
		{
			Result		result = Result.Success;
			try
			{
				// Without a parent there is nobody to return keys to, so the method reports
				// success without closing the view.
				if (ParentDelegate == null)
				{
					return result;
				}

				ArrayList	listOfParentKeys = new ArrayList();
				// If no row is selected the view stays open and success is returned; otherwise
				// each selected row's AssetRiskKey cell goes into the array passed to
				// CloseModalView, so two selected rows give a two-element array.
				GridState grid = GetControlValue(GetDecoratedName("gAssetRisk")) as GridState;
				if ((grid != null) && (grid.SelectedKey != null))
				{
					foreach (GridState.GridRow row in grid.SelectedRows)
						listOfParentKeys.Add(row.Cells["AssetRiskKey"].Value);

					result = CloseModalView(listOfParentKeys.ToArray());
				}
			} 
			catch (Exception exc) 
			{ 
				// The exception is shown in an error box and the method still returns the result
				// gathered so far.
				OpenErrorBox(exc);
			}

			return result;
		}

		/// <summary>
		/// Serves as an event delegate that ignores its key arguments and reruns the current
		/// search; OnZoomRisk hands it to the child applet.
		/// </summary>
		public Result OnPerformSearch(params object [] key)
		{
			Result result = Result.Success;
			result += PerformSearch();
			return result;
		}

		public override Result PerformSearch()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			string ctlName;
			// Conditions collected here are passed to the base PerformSearch with false; with both
			// boxes blank the collection stays empty.
			DBOperativeCollection doComposite = new DBOperativeCollection();

			// The Failure
			ctlName = GetDecoratedName("ddbFailure");
			int iFailureKey = Converter.CastToInt(GetControlValue(ctlName));
			// Example: a failure choice of 7 adds HighestFailureDefinition.FailureDefinitionKey
			// equal to 7, while the blank value 1, or anything CastToInt turns into 1 or less,
			// adds nothing.
			if (iFailureKey > 1)			// If user didn't select failure we skip over changing doComposite (default is 1)
				doComposite.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "AssetRisk.HighestFailureDefinition.FailureDefinitionKey", ComparisonOperator.Equal, iFailureKey));

			// The rating
			ctlName = GetDecoratedName("ddbRating");
			int iRating = Converter.CastToInt(GetControlValue(ctlName));
			if (iRating > 1)			// If user didn't select rating we skip over changing doComposite (default is 1)
				doComposite.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "AssetRisk.HighestRiskRating.RiskRatingKey", ComparisonOperator.Equal, iRating));

			result += PerformSearch(doComposite, false);

			return result;
		}
		
		public void OnZoomAsset(object oItemKey)
		{
			Result result = Result.Success;
			// The grid key is read as an asset key, the asset is loaded, and its type code is
			// mapped to a viewer moniker for OpenInfoViewer; the viewer opens only if the load
			// succeeded, and since the method returns nothing any failure result is dropped.
			int iAssetKey = Welririx.Core.Converter.CastToInt(oItemKey);
			IAsset oAsset = NewComponent("Welririx.AssetManagement.Asset") as IAsset;
			if (oAsset != null)
			{
				oAsset.AssetKey = iAssetKey;
				result += oAsset.LoadByKey();
				
				string outputPage = AssetManagement.BaseClassUtil.GetAssetMonikerFromTypeCode(oAsset.AssetType.AssetType);

				if (result.IsSuccess)
					result += base.OpenInfoViewer(outputPage, oAsset.AssetKey, "");
			}

			return;
		}
		
		public void OnZoomRisk(object oItemKey)
		{
			Result result = Result.Success;
			int iAssetKey = Welririx.Core.Converter.CastToInt(oItemKey);
			IAsset oAsset = NewComponent("Welririx.AssetManagement.Asset") as IAsset;
			if (oAsset != null)
			{
				oAsset.AssetKey = iAssetKey;
				result += oAsset.LoadByKey();

				if (result.IsSuccess)
				{
					// The details applet receives the asset key and OnPerformSearch as its
					// delegate, through which this search can be rerun.
					result = CallChildApplet("Welririx.AssetManagement.LHAssetRiskEventDetailsApplet", new EventDelegate(OnPerformSearch), new object[] {oAsset.AssetKey});
				}
			}
		}
		#endregion


		/// <summary>
		/// Each helper adds one item per entry of its CompList collection, with the entry's text as
		/// label and its key or code as value; a missing collection adds nothing and still returns
		/// success.
		/// </summary>
		private Result LoadAssetType(DropDownBox ddb)
		{
			Result result = Result.Success;
			IAssetTypeCollection oAssetTypeColl = CompList.GetByID(_ASSETTYPE) as IAssetTypeCollection;
			if (oAssetTypeColl != null)		// All should've been done in Prebuild
			{
				foreach (IAssetType oAssetType in oAssetTypeColl.PurchasedAssetTypes)
				{
					// Item values here are the asset type codes as text, not database keys.
					DropDownItem itemNew = new DropDownItem( oAssetType.Description, oAssetType.AssetType.ToString(), "");
					ddb.Items.Add( itemNew );
				}
			} 
			return result;
		}
		
		private Result LoadFailure(DropDownBox ddb)
		{
			Result result = Result.Success;
			IFailureCollection oFailureColl = CompList.GetByID(_FAILURE) as IFailureCollection;
			if (oFailureColl != null)		// All should've been done in Prebuild
			{
				foreach (IFailure oFailure in oFailureColl)
				{
					DropDownItem itemNew = new DropDownItem( oFailure.Failure, oFailure.FailureDefinitionKey.ToString(), "");
					ddb.Items.Add( itemNew );
				}
			} 
			return result;
		}
		
		private Result LoadRiskRating(DropDownBox ddb)
		{
			Result result = Result.Success;
			IRiskRatingCollection oRiskRatingColl = CompList.GetByID(_RISKRATING) as IRiskRatingCollection;
			if (oRiskRatingColl != null)		// All should've been done in Prebuild
			{
				foreach (IRiskRating oRiskRating in oRiskRatingColl)
				{
					DropDownItem itemNew = new DropDownItem( oRiskRating.Name, oRiskRating.RiskRatingKey.ToString(), "");
					ddb.Items.Add( itemNew );
				}
			} 
			return result;
		}

	}
	
}
