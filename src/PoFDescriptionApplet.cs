/*
 * Backs the PoF description configuration page. SetDefaultValues registers an unpaged description
 * collection for the grid and a single description component for editing, both in CompList.
 * InitialLoad loads the collection only while it is empty. Saving adds the edited description and
 * reshows the page. Deleting works through the grid's deleted keys, removes each stored record,
 * then reloads the collection and refreshes the grid.
 */
using System;

using Welririx.Core;
using Welririx.Core.ServerApplication;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Risk.Mgmt {
	/// <summary>
	/// Summary description for PoFDescriptionApplet.
	/// </summary>
	public class PoFDescriptionApplet : VisualApplet {

		/// <summary>
		/// CompList keys for the edited description and the grid's collection.
		/// </summary>
		protected const string _PoFDescription						= "PoFDescription";
		protected const string _PoFDescriptionS						= "PoFDescriptionCollection";

		protected const string _COMPONENT_PoFDescription			= "Welririx.AssetManagement.Risk.Mgmt.PoFDescription";
		protected const string _COMPONENT_PoFDescriptionS			= "Welririx.AssetManagement.Risk.Mgmt.PoFDescriptionCollection";

		protected const string _PAGE								= "/Configuration/PoFDescriptionConfig.aspx";


		protected override Result SetDefaultValues()
		{
			Result oResult = base.SetDefaultValues();

			if (CompList != null)
			{
				// for List-type backing
				IPoFDescriptionCollection col = (IPoFDescriptionCollection) NewComponent( _COMPONENT_PoFDescriptionS );
				if (col != null)
				{
					// With paging off, one load returns up to the system's maximum unpaged lookup
					// count.
					col.AutoPage = false;
					col.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;
					CompList.Add( col, _PoFDescriptionS );
				}

				IPoFDescription oDesc = (IPoFDescription) NewComponent( _COMPONENT_PoFDescription );
				if (oDesc != null)
				{
					CompList.Add( oDesc, _PoFDescription );
				}
			}

			return oResult;
		}

		/// <summary>
		/// The configuration page is set as the view only when base initialization succeeds.
		/// </summary>
		public override Result InitView()
		{
			Result oResult = Result.Success;
			oResult += base.InitView();
			
			if ( oResult.IsSuccess )
			{
				oResult = oResult + SetViewPage( PagePath + _PAGE );
			}

			return oResult;
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			
			try
			{
				IPoFDescriptionCollection oCol = (IPoFDescriptionCollection) CompList.GetByID( _PoFDescriptionS );
				// Loading only an empty collection keeps rows already held across later initial
				// loads.
				if ( oCol != null && oCol.Count == 0 )
				{
					oResult = oResult + oCol.Load( );
				}

				oResult = oResult + base.InitialLoad();
			}
			catch ( Exception Ex )
			{
				OpenErrorBox( Ex );
			}

			return oResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();

			// CurrentPage is the value OnSavePoFDescription stores after a successful Add.
			ClearStateValue( "CurrentPage" );
		}

		public Result Close()
		{
			Result oResult = Result.Success;

			IsClean = true;

			oResult = CloseView();

			return oResult;
		}

		/// <summary>
		/// Returns Success without saving when no description is registered or page validation
		/// fails. After a successful Add, it records CurrentPage and reshows the configuration
		/// page.
		/// </summary>
		public Result OnSavePoFDescription()
		{
			Result oResult = Result.Success;
			bool continueSaving = true;

			IPoFDescription oDesc = (IPoFDescription) CompList.GetByID( _PoFDescription );

			//for insert and update both
			if ( oDesc != null )
			{
				if ( !ValidatePageControls() )
				{
					continueSaving = false;
				}

				if ( continueSaving )
				{
					oDesc.ProcessCollectionsRecursively = true;

					oResult = oDesc.Add();
					if ( oResult.IsSuccess )
					{
						SaveStateValue( "CurrentPage", "PoFDescription.aspx" );

						oResult = oResult + SetViewPage( PagePath + _PAGE );
					}
				}
			}

			return oResult;
		}

		public Result OnRowChange()
		{
			Result oResult = Result.Success;

			return oResult;
		}

		public Result OnDeletePoFDescription()
		{
			Result oResult = Result.Success;
			// One component is reused for every deleted key and reloaded by key each time.
			IPoFDescription oDesc = NewComponent<IPoFDescription> ();

			//Go into db and delete stuff first and then remove everything  from the UI
			GridState oGridState = GetControlValueContaining<GridState> ("gPoFDescription");
			if ( oGridState != null && oGridState.DeletedKeys.Count > 0 )
			{
				foreach ( object confPoFDescrKey in oGridState.DeletedKeys )
				{
					int iPoFDescrKey = (int) confPoFDescrKey;
					oDesc.PoFDescriptionKey = iPoFDescrKey;
					Result oRowResult = oDesc.LoadByKey();

					//Load returns noDataFound which is ok
					if ( oRowResult.IsSuccess && !oRowResult.IsNoDataFound )
					{
						oRowResult = oDesc.Delete();
						//Key 6012L is for In Use check failure
						if ( ! oRowResult.IsSuccess && oRowResult.Code == 6012L)
						{
							string sMsgId = "PoFDescriptionInUse";
							oRowResult = SetValidationMessage("", LoadLocalString(sMsgId, oDesc.Name));
						}
					}
					// Row results accumulate, so one failure fails the call while the loop still
					// handles the remaining keys.
					oResult = oResult + oRowResult;
				}

				// Reload and grid refresh run whatever the individual row results were.
				IPoFDescriptionCollection oCol = (IPoFDescriptionCollection) CompList.GetByID( _PoFDescriptionS );
				oResult = oResult + oCol.Load( );

				oResult = oResult + oGridState.Refresh( true );
			}

			return oResult;
		}

		public Result OpenInfoviewer()
		{
			Result oResult = Result.Success;

			// Returns Success whether or not the description is registered.
			IPoFDescription oRow = (IPoFDescription) CompList.GetByID( _PoFDescription );
			if (oRow == null)
			{
				return oResult;
			}

			return oResult;
		}

	} // eoc

} // eon
