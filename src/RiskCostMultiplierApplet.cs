using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Core.Collections;
using Welririx.Core.Security.Authentication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;
using Welririx.Search.Data;
using Welririx.UI.Web.Search;
using Welririx.UI.Web.Search.Controls;
using Welririx.Security;
using Welririx.AssetManagement.Common;
using Welririx.AssetManagement.Common.Components;

using Welririx.Search.Collections;
using Welririx.UI.Web.Controls.UIDefinition;
namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// RiskCostMultiplierApplet is the Applet for the Risk Cost Multiplier setup.
    /// The Applet initially loads only the component.
    /// </summary>
    public class RiskCostMultiplierApplet : VisualApplet
    {
        /// <summary>
        /// _PAGE is the forward slash delimetered name of the ASPX file.
        /// </summary>
        protected const string _PAGE = "/Configuration/RiskCostMultiplierConfig.aspx";
        /// <summary>
        /// _CONFIGFILENAME is the partial physical name of the configuration file.
        /// </summary>
        protected const string _CONFIGFILENAME = "/Risk.config";
        /// <summary>
        /// ID under which SetDefaultValues registers the component in CompList and under which
        /// InitialLoad and the save handler look it up.
        /// </summary>
        protected const string _RISKCOSTMULTI = "RiskCostMultiplier";
        /// <summary>
        /// State key holding "true" or "false": whether a record for the fixed book already exists.
        /// It decides Update versus Add on save.
        /// </summary>
        protected const string _ISMODIFY = "ToModify";
        /// <summary>
        /// _COMPONENT_COSTMULTI is the logical component name in the Applet CompList for finding the component.
        /// </summary>
        protected const string _COMPONENT_COSTMULTI = "Welririx.AssetManagement.Risk.Mgmt.RiskCostMultiplier";
        private const int m_CostMultiKey = 1000;
        /// <summary>
        /// The one book this applet edits. It is used as the load filter and is stamped on new
        /// records before Add, so a record added here is found by the next load.
        /// </summary>
        private const int m_BookKey = 1;
        /// <summary>
        /// Result codes resulting from this object.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Error trying to locate Configuration component in CompList.
            /// </summary>
            public const long NULLComponentInCompList = 0;
            /// <summary>
            /// Failed to perform requested operation.
            /// </summary>
            public const long FAILEDOperation = 1;
        }
        /// <summary>
        /// InitView is called before the grid or form views are created. The Applet
        /// cannot determine which of the two views will be used until it is called.
        /// </summary>
        /// <returns>Result from called methods.</returns>
        public override Result InitView()
        {
            //Default return value set to indicate success.
            Result result = Result.Success;

            //Set the webpage that the Applet and its View will use.
            result = SetViewPage(PagePath + _PAGE);

            //Return the result.
            return result;
        }
        /// <summary>
        /// InitialLoad method loads the Risk Cost Multiplier component and sets the form.
        /// </summary>
        /// <returns>Result from called methods.</returns>
        protected override Result InitialLoad()
        {
            //Default return value to show success.
            Result result = Result.Success;

            //Initial load of the Form.
            result += base.InitialLoad();

            //Set the title of this form - usually used by Container Applets.
            if (result.IsSuccess)
            {
                result += SetViewTabTitle("Risk Cost Multiplier");
            }
            //Initial Load before actually setting the data.
            if (result.IsSuccess)
            {
                // A null component means SetDefaultValues did not register it under
                // _RISKCOSTMULTI.
                IRiskCostMultiplier oComponent = this.CompList.GetByID(_RISKCOSTMULTI) as IRiskCostMultiplier;
                if (oComponent != null)
                {
                    DBOperativeCollection oOperativeCollection = new DBOperativeCollection();
                    oOperativeCollection.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskCostMultiplier.RiskBook.RiskBookKey", ComparisonOperator.Equal, m_BookKey));
                    // Assignment replaces the accumulated result. That is harmless here because
                    // this branch is reached only after success.
                    result = oComponent.Load(oOperativeCollection );
                    if (result.IsSuccess)
                    {
                        // A successful load that finds no row means nothing exists for the book
                        // yet, so the save handler must Add rather than Update.
                        if (!result.IsNoDataFound)
                        {
                            this.SaveStateValue(_ISMODIFY, "true");
                        }
                        else
                        {
                            this.SaveStateValue(_ISMODIFY, "false");                       
                        }
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                            ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadUnabletoLoadSetupComponentbyKey"));
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponentInCompList, ResultSeverity.Error,
                        ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadNullComponent"));
                }
            }
            else
            {
                // Reached when base.InitialLoad or SetViewTabTitle failed. No load is attempted
                // and no modify flag is saved.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadFailed"));
            }
            return result;
        }
        /// <summary>
        /// SetDefaultValues adds the Risk Cost Multiplier component to the component list. 
        /// </summary>
        /// <returns>Result from called methods.
        /// Success indicates that the component was added correctly.
        /// </returns>
        protected override Result SetDefaultValues()
        {
            //Default value to show success.
            Result result = Result.Success;
            //No cleversearch necessary.
            this.PageValidationMode = PageValidationMode.DataEntry;

            // Validation mode is set before base defaults run, so the base sees data-entry mode.
            result = base.SetDefaultValues();
            //Add the only component this Applet handles.
            if (result.IsSuccess)
            {
                //Set the Risk Cost Multiplier as the Applet's primary component.
                this.CompList.Add(_COMPONENT_COSTMULTI, _RISKCOSTMULTI);
            }

            return result;
        }
        /// <summary>
        /// CleanUpStateSettings Method over-ridden for to clear certain session variables. 
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clearing the flag makes the next InitialLoad decide Add versus Update afresh.
            this.ClearStateValue(_ISMODIFY);
        }

        /// <summary>
        /// OnSaveRiskCostMultiplier method is called by the Form View when the save button is clicked.
        /// This method validates the Risk Cost Multiplier component and adds or updates it.
        /// </summary>
        /// <returns>Result from called methods.
        /// Success indicates that the Risk Cost Multiplier component was saved correctly.
        /// </returns>
        public Result OnSaveRiskCostMultiplier()
        {
            //Default a successful result.
            Result oResult = Result.Success;

            try
            {
                IRiskCostMultiplier oComponent = this.CompList.GetByID(_RISKCOSTMULTI) as IRiskCostMultiplier;
                if (oComponent != null)
                {
                    oResult = oComponent.ValidateData();
                    if (!oResult.IsSuccess)
                    {
                        // Validation failure returns before any Add or Update, and IsClean is left
                        // unchanged.
                        return oResult;
                    }

                    // Trimmed and lower-cased, so "True" also means modify. Any other value,
                    // including "false", leads to Add.
                    string strModify = this.GetStateValue(_ISMODIFY).ToString().Trim().ToLower();
                    if (strModify.Equals("true"))
                    {
                        oResult += oComponent.Update();
                    }
                    else
                    {
                        // New records get the fixed book key so that InitialLoad's filter finds
                        // them later.
                        oComponent.RiskBook.RiskBookKey = m_BookKey;
                        oResult += oComponent.Add();
                    }

                    if (oResult.IsSuccess)
                    {
                        // After a successful Add, further saves in this session Update the same
                        // record.
                        this.SaveStateValue(_ISMODIFY, "true");
                    }
                    else if (oResult.Code == 6011L ||
                             oResult.Code == 2018L)
                    {
                        // For these two result codes the record is treated as existing: a
                        // "RecordChanged" message is shown and the component is reloaded by key.
                        // oResult is replaced by the message result, so the caller sees success
                        // when the message and reload succeed.
                        this.SaveStateValue(_ISMODIFY, "true");
                        String msgId = "RecordChanged";
                        oResult = DisplayMessage(msgId);

                        oResult += oComponent.LoadByKey();
                    }
                    else
                    {
                        oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                            ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_DefaultSaveRuleUnabletoCreateUpdateConfig"));
                    }
                }
                else
                {
                    oResult += new Result(this, ResultCodesApplet.NULLComponentInCompList, ResultSeverity.Error,
                        "Unable to find Configuration component.");
                }

                // The page is marked clean only when the whole save succeeded.
                this.IsClean = oResult.IsSuccess;
            }
            catch (Exception ex)
            {
                // On an exception the error box is shown, and the method returns whatever oResult
                // held before the throw.
                OpenErrorBox(ex);

            }

            return oResult;
        }
        /// <summary>
        /// Shows the localized text for p_MsgId in a message box. With no string store, or with
        /// empty or missing text, nothing is shown and the result stays successful.
        /// </summary>
        private Result DisplayMessage(String p_MsgId)
        {
            Result oResult = Result.Success;

            String sMsgRes = null;
            if (ServerApplication.Strings != null)
            {
                //First Load the Resource from the Database.
                oResult += ServerApplication.Strings.LoadLocalString(ref sMsgRes, this, p_MsgId);
            }

            if (oResult.IsSuccess && sMsgRes != null && sMsgRes.Length > 0)
            {
                oResult += OpenMessageBox(sMsgRes);
            }

            return oResult;
        }

    }
}
