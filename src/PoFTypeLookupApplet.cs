using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.Search;
namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// This is the Lookup Applet for the PoF Type Component located in AssetManagement.
    /// </summary>
    /// 
    public class PoFTypeLookupApplet : SearchApplet
    {
        #region Constructors
        #endregion
        #region Private Constant String
        protected const string _COMPONENT_POFTYPE = "Welririx.AssetManagement.Risk.Mgmt.PoFType";


        /// <summary>
        /// This value is appended directly to base.PagePath with no separator added, so the leading
        /// slash is what joins the two parts.
        /// </summary>
        protected const string _PAGE_LOOKUP = "/Configuration/PoFType_Lookup.ascx";
        #endregion
        #region Base code Initial View
        /// <summary>
        /// 
        /// Base Code called after sucessfull login
        /// The applet is initiated first before calling this method
        /// Initial screen is loaded.
        /// </summary>
        /// <returns> Result object </returns>
        public override Result InitView()
        {
            // The view is the user control at base.PagePath followed by _PAGE_LOOKUP, so moving
            // the .ascx file means changing the constant, not this call.
            return base.InitView(false, base.PagePath + _PAGE_LOOKUP);
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// This method is called after a successfull login and the InitView method.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // The result of the SearchApplet initial load is returned as is, so a failure there
            // reaches the caller.
            result = base.InitialLoad();
            return result;    
        }
        
    }
}
