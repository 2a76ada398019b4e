/*
 * Code-behind for the PoF description configuration page. It declares the controls the markup
 * binds to, then on init sets the header title and attaches an empty Page_Load handler. The grid's
 * ID matches the gPoFDescription name the description applet searches for deleted keys.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Collections;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt {
	/// <summary>
	/// Summary description for PoFDescriptionConfig.
	/// </summary>
	public class PoFDescriptionConfig : Welririx.UI.Web.Controls.Page {

		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GroupArea GAPoFDescription;
		protected Welririx.UI.Web.Controls.Grid gPoFDescription;
		protected Welririx.UI.Web.Controls.Button button3;
	
		private void Page_Load(object sender, System.EventArgs e) {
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

		private void InitializeComponent()
        {    
			base.HeaderTitle = "PoF Description";

			this.Load += new System.EventHandler(this.Page_Load);  
		}

		#endregion

	} // eoc

} // eon
