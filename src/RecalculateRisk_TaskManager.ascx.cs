using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx;
using Welririx.Core;
using Welririx.HTML;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.WebControls;
using Welririx.ADMINISTRATION;
using Welririx.AssetManagement;

using Welririx.Security;
using Welririx.Jurisdiction;
using Welririx.Label;
using Welririx.Workflow;
using Welririx.Foundation;
using Welririx.Rates;
using Welririx.Inspection;
using Welririx.Core.Exceptions;
using Welririx.Structures;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	///     Applets are Welririx flavored UserControls. There are two types of applets
	///     1. Contained Applets - An applet that can contain other applets
	///     2. Containee Applets - An applet contained by a contained applet
	///     
	///     This applet is a Containee Applet.  It can be added to a an existing Contained Applet.
	///
	/// This applet is meant to be used inside a table
	/// </summary>	
	public class  RecalculateRisk_TaskManager : System.Web.UI.UserControl
	{
		/// <summary>
		/// This method is empty. It exists only as the Load handler attached in
		/// InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before Init is
			// raised and well before Load. Calling it a second time would attach the handler
			// twice.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
