/*
 * Code-behind for the CoF type lookup control. It declares fields for the controls in its markup,
 * which the lookup applet finds by name, such as NavBar, btnSelect, btnAction and gCoFType. OnInit
 * attaches the empty Page_Load handler before the base initialization runs.
 */
namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    	
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	public class CoFType_Lookup : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// control goes on through its lifecycle.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Initializes component of the CoF Type Lookup
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion

		/// <summary>
		/// ASP.NET assigns these protected fields from the controls in the markup whose IDs match
		/// the field names, so renaming one means renaming its markup ID too.
		/// </summary>
		protected Welririx.UI.Web.Controls.SearchGridLayout sglCoFType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox EBCoFType;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.Grid gCoFType;
		protected Welririx.UI.Web.Controls.GridColumn gcCoFTypeKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcFormula;
		protected Welririx.UI.Web.Controls.GridColumn gcMethod;
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;
		protected Welririx.UI.Web.Controls.Button btnAction;
		protected Welririx.UI.Web.Controls.MenuCommand mcCOFTMenu;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		protected Welririx.UI.Web.Controls.Button btnPrint;
		protected Welririx.UI.Web.Controls.Button btnSpace;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.Button btnClose;
	}
}
