/*
 * Drives the screen for viewing and editing one PoF type, plus the grid of rating items that
 * belong to it. SetDefaultValues creates the PoF type component and an asset type collection and
 * registers them in CompList. InitView loads the record by key and opens the viewer page. The
 * event handlers then read page controls, change that shared PoF type or its rating items, and
 * write results back to controls. Child popups return their choices through EventDelegate
 * callbacks. SelectEventKey saves a session value before opening the formula popup, and
 * CleanUpStateSettings clears it when the page closes.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement.Roadway;

namespace Welririx.AssetManagement.Risk.Mgmt
{
	public class PoFTypeViewerApplet : InfoViewerApplet
	{
        #region Private Constants

        /// <summary>
        /// CompList key for the PoF type component that every handler looks up; SetDefaultValues
        /// registers it under this name.
        /// </summary>
        private const string _POFTYPE = "PoFType";
        private const string _ASSSETTYPEPOFTYPE = "AssetTypePoFType";
        /// <summary>
        /// CompList key for the asset type collection loaded in SetDefaultValues.
        /// </summary>
        private const string _ASSETTYPE = "AssetTypeCollection";

        /// <summary>
        /// State key that CleanUpStateSettings clears along with the popup session value.
        /// </summary>
        private const string _ISASSETADD = "IsAssetAdd";

        protected const string  _PAGE_VIEWER =  "/Configuration/PoFType_Viewer.aspx";
        protected const string _COMPONENT_POFTYPE = "Welririx.AssetManagement.Risk.Mgmt.PoFType";
        protected const string _COMPONENT_ASSETPOFTYPE = "Welririx.AssetManagement.Risk.Mgmt.AssetTypePoFType";
        protected const string _COMPONENT_POFRATING = "Welririx.AssetManagement.Risk.Mgmt.PoFRatingItem";
        protected const string _APPLET_FORMULA_POPUP = "Welririx.EventMaintenance.FormulaPopupApplet";

        private const string _CONTROL_EDITBOX_FORMULA = "EBFormula";
        private const string _CONTROL_GRID_RATING = "gRatingItems";

        /// <summary>
        /// State key under which SelectEventKey stores the calling source ID before the formula
        /// popup opens.
        /// </summary>
        private const string _STATE_VARIABLE_SESSION_POPUP  = "PopupSession";

        #endregion

        #region Load
        /// <summary>
        /// Binds the viewer to one PoF type: base.InitInfoViewer must run first so the component
        /// exists in CompList, then the key is set and loaded.
        /// </summary>
        public Result InitView(int PoFTKey)
		{
			Result lResult = Result.Success;

			//initialse all component
			base.InitInfoViewer(PoFTKey, _POFTYPE);

			IPoFType lPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
			if (lPoFT != null)
			{
				lPoFT.PoFTypeKey = PoFTKey;
				lResult = lPoFT.LoadByKey();
				// The window opens only when the load succeeded and found a row; a missing key
				// returns the no-data result without opening anything.
				if (lResult.IsSuccess && !lResult.IsNoDataFound) 
				{
					lResult = OpenWindow(PagePath + _PAGE_VIEWER, 800, 536);
				}
			}
			
			return lResult;

		}

		/// <summary>
		/// Runs its work only when the current view is PoFType_Viewer.aspx; on any other page it
		/// returns Success without calling the base load.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result lResult = Result.Success;
			//Load from Component

			if (Page.ViewPage != "AssetTypePoFType_Definition.aspx" && Page.ViewPage =="PoFType_Viewer.aspx")
			{
				IPoFType lPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
				if (lPoFT != null ) 
				{
					// Applies formula box visibility for the stored method before the base initial
					// load runs.
					lResult += OnMethodChanged(lPoFT.Method.ToString());
				}

				lResult += base.InitialLoad();
			}

			return lResult;

		}

		/// <summary>
		/// Builds the components the screen works on once the base defaults succeed; if the base
		/// fails, nothing is created and that failure is returned.
		/// </summary>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Result lResult = Result.Success;

			lResult = base.SetDefaultValues();

			if (lResult.IsSuccess)
			{
				IPoFType lPoFT = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
				if(lPoFT != null)
				{
					// Makes saves of the PoF type cascade into its child collections, such as the
					// rating items.
					lPoFT.ProcessCollectionsRecursively = true;
					CompList.Add(lPoFT, _POFTYPE);
				}
				IAssetTypeCollection lAssetTypeCollection = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.AssetTypeCollection");
				if(lAssetTypeCollection != null)
				{
					// The collection is added to CompList even when its Load fails; the failure is
					// only carried in the returned result.
					lResult += lAssetTypeCollection.Load();
					CompList.Add(lAssetTypeCollection, _ASSETTYPE);
				}
			}
			return lResult;
		}

		/// <summary>
		/// Besides the base cleanup, drops the state values this applet writes, so a later visit
		/// does not see a stale popup session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			ClearStateValue (_ISASSETADD);
			ClearStateValue(_STATE_VARIABLE_SESSION_POPUP);
		}
        #endregion

        #region Navigation
        /// <summary>
        /// Passes straight to the base navigation and returns its result unchanged.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result lResult = Result.Success;

			lResult = base.InfoNextButtonClicked(val, windowClosed);

			return lResult;
		}

		/// <summary>
		/// Passes straight to the base navigation and returns its result unchanged.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result lResult = Result.Success;

			lResult = base.InfoPreviousButtonClicked(val, windowClosed);

			return lResult;
		}
		#endregion

		#region PoFType

        private bool IsValidFeatureType()
        {
            Result lResult = Result.Success;
            bool lbResult = true;

            return lbResult;
        }

        #endregion

		#region Popups

		public Result OnAssetTypeChanged()
		{
			Result lResult = Result.Success;
			
			string lsAssetTypeKey = (string)GetControlValue("ddbAssetType");

			return lResult;
		}

		/// <summary>
		/// Feature popups open only when the asset type dropdown holds the text "100". The roadway
		/// type dropdown then picks the popup; any value other than Element, Lane or Marking opens
		/// nothing and returns Success.
		/// </summary>
		public Result OnFeaturePopup()
		{
			Result lResult = Result.Success;

			string lsAssetType = (string)GetControlValue("ddbAssetType");
			if (lsAssetType == 100.ToString())
			{
				string str= GetControlValue("ddbRWType") as string;
				                    
				switch(str)
				{
					case "Element":
						lResult = CallChildApplet("Welririx.AssetManagement.Roadway.ElementTypePopupApplet", new EventDelegate(ElementTypePopupClosed));
						break;
					case "Lane":
						lResult = CallChildApplet("Welririx.AssetManagement.Roadway.LaneTypePopupApplet", new EventDelegate(LaneTypePopupClosed));
						break;
					case "Marking":
						lResult = CallChildApplet("Welririx.AssetManagement.Roadway.MarkingTypePopupApplet", new EventDelegate(MarkingTypePopupClosed));
						break;
				}

			}
			return lResult;

		}

		/// <summary>
		/// Popup callback: the first value is cast to an int marking key, and with no values the
		/// key falls back to 1. The loaded code is written to ebFeature even if the load result is
		/// not a success.
		/// </summary>
		public Result MarkingTypePopupClosed(params object[] val)
		{
			Result lResult = Result.Success;
			IMarkingType markingType = (IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
			if(val.Length > 0)
				markingType.MarkingKey = (int)val[0];
			else
				markingType.MarkingKey = 1;
			lResult = markingType.LoadByKey();
			lResult += SetControlValue("ebFeature", markingType.Code);
        
			return lResult;
		}

		/// <summary>
		/// Same pattern as MarkingTypePopupClosed for element types: key from the first value or 1,
		/// load, then show the code in ebFeature.
		/// </summary>
		public Result ElementTypePopupClosed(params object[] val)
		{
			Result lResult = Result.Success;
			IElementType elementType = (IElementType)NewComponent("Welririx.AssetManagement.Roadway.ElementType");
			if(val.Length > 0)
				elementType.ElementKey = (int)val[0];
			else
				elementType.ElementKey = 1;
			lResult = elementType.LoadByKey();
			lResult += SetControlValue("ebFeature", elementType.Code);
			
			return lResult;
		}

		/// <summary>
		/// Same pattern for lane types: key from the first value or 1, load, then show the code in
		/// ebFeature.
		/// </summary>
		public Result LaneTypePopupClosed(params object[] val)
		{
			Result lResult = Result.Success;
			ILaneType laneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
			if(val.Length > 0)
				laneType.LaneKey = (int)val[0];
			else
				laneType.LaneKey = 1;
			lResult = laneType.LoadByKey();
			lResult += SetControlValue("ebFeature", laneType.Code);
        
			return lResult;
		}

		/// <summary>
		/// Opens a system search for the selected asset type. The display column is built from the
		/// last segment of its moniker; for example "X.Y.Z" gives "Z.UnitType.Code". With no dot,
		/// LastIndexOf returns -1, so the whole moniker is used. An empty selection opens nothing.
		/// </summary>
		public Result OnUnitTypePopup()
		{
			Result lResult = Result.Success;
			string lAssetType = GetControlValue("ddbAssetType").ToString();
            
			if (lAssetType != "")
			{
				string MonikerPath = BaseClassUtil.GetAssetMonikerFromTypeCode(Converter.CastToInt(lAssetType));

				// ".UnitType.Code"
				string sShowCol = MonikerPath.Substring(MonikerPath.LastIndexOf(".") + 1) + ".UnitType.Code";
				lResult += SystemPopupSearch(MonikerPath, sShowCol);
			}

			return lResult;
		}

		#endregion


        #region POF Type page

        /// <summary>
        /// Looks up a PoF type by name. This returns true for every result except no-data-found, so
        /// a failed load also counts as existing.
        /// </summary>
        protected bool DoesPoFTNameExist(string Name)
        {
            Result lResult = Result.Success;
            IPoFType oPoFT;
            oPoFT = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
            oPoFT.Name = Name;
            lResult = oPoFT.LoadByID();
            return !lResult.IsNoDataFound;
        }

        /// <summary>
        /// Reports a clash only when a row with this name loads and its key differs from the given
        /// one, so a record keeping its own name is not a duplicate. Load failures return false.
        /// </summary>
        protected bool DoesPoFTNameExist(string Name, int key)
        {
            Result lResult = Result.Success;
            bool bResult = false;
            IPoFType oPoFT;
            oPoFT = (IPoFType)NewComponent(_COMPONENT_POFTYPE);
            oPoFT.Name = Name;
            lResult = oPoFT.LoadByID();
            if(lResult.IsSuccess && !lResult.IsNoDataFound)
            {
                if (oPoFT.PoFTypeKey != key)
                    bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Saves the current PoF type unless another record already uses its name. In that case a
        /// validation message is put on EBPoFType and nothing is saved.
        /// </summary>
        public Result OnSavePoFType()
        {
            Result lResult = Result.Success;
            IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
            if (oPoFT != null)
            {
                if (!DoesPoFTNameExist(oPoFT.Name, oPoFT.PoFTypeKey))
                {
                    // When an edited record carries a real expire date, the user is warned if risk
                    // event types still use it. The save still goes ahead.
                    if (oPoFT.IsDirty() && oPoFT.ExpireDate != NullDefault.DateTimeDefault)
                    {
                        DisplayWarning(oPoFT);
                    }
                    lResult = DefaultUpdateRule();
                }
                else
                {
                    string message = "PoFTypeNameExists";
                    lResult += SetValidationMessage("EBPoFType", LoadLocalString(message, message));
                }
            }

            return lResult;
        }

        #endregion PoF Type

        #region PoFRating Items
        /// <summary>
        /// Adds a rating item from the first added grid row. Cells are mapped by their column Bind
        /// name, and the item is checked against the type's existing items before it is added. The
        /// collection is then reloaded and the grid refreshed. Any exception, including a missing
        /// added row or an unparsable date, opens an error box and returns the result gathered so
        /// far.
        /// </summary>
        public Result OnPoFRatingAdd()
        {
            Result lResult = Result.Success;
            string sMessage = ""; 
            try
            { 
                // Stays true only while no clash is found; false blocks the add.
                bool lDuplicate = true;
                int lDefaultKey = 0;

                IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
                if (oPoFT != null)
                {
                    GridState grid = (GridState)GetControlValue(_CONTROL_GRID_RATING);
                    if (grid != null)
                    {
                        IPoFRatingItem oNewPoFRating = (IPoFRatingItem)NewComponent(_COMPONENT_POFRATING);
                        if (oNewPoFRating != null)
                        {
                            foreach (GridState.GridCell cell in grid.AddedRows[0].Cells)
                            {
                                if (cell.Column.Bind == "Name")
                                    oNewPoFRating.Name = (string)cell.Value;
                                else if (cell.Column.Bind == "ExpireDate")
                                {
                                    // An empty date cell stores NullDefault.DateTimeDefault
                                    // instead of a parsed date.
                                    if (cell.Value.ToString() != "")
                                        oNewPoFRating.ExpireDate = DateTime.Parse(cell.Value.ToString());
                                    else
                                        oNewPoFRating.ExpireDate = NullDefault.DateTimeDefault;
                                }
                                else if (cell.Column.Bind == "PoFValue")
                                    oNewPoFRating.PoFValue = Converter.CastToDouble(cell.Value);
                            }
                            // A blank name blocks the add and puts the DuplicateEntryFound message
                            // on the name column.
                            if (oNewPoFRating.Name == "")
                            {
                                lDuplicate = false;
                                sMessage = "DuplicateEntryFound";
                                lResult += SetValidationMessage("gRatingItems!gcName", LoadLocalString(sMessage, sMessage));
                            }
                            else
                            {
                                // Checks each existing item for the same name first, then the same
                                // value; values are compared with exact double equality. The first
                                // clash stops the loop, so only one message is shown. For example,
                                // an item matching on both name and value reports the name.
                                foreach (IPoFRatingItem oPoFRating in oPoFT.PoFRatingItems)
                                {
                                    if (oPoFRating.Name == oNewPoFRating.Name)
                                    {
                                        lDuplicate = false;
                                        sMessage = "DuplicateEntryFound";
                                        lResult += SetValidationMessage("gRatingItems!gcName", LoadLocalString(sMessage, sMessage));
                                        break;
                                    }
                                    else if (oPoFRating.PoFValue == oNewPoFRating.PoFValue)
                                    {
                                        lDuplicate = false;
                                        sMessage = "DuplicateValueFound";
                                        lResult += SetValidationMessage("gRatingItems!gcValue", LoadLocalString(sMessage, sMessage));
                                        break;
                                    }
                                    else if (oPoFRating.PoFRatingItemKey > lDefaultKey)
                                        lDefaultKey = oPoFRating.PoFRatingItemKey;
                                }
                            }

                            if (lDuplicate)
                            {
                                // Links the new item to the current PoF type by key before Add.
                                oNewPoFRating.PoFType.PoFTypeKey = oPoFT.PoFTypeKey;
                                lResult += oNewPoFRating.Add();
                                if (lResult.IsSuccess)
                                {
                                    // Reloads the collection so the grid refresh and later
                                    // duplicate checks include the new row.
                                    lResult += oPoFT.PoFRatingItems.Load();
                                }
                                if (lResult.IsSuccess)
                                {
                                    lResult += grid.Refresh(true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                OpenErrorBox(excp);
            }
            return lResult;
        }

        /// <summary>
        /// Applies the first updated grid row to the matching existing rating item. The same name
        /// and value clash rules as adding apply, but an item is not compared with itself because
        /// matches with the same key are ignored. Exceptions open an error box.
        /// </summary>
        public Result OnPoFRatingUpdate()
        {
            Result lResult = Result.Success;
            string sMessage = null; 
            try
            {
                bool lDuplicate = true;

                IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
                if (oPoFT != null)
                {
                    GridState grid = (GridState)GetControlValue(_CONTROL_GRID_RATING);
                    if (grid != null)
                    {
                        IPoFRatingItem oNewPoFRating = (IPoFRatingItem)NewComponent(_COMPONENT_POFRATING);
                        if (oNewPoFRating != null)
                        {
                            foreach (GridState.GridCell cell in grid.UpdatedRows[0].Cells)
                            {
                                if (cell.Column.Bind == "Name")
                                    oNewPoFRating.Name = (string)cell.Value;
                                else if (cell.Column.Bind == "ExpireDate")
                                {
                                    if (cell.Value.ToString() != "")
                                        oNewPoFRating.ExpireDate = DateTime.Parse(cell.Value.ToString());
                                    else
                                        oNewPoFRating.ExpireDate = NullDefault.DateTimeDefault;
                                }
                                else if (cell.Column.Bind == "PoFValue")
                                    oNewPoFRating.PoFValue = Converter.CastToDouble(cell.Value);
                                else if (cell.Column.Bind.ToString().EndsWith("Key"))
                                    oNewPoFRating.PoFRatingItemKey = Converter.CastToInt(cell.Value.ToString());
                            }

                            foreach (IPoFRatingItem oPoFRating in oPoFT.PoFRatingItems)
                            {
                                if (oPoFRating.Name == oNewPoFRating.Name && oPoFRating.PoFRatingItemKey != oNewPoFRating.PoFRatingItemKey)
                                {
                                    lDuplicate = false;
                                    sMessage = "DuplicateEntryFound";
                                    lResult += SetValidationMessage("gRatingItems!gcName", LoadLocalString(sMessage, sMessage));
                                    break;
                                }
                                else if (oPoFRating.PoFValue == oNewPoFRating.PoFValue && oPoFRating.PoFRatingItemKey != oNewPoFRating.PoFRatingItemKey)
                                {
                                    lDuplicate = false;
                                    sMessage = "DuplicateValueFound";
                                    lResult += SetValidationMessage("gRatingItems!gcValue", LoadLocalString(sMessage, sMessage));
                                    break;
                                }
                            }

                            if (lDuplicate)
                            {
                                // Copies name, value and expire date onto the loaded item with the
                                // same key and saves it. If no item has that key, nothing is
                                // updated.
                                foreach (IPoFRatingItem oPoFRating in oPoFT.PoFRatingItems)
                                {
                                    if (oPoFRating.PoFRatingItemKey == oNewPoFRating.PoFRatingItemKey)
                                    {
                                        oPoFRating.Name = oNewPoFRating.Name;
                                        oPoFRating.PoFValue = oNewPoFRating.PoFValue;
                                        oPoFRating.ExpireDate = oNewPoFRating.ExpireDate;
                                        lResult += oPoFRating.Update();
                                        if (lResult.IsSuccess)
                                        {
                                            lResult += grid.Refresh(true);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                OpenErrorBox(excp);
            }
            return lResult;
        }

        /// <summary>
        /// Removes nothing: it shows the ExpireOnly message and refreshes the rating grid so its
        /// state is redrawn.
        /// </summary>
        public Result OnPoFRatingDelete()
        {
            Result lResult = Result.Success;
            GridState lgSelectedGrid = (GridState)GetControlValueContaining(_CONTROL_GRID_RATING);
            OpenMessageBox(LoadLocalString("ExpireOnly"));
            lResult += lgSelectedGrid.Refresh(true);
            return lResult;
        }
        #endregion

		#region Child Applet

		/// <summary>
		/// Callback from the formula popup. It expects exactly two values, a handler key then a
		/// formula name; any other count is ignored. A key of 0 keeps the stored handler key while
		/// the name is still shown. Cast errors become an error result instead of an exception.
		/// </summary>
		public Result FormulaPopupClosed(params object[] val)
		{
			Result lResult = Result.Success;
			try
			{
				if (val.Length == 2) 
				{
					IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
					int hKey = (int)val[0];
					if(hKey != 0)
					{
						oPoFT.Formula.HandlerKey = hKey;
					}
					string formulaName = (string)val[1];

					lResult += SetControlValue(_CONTROL_EDITBOX_FORMULA, formulaName);
				}
			}
			catch(Exception exp)
			{
				lResult += new Result (0, ResultSeverity.error, exp.Message, exp);
			}		

			return lResult;
		}

      /// <summary>
      /// Clears this applet's state values; any exception is shown in an error box, and the
      /// returned result is always Success.
      /// </summary>
      public Result OnClosePage()
      {
        Result lResult = Result.Success;

        try
        {
          CleanUpStateSettings();
        }
        catch (Exception excp)
        {
          OpenErrorBox(excp);
        }

        return lResult;
      }
		#endregion
		
		#region Formula

        /// <summary>
        /// Resolves the typed formula name to a handler key. An unknown name gives 0 and a
        /// validation message, and the 0 is still stored on the PoF type's formula.
        /// </summary>
        public void OnFormulaChanged()
        {
            Result lResult = Result.Success;

            IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
            string formulaName = (string)GetControlValueContaining(_CONTROL_EDITBOX_FORMULA);

            int hk = GetEventHandlerKeyByName(formulaName);
            if (hk == 0)
            {
                lResult += SetValidationMessage(_CONTROL_EDITBOX_FORMULA,
                    ServerApplication.Strings.LoadLocalString("FormulaNameNotFound", this));
            }
            oPoFT.Formula.HandlerKey = hk;
        }

		/// <summary>
		/// Opens the formula picker for the PoF type's "PoFTypeFormula" signature; the choice comes
		/// back through FormulaPopupClosed.
		/// </summary>
		public Result OnFormulaSelect()
		{
			Result lResult = Result.Success;
			try
			{
                lResult += SelectEventKey(_COMPONENT_POFTYPE,
                                "PoFTypeFormula",
                                "Set Probability of Failure Type Formula",
                                new EventDelegate(this.FormulaPopupClosed));
			}
			catch(Exception e)
			{
				return new Result(0, ResultSeverity.error, e.Message,e);
			}
			return lResult;
		}

		#endregion

		#region Method
        /// <summary>
        /// Reads the method dropdown and applies its visibility rules through the overload below.
        /// </summary>
        public Result OnMethodChanged()
		{
			Result lResult = Result.Success;
        
			string sMethod = (string)GetControlValue("ddbMethod");

			lResult = OnMethodChanged(sMethod);
			return lResult;
		}
		/// <summary>
		/// Sets formula box visibility for a method value. Null, empty or "1" leave the controls as
		/// they are. Otherwise the box starts as not required, and only the Formula method shows it
		/// and makes it required. Enum.Parse accepts a member name or its numeric text, and it
		/// throws on any other text.
		/// </summary>
		public Result OnMethodChanged(string sMethod)
		{
			Result lResult = Result.Success;
			IPoFType oPoFT = (IPoFType)CompList.GetByID(_POFTYPE);
			if (oPoFT != null)
			{
				if (sMethod != null && sMethod != "" && sMethod != "1")
				{
				        lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", false);
        
					RiskPoFTypeMethod lMethod = (RiskPoFTypeMethod)Enum.Parse(typeof(RiskPoFTypeMethod), sMethod);
					switch(lMethod)
					{
						case RiskPoFTypeMethod.Formula:
							//EditBox change to visible (Page.aspx)
							lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", true);
							lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Required", true);
							break;
						case RiskPoFTypeMethod.Required:
							//EditBox change to invisible (Page.aspx)
							lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
							break;
						case RiskPoFTypeMethod.None:
							//EditBox change to invisible (Page.aspx)
							lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
							break;
						default:
							lResult += SetControlAttribute(_CONTROL_EDITBOX_FORMULA, "Visible", false);
							break;
					}
				}
			}
	
			return lResult;
		}
		#endregion


        #region Private

        /// <summary>
        /// Shows a message only when the PoF type still has associated risk event types; a null or
        /// empty collection shows nothing.
        /// </summary>
        private void DisplayWarning(IPoFType oPoFT)
        {
            IRiskEventTypeCollection coll = oPoFT.GetAssociatedRiskEventTypes();
            if (coll != null && coll.Count > 0)
                OpenMessageBox(LoadLocalString("RETypesStillUsingObject", "RETypesStillUsingObject"));
        }
		
		/// <summary>
		/// Returns the first control-value key that ends with the given text, or "" when none does;
		/// which key is first depends on the dictionary's enumeration order.
		/// </summary>
		private string GetControlName(string sName)
		{
			string sControlName = "";
			IDictionaryEnumerator lDictionaryEnum = VContext.ControlValues.GetEnumerator();
			if (lDictionaryEnum != null)
			{	
				while(lDictionaryEnum.MoveNext())
				{
					if (lDictionaryEnum.Key.ToString().EndsWith(sName))
					{
						sControlName = lDictionaryEnum.Key.ToString();
						break;
					}
				}
			}
			return sControlName;
		}

      /// <summary>
      /// Loads an event handler by primary key and returns its display name, or "" when the load
      /// fails.
      /// </summary>
      private string GetEventHandlerNameByKey(int EventKey)
		{		
			Result lResult = Result.Success;

			//Set up event handler
			IEventHandler oEventHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
			oEventHandler.PrimaryKey = EventKey;
			//Need rule handler key to load
			lResult = oEventHandler.LoadByKey();
			if (lResult.IsSuccess)
			{
				return oEventHandler.HandlerDisplayName;
			}

            return "";
		}

      /// <summary>
      /// Reverse lookup by display name via LoadByID; returns the handler key, or 0 when the load
      /// fails, which callers treat as not found.
      /// </summary>
      private int GetEventHandlerKeyByName(string EventName)
		{		
			Result lResult = Result.Success;

			//Set up event handler
			IEventHandler oEventHandler = (IEventHandler)NewComponent("Welririx.Core.EventHandler");
			oEventHandler.HandlerDisplayName = EventName;
			//Need rule handler key to load
			lResult = oEventHandler.LoadByID();
			if (lResult.IsSuccess)
			{
				return oEventHandler.HandlerKey;
			}
            return 0;
		}
        
		/// <summary>
		/// Stores the current source ID in state before opening the child popup, then passes the
		/// moniker, signature and title to the formula popup applet with oDelegate as its close
		/// callback.
		/// </summary>
		private Result SelectEventKey(string BusinessObjectMoniker, string MethodSignature,  
            string ScreenTitle, EventDelegate oDelegate)
		{
			Result lResult = Result.Success;

			SaveStateValue(_STATE_VARIABLE_SESSION_POPUP, VContext.SourceID);
            
			lResult = lResult + CallChildApplet(_APPLET_FORMULA_POPUP, oDelegate, 
                                                true, 
                                                BusinessObjectMoniker,
                                                MethodSignature,
                                                -1,
                                                ScreenTitle,
                                                0, 0, 0);
			
			return lResult;
		}

		private void SavePopupSelectionToState(GridState oGridState)
		{
			string lsSelRowsKeys = "";
			
			if (oGridState != null && oGridState.SelectedKey != null && lsSelRowsKeys != null)
			{
				int lKey = int.Parse(oGridState.SelectedKey.ToString());

				string lsDispName = oGridState.SelectedRows[0].Cells["dispName"].Value.ToString();
			}
		}

		#endregion
	}
}
