/*
 * Code-behind for the page that creates a probability-of-failure multiplier. It declares edit
 * boxes, a method drop-down, an asset group grid with key, name and description columns, and save,
 * spacer and close buttons. On init it sets the header title and attaches an empty Load handler.
 * Its ddbMethod, EBFormula and gAssetGroups IDs are the same control names MitigationViewerApplet
 * reads, toggles and refreshes.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt {
	/// <summary>
	/// Summary description for PoFMultiplier_Create.
	/// </summary>
	public class PoFMultiplier_Create : Welririx.UI.Web.Controls.Page {

		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupArea GAPoFMultiplier_Create;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBPoFMultiplier;
		protected Welririx.UI.Web.Controls.EditBox EBFormula;
		protected Welririx.UI.Web.Controls.EditBox EBValue;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected Welririx.UI.Web.Controls.GridColumn gcGroupKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDesc;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClose;
		protected Welririx.UI.Web.Controls.Grid gAssetGroups;

		protected void Page_Load(object sender, System.EventArgs e) {
			
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the title and Load handler are set
		/// before base initialization.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {    
			base.HeaderTitle = "Create Probability of Failure Multiplier";
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

	} // eoc
} // eon
