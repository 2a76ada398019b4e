using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Web;

using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt 
{
	/// <summary>
	///		Summary description for RiskEventType_Create.
	/// </summary>
	public class RiskEventType_Create : Page
	{
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea GARiskEventType_Create;
		protected EditBox EBFailureDefinition;
		protected EditBox EBPoFType;
		protected EditBox EBPoFFormula;
		protected EditBox EBPoFNA;
		protected DropDownBox ddPoFRating;
		protected EditBox EBCoFGroup;
		protected DropDownBox ddbMethod;
		protected Grid gCoFType;
		protected Grid gMitigations;
		protected Grid gAssetType;
		protected GridColumn gcAssetType;
		protected GridColumn gcUnitType;
		protected GridColumn gcFeatureType;
		protected GridColumn gcFeature;
		protected Grid gRatingItems;
		protected GridColumn gcName;
		protected GridColumn gcDateExpired;
		protected GridColumn gcValue;
		protected GridColumn gcPoFTypeItemKey;

		/// <summary>
		/// Attached to Load in InitializeComponent. The page has no load-time logic of its own; it
		/// only declares its controls and sets a title.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
	{
		}

	protected override void OnInit(EventArgs e)
	{
		//
		// CODEGEN: This call is required by the ASP+ Windows Form Designer.
		//
		InitializeComponent();
		// InitializeComponent runs before base.OnInit, so the header title is already set and the
		// Load handler already attached when the base page initializes.
		base.OnInit(e);
	}
	
	/// <summary>
	///		Required method for Designer support - do not modify
	///		the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{

		base.HeaderTitle = "Create Risk Event Type";
		this.Load += new System.EventHandler(this.Page_Load);
	}

		public RiskEventType_Create()
		{
		}
}
}
