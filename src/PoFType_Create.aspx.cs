/*
 * Code-behind for the page that creates a probability-of-failure type: it declares the page
 * controls, and during OnInit it runs InitializeComponent, which sets the header title and hooks
 * the empty Page_Load to the Load event before the base page initializes.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class PoFType_Create : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// These protected fields follow the ASP.NET convention of binding to the markup controls
		/// that have matching IDs.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.GroupArea GAPoFType_Create;
		protected Welririx.UI.Web.Controls.EditBox EBPoFType;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBExpiryDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.DropDownBox ddbAssetType;
		protected Welririx.UI.Web.Controls.EditBox EBFormula;
		protected Welririx.UI.Web.Controls.Grid gAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcAssetType;
		protected Welririx.UI.Web.Controls.GridColumn gcUnitType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeatureType;
		protected Welririx.UI.Web.Controls.GridColumn gcFeature;
		protected Welririx.UI.Web.Controls.Grid gRatingItems;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDateExpired;
		protected Welririx.UI.Web.Controls.GridColumn gcValue;
		protected Welririx.UI.Web.Controls.GridColumn gcPoFTypeItemKey;
	
		/// <summary>
		/// Empty on purpose here; the page's behaviour comes from the base Page class and its
		/// controls.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the header title and Load handler are already set
			// when base initialization runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			base.HeaderTitle = "Create Probability of Failure Type";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
