using System;
using System.Collections;
using Welririx.AssetManagement.Risk.Mgmt;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.DataAccess;
using Welririx.Security.Authentication;
using Welririx.Security.General;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Risk.Mgmt
{

	/// <summary>
	/// Summary description for RiskHistoryViewerApplet.
	/// </summary>
	public class RiskHistoryViewerApplet:InfoViewerApplet
	{

		#region constants

		protected const string m_COMPONENT = "Welririx.AssetManagement.Risk.Mgmt.RiskHistory";
		protected const string m_RISKHISTORY = "RiskHistory";
        protected const string m_PAGE_VIEWER = "/RiskHistory/RiskHistory_Viewer.aspx";

		#endregion

		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();
			if (this.CompList != null)
            { 
                // Created for the current user. If creation yields null, nothing is registered and
                // later handlers find no component.
                IRiskHistory oRiskHistory = (IRiskHistory) this.NewComponent(m_COMPONENT, this.CurrentUser);
				if (oRiskHistory!=null)
                { 
                    this.CompList.Add(oRiskHistory, m_RISKHISTORY);
                }
            }
            return oResult;
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success; // init to success
			try
			{
				oResult = base.InitialLoad();
                IRiskHistory oRiskHistory = (IRiskHistory) this.CompList.GetByID(m_RISKHISTORY);
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

        public Result InitView(int RiskHistoryKey)
		{
			Result oResult = Result.Success;
            
            // Binds the info viewer to the key and component ID before the component is fetched
            // and loaded.
            InitInfoViewer(RiskHistoryKey, m_RISKHISTORY);

            IRiskHistory oRiskHistory = (IRiskHistory) this.CompList.GetByID(m_RISKHISTORY);
			
			if (oRiskHistory!=null)
			{
				oRiskHistory.RiskHistoryKey = RiskHistoryKey;

				// The key is assigned first because LoadByKey reads it. The window opens only
				// after a successful load; a failed load returns its result and opens nothing.
				oResult+=oRiskHistory.LoadByKey();
				if (oResult.IsSuccess)
				{
                    IRiskHistoryAssetGroupCollection oRiskHistoryAssetGroupCol = oRiskHistory.AssetGroups;
					if (oRiskHistoryAssetGroupCol!=null)
					{
                        foreach (IRiskHistoryAssetGroup oRiskHistoryAssetGroup in oRiskHistoryAssetGroupCol)
						{
                            int iRiskHistoryAssetGroupKey = oRiskHistoryAssetGroup.RiskHistoryAssetGroupKey;
						}
					}
					//Open InfoViewerApplet: 
                    string vPagePath = this.PagePath + m_PAGE_VIEWER;
                    oResult += this.OpenWindow(vPagePath, 810, 486);					
				}
			}
            return oResult;
		}

		/// <summary>
		/// The steps run in order and stop at the first failure: validation, then the default
		/// update rule, then the history snapshot. No snapshot is taken of data that failed either
		/// earlier step. Exceptions are shown in the error box, and the result so far is returned.
		/// </summary>
		public Result OnSaveRiskHistory()
		{
			Result oResult = Result.Success;
			try
			{
                IRiskHistory oRiskHistory = (IRiskHistory) this.CompList.GetByID(m_RISKHISTORY);
                if (oRiskHistory!=null)
                {
                    oResult = oRiskHistory.ValidateData();
                    if (! oResult.IsSuccess)
                    {
                        return oResult;
                    }
                    oResult += this.DefaultUpdateRule();
					if (!oResult.IsSuccess)
					{
						return oResult;
					}
					oResult += this.CreateHistoryNow(oRiskHistory);
					if (!oResult.IsSuccess)
					{
						return oResult;					
					}
				}
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		public virtual Result NewItemOnGrid()
		{
			Result oResult = Result.Success;
			try
			{
                // The keys picked in the asset group lookup come back through
                // AddRiskHistoryAssetGroups.
                oResult += this.CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet", new EventDelegate(this.AddRiskHistoryAssetGroups), new object[2] {true, true});
            }
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		public Result OnClosePage()
		{
			Result oResult = Result.Success;
			try
			{
				this.CleanUpStateSettings();
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

        /// <summary>
        /// items holds asset group keys. Keys already present are skipped. Update runs only when at
        /// least one child was created, and the grid is refreshed either way.
        /// </summary>
        public Result AddRiskHistoryAssetGroups(params object[] items)
		{
			Result oResult = Result.Success;
            bool IsChildAdded=false;
			try
			{
                IRiskHistory oRiskHistory = (IRiskHistory) CompList.GetByID(m_RISKHISTORY);
                if (oRiskHistory != null)
				{
                    foreach(Object item in items)
                    {
                        if (this.CheckForDuplicate(oRiskHistory,Converter.CastToInt(item))==true)
                        {
                            IRiskHistoryAssetGroup oRiskHistoryAssetGroup = (IRiskHistoryAssetGroup) oRiskHistory.AssetGroups.NewChild();
                            IsChildAdded=true;

                            // A child is still created for a null item; it just gets no group key.
                            if (item!=null && oRiskHistoryAssetGroup.AssetGroup!=null)
                            {
                                oRiskHistoryAssetGroup.AssetGroup.GroupKey = Converter.CastToInt(item);
                            }
                        }
                    }
                    if (IsChildAdded==true)
					{
						oResult +=  oRiskHistory.AssetGroups.Update();
					}
					GridState oGridState = (GridState) this.GetControlValue("gAssetGroups");
					if (oGridState!=null)
					{
						oGridState.Refresh(true);
					}
				}
			}
			catch (System.Exception e)
			{
				// Errors here go to a message box with the full exception text, not to the error
				// box.
				OpenMessageBox(e.ToString());
			}
			return oResult;
		}

        /// <summary>
        /// Returns true when no existing asset group has the key, meaning the key may be added. An
        /// empty collection gives true.
        /// </summary>
        private bool CheckForDuplicate(IRiskHistory oRiskHistory, int AddingAssetGroupKey)
		{
			bool flag=true;
			
            foreach (IRiskHistoryAssetGroup oRiskHistoryAssetGroup in oRiskHistory.AssetGroups)
			{
                if (oRiskHistoryAssetGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
				{
					flag=false;
					break;
				}
			}
			return flag;
		}

		/// <summary>
		/// CleanUpStateSettings
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// A failure in base cleanup is reported with the localized "PageCleanupFail" text and
			// is not rethrown.
			try
			{
				base.CleanUpStateSettings();
			}
			catch (System.Exception e)
			{
				string msg = ServerApplication.Strings.LoadLocalString("PageCleanupFail", this);
				OpenMessageBox(msg + " " + e.ToString());
			}
		}

		/// <summary>
		/// CreateHistoryNow
		/// </summary>
        private Result CreateHistoryNow(IRiskHistory oRiskHistory)
		{
			Result oResult = Result.Success;
            // The snapshot is stamped with local server time, not UTC.
            oResult = oRiskHistory.SaveToHistory(DateTime.Now);
			return oResult;
		}
		/// <summary>
		/// GetControlName
		/// This is a utility method to find the control name from a given control substring.
		/// CodeGeneration will ensure the correct form for name uniqueness.
		/// </summary>
		/// <param name="sName"></param>
		/// <returns></returns>
		private string GetControlName(string sName)
		{
			string sFullControlName = "";
			// Returns the first key ending with sName, or an empty string when none match. If
			// several keys share the suffix, the first one enumerated wins.
			IDictionaryEnumerator ienum = VContext.ControlValues.GetEnumerator();
			if (ienum!=null)
			{
				while(ienum.MoveNext())
				{
					if (ienum.Key.ToString().EndsWith(sName))
					{
						sFullControlName = ienum.Key.ToString();
						break;
					}
				}
			}
			return sFullControlName;
		}
	}
}
