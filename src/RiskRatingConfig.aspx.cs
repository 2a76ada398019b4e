using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Risk.Mgmt
{
public class RiskRatingConfig : Welririx.UI.Web.Controls.Page
{
	/// <summary>
	/// These fields are filled by ID from controls declared in the markup; renaming one without the
	/// markup leaves it null.
	/// </summary>
	protected Welririx.UI.Web.Controls.NavigationBar NavBar;
	protected Welririx.UI.Web.Controls.Button btnSave;
	protected Welririx.UI.Web.Controls.Button btnSpace;
	protected Welririx.UI.Web.Controls.Button btnClose;
	protected Welririx.UI.Web.Controls.GroupArea GARiskRating;
	protected Welririx.UI.Web.Controls.Grid gRiskRating;

	private void Page_Load(object sender, System.EventArgs e)
	{
	}

	protected override void OnInit(System.EventArgs e)
	{
		// CODEGEN: This call is required by the ASP.Net Web Form Designer.
		InitializeComponent();
		// InitializeComponent runs first so the header title and the Load handler are in place
		// before the base page's Init processing.
		base.OnInit(e);
	}

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        this.HeaderTitle = "Risk Rating";
        this.Load += new System.EventHandler(this.Page_Load);
	}
}
}
