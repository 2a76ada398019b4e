using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Summary description for CoFGroup_Create.
	/// </summary>
	public class CoFGroup_Create : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field is bound to the markup control with the same ID, so renaming one means
		/// renaming the other.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox EBCoFGroup;
		protected Welririx.UI.Web.Controls.Grid gCoFType;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the header title and Load handler are
		/// already set when the base page initialises.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Create Consequence of Failure Group";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
