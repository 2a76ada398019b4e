using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	/// <summary>
	/// Creates or edits one CoFGroup. The component is held in CompList under _COFGROUP, and every
	/// handler here looks it up by that ID.
	/// </summary>
	public class CoFGroupCreateApplet : VisualApplet
	{
        private const string _COFGROUP						= "CoFGroup";

		protected const	string	_PAGE_CREATE		= @"/Configuration/CoFGroup_Create.aspx";
		protected const	string	_COMPONENT_COFGROUP			= "Welririx.AssetManagement.Risk.Mgmt.CoFGroup";
		protected const	string	_COMPONENT_COFTYPE			= "Welririx.AssetManagement.Risk.Mgmt.CoFType";
		

		public override Result InitView()
		{
			Result result = Result.Success;
			// With no calling applet the page becomes the main view. When called from another
			// applet it opens in an 800x536 modal window instead.
			if (ParentDelegate == null)		//no other applets have called this one
				result = SetViewPage(PagePath + _PAGE_CREATE);
			else
				result = OpenModalWindow(PagePath + _PAGE_CREATE, 800, 536, "Create Consequence of Failure Group");
			return result;
		}
		/// <summary>
		/// Edit entry point. It fills the component added by SetDefaultValues. If that component is
		/// missing it returns Success without showing any page.
		/// </summary>
		public Result InitView(int CoFGroupKey)
		{
			Result result = Result.Success;
			ICoFGroup oCoFGroup = CompList.GetByID(_COFGROUP) as ICoFGroup;
			if (oCoFGroup != null)		//componetents loaded in Prebuild()
			{
				oCoFGroup.CoFGroupKey = CoFGroupKey;
				result += oCoFGroup.LoadByKey();
				if(result.IsSuccess)
				{
					string strPage = PagePath + _PAGE_CREATE;
					result = SetViewPage(strPage);
				}
			}
			return result;
		}

		
		override protected Result InitialLoad()
		{	
			Result result = Result.Success;
			result = base.InitialLoad();
			return result;
		}

		override protected Result SetDefaultValues()
		{
			Result result = Result.Success;
			result = base.SetDefaultValues();
			if(result.IsSuccess)
			{
				// Recursive collection processing is turned on because the CoFTypes children added
				// by AddCoFTypeCoFGroup are never saved on their own.
				ICoFGroup oCoFGroup = NewComponent(_COMPONENT_COFGROUP) as ICoFGroup;
				if (oCoFGroup != null)
				{
					oCoFGroup.ProcessCollectionsRecursively = true;
					CompList.Add(oCoFGroup, _COFGROUP);		// Use the CoFGroup in this list for the edit funcitonality
				}
			}
			return result;
		}

		/// <summary>
		/// Callback from the CoF type lookup. Each item is a CoFType key, and a key already linked
		/// to the group is skipped.
		/// </summary>
		public Result AddCoFTypeCoFGroup(params object[] items)
		{
			Result result = Result.Success;
			try
			{
				ICoFGroup oCoFGroup = CompList.GetByID(_COFGROUP) as ICoFGroup;
				if (oCoFGroup != null)
				{
					int i = oCoFGroup.CoFTypes.Count;
					foreach (object key in items)
					{
						if(CheckForDuplicate(oCoFGroup,Converter.CastToInt(key)) == true)
						{
							ICoFTypeCoFGroup oCoFTypeCoFGroup = (ICoFTypeCoFGroup)oCoFGroup.CoFTypes.NewChild();
							if ((key != null) && (oCoFTypeCoFGroup.CoFType != null))
							{
								oCoFTypeCoFGroup.CoFType.CoFTypeKey = Converter.CastToInt(key);
							}
						}
					}
					GridState oGridstate = (GridState)GetControlValue(GetDecoratedName("gCoFType"));
					if (oGridstate != null)
						result = oGridstate.Refresh(true);
				}
			}
			catch(Exception exc)
			{
				result += OpenMessageBox(exc.ToString());
			}
			return result;
		}
		
		/// <summary>
		/// Returns true when no existing child has the key, meaning the key may be added.
		/// </summary>
		private bool CheckForDuplicate(ICoFGroup oCoFGroup, int AddingCoFTypeKey)
		{
			bool RetVal = true;
			foreach(ICoFTypeCoFGroup oCoFTypeCoFGroup in oCoFGroup.CoFTypes)
			{
				if(oCoFTypeCoFGroup.CoFType.CoFTypeKey ==  AddingCoFTypeKey)
				{
					RetVal = false;
					break;
				}
			}
			return RetVal;
		}

		public virtual Result OnCoFTypeAdd()
		{
			Result result = Result.Success;
			try
			{
				// The lookup hands the selected keys back through AddCoFTypeCoFGroup.
				result = CallChildApplet("Welririx.AssetManagement.Risk.Mgmt.CoFTypeLookupApplet", new EventDelegate(AddCoFTypeCoFGroup), 
					true, true,  _COMPONENT_COFTYPE, "CoFType", -1, "Select CoF Type", 0,0,0);
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		public Result OnSaveCoFGroup()
		{
			Result result = Result.Success;
			
			ICoFGroup oCoFGroup = CompList.GetByID(_COFGROUP) as ICoFGroup;
			if (oCoFGroup != null)
			{
				result = oCoFGroup.ValidateData();
				if (!result.IsSuccess)
				{
					return result;
				}
				// IsLoaded is set only when InitView(int) loaded a record, so it tells an edit
				// from a create.
				if (!oCoFGroup.IsLoaded)
				{
					result = oCoFGroup.Add();
				}
				else
				{
					result = oCoFGroup.Update();
				}
				if (result.IsSuccess)
				{
					string str = LoadLocalString("CoFGroupSaved", "CoFGroupSaved");
					result += OpenMessageBox( str );
					result += CloseModalView();
				}
			}
			return result;
		}

        
	}

}
