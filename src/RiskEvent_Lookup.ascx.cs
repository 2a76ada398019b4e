using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Framework;
using Welririx.Search;
using Welririx.UI.Data.Binding;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// ASCX page to select Risk Events from a grid.
	/// </summary>
	public class RiskEvent_Lookup : UserControl
	{
		#region Controls

		/// <summary>
		/// ASP.NET assigns these protected fields from the markup by control ID, so each name must
		/// match its ID.
		/// </summary>
		protected SearchGridLayout sglRiskEvent;
		protected DropDownBox ddbAssetType;
		protected EditBox EBFailureDefinition;
		protected EditBox EBPoFType;
		protected EditBox EBPoFDescription;
		protected EditBox EBCriticality;
		protected EditBox EBRiskRating;
		protected Grid gRiskEvent;
		protected GridColumn gcRiskEventKey;
		protected GridColumn gcAsset;
		protected GridColumn gcFailureDefinition;
		protected GridColumn gcPoFType;
		protected GridColumn gcPoFMultiplier;
		protected GridColumn gcPoFDescription;
		protected GridColumn gcTotalCoF;
		protected GridColumn gcCoFMultiplier;
		protected GridColumn gcCriticality;
		protected GridColumn gcMaximumRiskScore;
		protected GridColumn gcMitScore;
		protected GridColumn gcRiskScore;
		protected GridColumn gcRiskCost;
		protected GridColumn gcRiskRating;
		protected NavigationBar NavBar;
		protected Button btnSelect;
		protected Button btnSearch;
		protected Button btnPrint;
		protected Button btnSpace;
		protected Button btnClear;
		protected Button btnClose;

		#endregion

		#region Event Handlers

		/// <summary>
		/// When the page loads, it will handle all the 
		/// set up and preparation work that's needed before the page can be viewed
		/// </summary>
		/// <param name="sender">An Object type parameter that tells you which Object raised the event that calls this Object.</param>
		/// <param name="e">An EventArgs type parameter that contains the event data.</param>
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Event handler called when the page is initialising
		/// </summary>
		/// <param name="e">EventArgs eventargs synthax</param>
		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so Page_Load is subscribed before the
			// control's Init processing.
			InitializeComponent();
			base.OnInit( e );
		}
		#endregion

		#region Form Designer Stuff
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// The special method InitializeComponent() gets automatically changed every time
		///  you modify the layout of the page with the HTML designer.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion
	}//End of Class RiskEvent_Lookup

    /// <summary>
    /// This class defines the controller object for the Lookup view over the 
    /// RiskEvent component.
    /// </summary>
    public class RiskEventLookupApplet : SearchApplet
    {
        #region Constants
        /// <summary>
        /// The Risk Event component ID.
        /// </summary>
        protected const string _COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskEvent";
        /// <summary>
        /// The path of the Risk Event lookup view.
        /// </summary>
        protected const string _PAGE_LOOKUP = "/RiskEvent/RiskEvent_Lookup.ascx";
        /// <summary>
        /// Key under which SetDefaultValues stores the purchased asset types in CompList and from
        /// which LoadAssetType reads them back.
        /// </summary>
        private const string _ASSETTYPE = "AssetTypeCollection";
        #endregion

        #region IApplet Implementation
        public override Welririx.Core.Result InitView()
        {
            // Without a parent delegate the lookup is a standalone search. With one, another
            // applet opened it to pick rows, and OnSelect hands the chosen keys back.
            if (this.ParentDelegate == null)
            {
                return InitView(false, PagePath + _PAGE_LOOKUP);
            }
            else
            {
                return InitView(true, false, PagePath + _PAGE_LOOKUP);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Performs the initial loading of the page.
        /// </summary>
        /// <returns>The result of the operation</returns>
        protected override Welririx.Core.Result InitialLoad()
        {

            Welririx.Core.Result r = Result.Success;

            if (this.ParentDelegate == null)
            {
                // Standalone use has no caller to receive selected keys, so the Select button is
                // hidden.
                NavigationBar pnavBar = this.FindControl("NavBar") as NavigationBar;
                Button btnSelect = pnavBar.FindControl("btnSelect") as Button;
                if (btnSelect != null)
                {
                    btnSelect.Visible = false;
                }
            }
            else
            {
                NavigationBar pnavbar = this.FindControl("NavBar") as NavigationBar;
                Grid gridRiskEvent = this.FindControl("gRiskEvent") as Grid;
                if (gridRiskEvent != null)
                {
                    // As a picker the grid allows several rows at once; OnSelect returns the key
                    // of every selected row.
                    gridRiskEvent.MultiSelect = true;
                    foreach (GridColumn gc in gridRiskEvent.Columns)
                    {
                        // Columns that have a Zoom value get it blanked while the grid serves as a
                        // picker for a parent.
                        if (gc.Zoom != null)
                        {
                            gc.Zoom = "";
                        }
                    }
                }
            }

            // The drop-down is found under its decorated search-combo ID, not under the field
            // name.
            DropDownBox ddbAssetType = this.FindControl("SearchCombo_ddbAssetType") as DropDownBox;
            if (ddbAssetType != null)
            {
                // Asset types are added only to an empty list, so a repeat load does not add them
                // twice.
                if (ddbAssetType.Items.Count == 0)
                {
                    r += this.LoadAssetType(ddbAssetType);
                }
                // Value "1" with blank text is the "all asset types" entry. PerformSearch adds no
                // asset-type condition for 1, and ClearForm resets to it.
                DropDownItem item = new DropDownItem("","1","");
                ddbAssetType.Items.Add(item);
                ddbAssetType.DefaultValue = "1";
            }

            r += base.InitialLoad();
            return r;
        }

        protected override Result SetDefaultValues()
        {
            Result r = base.SetDefaultValues();

            // The purchased asset types are stored only when the load succeeds. A failed load
            // comes back in the result, and LoadAssetType then finds nothing and adds no items.
            if (this.CompList != null)
            {
                IAssetTypeCollection assetTypes = this.NewComponent<IAssetTypeCollection>();

                r += assetTypes.Load();

                if (r.IsSuccess)
                {
                    this.CompList.Add(assetTypes.GetPurchasedAssetTypesCollection(), _ASSETTYPE);
                }
            }
            return r;
        }
        
        /// <summary>
        /// Clears the form. Sets all the Asset Type to 1 -> All AssetType
        /// </summary>
        /// <returns>Result returned from the operation.</returns>
        public override Welririx.Core.Result ClearForm()
        {
            // Resets the asset type to "1" (all asset types) so a cleared form searches every
            // type.
            Result result = Result.Success;
            string assetCtrl = this.GetDecoratedName ("ddbAssetType");
            result += this.SetControlValue(assetCtrl, "1");
            result += base.ClearForm();
            return result;
        }

        /// <summary>
        /// When a row is selected from the search results, this method
        /// is called to communicate the appropriate page to open and the keys of
        /// all chosen rows.
        /// </summary>
        /// <returns>The result of performing the operation.</returns>
        public Welririx.Core.Result OnSelect()
        {
            Result result = Result.Success;

            try
            {
                // With no parent there is nobody to return keys to, so this returns Success
                // without closing.
                if (this.ParentDelegate == null)
                {
                    return result;
                }

                ArrayList keys = new ArrayList();
                string grdID = GetDecoratedName("gRiskEvent");
                GridState gsSearch = GetControlValue(grdID) as GridState;

                // Nothing happens unless at least one row is selected. Each selected row gives its
                // RiskEventKey cell, and CloseModalView passes the whole array to the parent.
                if (gsSearch != null && gsSearch.SelectedKey != null)
                {
                    foreach (GridState.GridRow row in gsSearch.SelectedRows)
                    {
                        keys.Add(row.Cells["RiskEventKey"].Value);
                    }
                    result = this.CloseModalView(keys.ToArray());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported in an error box and do not reach the returned result.
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Sets the search filter. This usually is a "WHERE" clause. This 
        /// clause gets filled from the controls that have contain information as 
        /// to which rows you are searching for.
        /// </summary>
        /// <returns>Returns the result of performing the operation.</returns>
        public override Welririx.Core.Result PerformSearch()
        {
            Result result = Result.Success;
            //AssetType
            string assetType = this.GetDecoratedName("ddbAssetType");
            int assetTypevalue = Converter.CastToInt(this.GetControlValue(assetType));
            DBOperativeCollection oCollSearchFilter = new DBOperativeCollection();
            // "1" means all asset types, so no condition is added. Any other value filters on an
            // exact asset-type match.
            if (assetTypevalue != 1) // Check if user selected All Asset Type
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.Asset.AssetType.AssetType", ComparisonOperator.EqualTo, assetTypevalue));

            //Failure Definition
            string failure = this.GetDecoratedName("EBFailureDefinition");
            string failureDef = Converter.CastToString(this.GetControlValue(failure));
            // An empty box adds no condition. Non-empty text boxes use Contains, so partial text
            // matches. For example, asset type 1 with Criticality "High" gives one condition:
            // Criticality.Name contains "High".
            if (failureDef != "")
            {
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.FailureDefinition.Failure", ComparisonOperator.Contains, failureDef));
            }

            //PoF Type
            string pofType = this.GetDecoratedName("EBPoFType");
            string pofTypeValue = Converter.CastToString(this.GetControlValue(pofType));
            if (pofTypeValue != "")
            {
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.PoFType.Name", ComparisonOperator.Contains, pofTypeValue));
            }

            //PoF Description
            string pofDescription = this.GetDecoratedName("EBPoFDescription");
            string pofDescriptionValue = Converter.CastToString(this.GetControlValue(pofDescription));
            if (pofDescriptionValue != "")
            {
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.RiskEventResult.PoFDescription.Name", ComparisonOperator.Contains, pofDescriptionValue));
            }

            //Criticality
            string criticality = this.GetDecoratedName("EBCriticality");
            string criticalityValue = Converter.CastToString(this.GetControlValue(criticality));
            if (criticalityValue != "")
            {
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.RiskEventResult.Criticality.Name", ComparisonOperator.Contains, criticalityValue));
            }

            //Risk Rating
            string riskRating = this.GetDecoratedName("EBRiskRating");
            string riskRatingValue = Converter.CastToString(this.GetControlValue(riskRating));
            if (riskRatingValue != "")
            {
                oCollSearchFilter.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.RiskEventResult.RiskRating.Name", ComparisonOperator.Contains, riskRatingValue));
            }

            // If every box is empty and the asset type is "1", an empty filter collection is
            // passed to the base search.
            result += base.PerformSearchUsingWhereOps(oCollSearchFilter);
            return result;
        }

        /// <summary>
        /// Fills the drop-down with one item per purchased asset type, using the description as
        /// text and the asset-type number as value. If the collection is not in CompList, no items
        /// are added and the result is still Success.
        /// </summary>
        private Result LoadAssetType(DropDownBox ddb)
        {
            Result result = Result.Success;
            IAssetTypeCollection assetTypes = (IAssetTypeCollection)this.CompList.GetByID(_ASSETTYPE);
            if (assetTypes != null)
            {
                DropDownItem item;
                foreach (IAssetType oAssetType in assetTypes.PurchasedAssetTypes)
                {
                    item = new DropDownItem(oAssetType.Description, oAssetType.AssetType.ToString(), "");
                    ddb.Items.Add(item);
                }
            }
            return result;
        }
        #endregion
    }//End of Class RiskEventLookupApplet

}
