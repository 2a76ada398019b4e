namespace Welririx.AssetManagement.Risk.Mgmt
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

    using Welririx.Foundation;
    using Welririx.HTML;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Controls.WebControls;
    using Welririx.AssetManagement;
    using Welririx.Security;
    using Welririx.Jurisdiction;
    using Welririx.Label;
    using Welririx.SYSTEM;
    using Welririx.Core;
    using Welririx.Core.BatchProcessing;
    using Welririx.Util;

	/// <summary>
	/// Applets are Welririx flavored UserControls. There are two types of applets
	/// 1. Contained Applets - An applet that can contain other applets
	/// 2. Containee Applets - An applet contained by a contained applet
	/// 
	/// This applet is a contained applet.
	/// </summary>
	[Serializable]
    public class RecalculateRiskTaskManagerApplet : ContainedVisualApplet, ITaskApplet
    {
        /// <summary>
        /// Must match the .ascx file name under the TaskManager folder that PageUrl builds;
        /// renaming either side breaks the load.
        /// </summary>
        string m_TaskConfigPageName = "RecalculateRisk_TaskManager.ascx";

		/// <summary>
		/// The constructor of the Applet.
		/// </summary>
        public RecalculateRiskTaskManagerApplet() : base()
		{
		}

		/// <summary>
		/// Returns the path for the Applet's UI control.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				// For a PagePath of "Risk" this yields
				// "Risk/TaskManager/RecalculateRisk_TaskManager.ascx".
				return PagePath + "/TaskManager/" + TaskConfigPageName;
			}
		}

        public string TaskConfigPageName
        {
            get
            {
                return m_TaskConfigPageName;
            }
        }

        /// <summary>
        /// The getter always returns an empty string and the setter keeps nothing, so assigned
        /// configuration is lost.
        /// </summary>
        public string TaskConfig
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

		protected override void CleanUpStateSettings()
		{
			// Perform applet framework cleanup logic

			base.CleanUpStateSettings();
		}


		/// <summary>
		/// Defines the default field values in a detail applet
		/// </summary>
		/// <returns>
		/// Result: The Result Object containing the result of this operation
		/// </returns>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();		// Required as per framework

			return res;
		}

		/// <summary>
		/// Loads the business object and populates the Applets.
		/// </summary>
		/// <returns>
		/// Result: The Result Object containing the result of this operation
		/// </returns>
		
        public override Result InitViewEx(Object key, UserControlContainer ucc)
		{
			Result result = Result.Success;
            // The base result overwrites the initial Success, so base failures pass straight
            // through.
            result = base.InitViewEx(key, ucc);

			return result;
		}

        /// <summary>
        /// sInspectionSource is ignored; this matches the two-argument overload.
        /// </summary>
        public override Result InitViewEx(Object key, UserControlContainer ucc, string sInspectionSource)
        {
            Result result = Result.Success;
            result = base.InitViewEx(key, ucc);

            return result;
        }

		/// <summary>
		/// Does not call the base, so nothing is initialised from key, id or sConfig; the result is
		/// always success.
		/// </summary>
		public Result InitViewEx(Object key, string id, string sConfig)
		{
			Result result = Result.Success;

			return result;
		}

		public Result InitViewEx(Object key, string id, string sConfig, string sInspectionSource)
		{
			Result result = Result.Success;
            // Always true at this point, so the base call always runs and its result is combined
            // with Success.
            if (result.IsSuccess)
            {
                result += base.InitViewEx(key, id);
            }

			return result;
		}

        /// <summary>
        /// taskKey is discarded. The three-argument overload it forwards to never reaches the base.
        /// </summary>
        public Result InitViewEx(Object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            return this.InitViewEx(p_Key, p_Id, p_sConfig);
        }

		/// <summary>
		/// Sets field values when the applet is first opened.
		/// </summary>
		/// <returns>
		/// Result: The Result Object containing the result of this operation
		/// </returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Defines the validating rules for detail applet
		/// </summary>
		/// <returns>
		/// Result: The Result Object containing the result of this operation
		/// </returns>
		public override Result OnValidate()
		{
			// There are no rules, so validation always succeeds.
			Result result = Result.Success;
			return result;
		}


        /// <summary>
        /// Set the field values in the form before saving the object
        /// </summary>
        /// <returns>
        /// Result: The Result Object containing the result of this operation
        /// </returns>
        private Result SetFieldValues()
		{
			Result result = Result.Success;

			return result;
		}

        /// <summary>
        /// Get the field values from the the form.  
        /// </summary>
        /// <returns>
        /// Result: The Result Object containing the result of this operation
        /// </returns>
        private Result GetFieldValues()
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
        /// Shows the matching schedules related to this task
		/// </summary>
		/// <returns>
		/// Result: The Result Object containing the result of this operation
		/// </returns>
        public Result ViewMatchingSchedules()
        {
            // Returns success without looking up schedules.
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// Save the task information into the Collection, without updating the database.
        /// </summary>
        /// <returns>
        /// Result: The Result Object containing the result of this operation
        /// </returns>
        public Result SaveTaskInfo()
        {
            // Returns success without saving anything.
            Result result = Result.Success;

            return result;
        }
    }
}
