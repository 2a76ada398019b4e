using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Web;

using Welririx.UI.Web.Controls;
namespace Welririx.AssetManagement.Risk.Mgmt 
{
	/// <summary>
	///		Summary description for RiskEventTypeCoF_Popup.
	/// </summary>
	public class RiskEventTypeCoF_Popup : Page
	{
		/// <summary>
		/// ASP.NET fills these fields from the markup controls with matching IDs, so a rename here
		/// must also be made in the markup.
		/// </summary>
		protected NavigationBar NavBar;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea GACoFTypeRating;
		protected EditBox EBCoFType;
		protected EditBox EBDescription;
		protected EditBox EBDefaultValue;
		protected EditBox ebMethod;
		protected DropDownBox ddbRating;

		protected void Page_Load(object sender, System.EventArgs e)
	{
		}

	protected override void OnInit(EventArgs e)
	{
		//
		// CODEGEN: This call is required by the ASP+ Windows Form Designer.
		//
		InitializeComponent();
		// The title and Load handler are set up before base initialization runs.
		base.OnInit(e);
	}
	
	/// <summary>
	///		Required method for Designer support - do not modify
	///		the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{

		base.HeaderTitle = "Risk Event Type's Consequence of Failure Type Rating";
		this.Load += new System.EventHandler(this.Page_Load);
	}

		public RiskEventTypeCoF_Popup()
		{
		}
}
}
