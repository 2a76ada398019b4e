/*
 * Code-behind for the risk event type info viewer page, built on InfoViewerPage. It declares the
 * page's controls: the navigation bar buttons, the edit boxes for failure definition and PoF
 * fields, the rating drop-downs, and the CoF type and mitigation grids with their columns. During
 * OnInit it sets the header title, and Page_Load does nothing.
 */
using System;

using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class RiskEventType_Viewer : InfoViewerPage
	{
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected  Welririx.UI.Web.Controls.GroupBox bgRiskEventType;
		protected  Welririx.UI.Web.Controls.EditBox EBFailureDefinition;
		protected  Welririx.UI.Web.Controls.EditBox EBPoFType;
		protected  Welririx.UI.Web.Controls.EditBox EBPoFFormula;
		protected  Welririx.UI.Web.Controls.EditBox EBPoFNA;
		protected  Welririx.UI.Web.Controls.DropDownBox ddPoFRating;
		protected  Welririx.UI.Web.Controls.EditBox EBCoFGroup;
		protected Grid gCoFType;
		protected Grid gMitigations;
		protected  Welririx.UI.Web.Controls.DropDownBox ddbMethod;
		protected GridColumn gcCoFTypeKey;
		protected GridColumn gcMethod;
		protected GridColumn gcFormula;
		protected GridColumn gcCoFRatingKey;
		protected GridColumn gcCoFRating;
		protected GridColumn gcCoFRatingValue;

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// The header title and Load handler are set here, before base.OnInit, so they are
			// already in place when the base initialization runs.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Risk Event Type InfoViewer";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
