/*
 * Runs the search screen for consequence-of-failure groups. Its add action opens a create applet
 * as a child with AddCoFGroup as the delegate, and AddCoFGroup reruns the search.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Workflow;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement;
using Welririx.Search;

namespace Welririx.AssetManagement.Risk.Mgmt
{

	/// <summary>
	/// Summary description for CoFGroupLookupApplet.
	/// </summary>
	public class CoFGroupLookupApplet : Welririx.Search.SearchApplet
	{
		protected const	string	_COMPONENT_COFGROUP				= "Welririx.AssetManagement.Risk.Mgmt.CoFGroup";
        protected const string _PAGE_LOOKUP         = @"/Configuration/CoFGroup_Lookup.ascx";
	
		public override Result InitView()
		{
			// Only the two-argument overload is used, with false, loading the control at PagePath
			// plus _PAGE_LOOKUP.
			return InitView(false, PagePath + _PAGE_LOOKUP);
		}
		
		public Result OnCoFGroupAdd()
		{
			Result result = Result.Success;

			try
			{
				result = CallChildApplet("Welririx.AssetManagement.Risk.Mgmt.CoFGroupCreateApplet", new EventDelegate(AddCoFGroup) );
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}


		public Result AddCoFGroup(params object[] items)
		{
			Result result = Result.Success;
			try
			{
				// The items passed back are ignored, and errors are shown as a message box with
				// the full exception text instead of an error box.
				result += PerformSearch();
			}
			catch(Exception exc)
			{
				OpenMessageBox(exc.ToString());
			}
			
			return result;
		}
		
	}
}
