/*
 * Tests the cost-of-failure multiplier screens by driving the create, viewer and lookup applets
 * through Host, then reloading records from the store to check what was saved. HostTest's
 * constructor runs first and clears the store, and then this class's constructor seeds two asset
 * groups and one failure definition. CreateByValue and PickAssetGroup fill the screens the same
 * way in every test. Stored reads the outcome back by name.
 */
using System.Linq;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class CoFMultiplierTests : HostTest
    {
        public CoFMultiplierTests()
        {
            // These seeded records are the only asset groups and failure definitions the pickers
            // can offer, because the base constructor has already emptied the store.
            new AssetGroup { AssetGroupID = "NORTH" }.Add();
            new AssetGroup { AssetGroupID = "SOUTH" }.Add();
            new FailureDefinition { Failure = "Pavement failure" }.Add();
        }

        /// <summary>
        /// Works only while a multiplier screen is current: NewItemOnGrid opens the asset group
        /// picker, the matching row is selected, and OnSelect adds it to the multiplier.
        /// </summary>
        private static void PickAssetGroup(string id)
        {
            Host.Press("NewItemOnGrid");
            Host.SelectRows("gAssetGroup", r => (string)r.Cells["AssetGroupID"].Value == id);
            Host.Press("OnSelect");
        }

        private static ICoFMultiplier Stored(string name)
        {
            CoFMultiplier multiplier = new CoFMultiplier { Name = name };
            // Returns null when no record has this name, so tests can assert that a delete or
            // rename took effect.
            return multiplier.LoadByID().IsNoDataFound ? null : multiplier;
        }

        /// <summary>
        /// Always uses the Value method with 1.5 and the seeded failure definition, and picks the
        /// groups in the order given. Passing no groups still stores a record, because a later test
        /// opens that record in the viewer.
        /// </summary>
        private static void CreateByValue(string name, params string[] groups)
        {
            Host.Open(Module + "CoFMultiplierCreateApplet");
            Host.SetField("CoFMultiplier.Name", name);
            Host.SetField("CoFMultiplier.Value", "1.5");
            Host.Type("ddbMethod", "Value");
            Host.Press("OnFailureDefinitionPopup");
            Host.SelectRows("gResults", r => (string)r.Cells["Failure"].Value == "Pavement failure");
            Host.Press("OnSelect");
            foreach (string group in groups)
                PickAssetGroup(group);
            Host.Press("OnSaveCoFMultiplier");
        }

        [Fact]
        public void MultiplierIsSavedWithItsFailureDefinitionAndAssetGroups()
        {
            // NORTH is picked twice, yet the assertion below expects NORTH then SOUTH, so a
            // repeated pick must not add a second link.
            CreateByValue("North factor", "NORTH", "SOUTH", "NORTH");

            ICoFMultiplier stored = Stored("North factor");
            Assert.Equal(RiskCoFMultiplierMethod.Value, stored.CoFMultiplierType);
            Assert.Equal(1.5, stored.Value);
            Assert.Equal("Pavement failure", stored.FailureDefinition.Failure);
            Assert.Equal(new[] { "NORTH", "SOUTH" }, stored.AssetGroups.Cast<ICoFMultiplierAssetGroup>().Select(g => g.AssetGroup.AssetGroupID));
        }

        [Fact]
        public void FormulaMultiplierTakesThePickedFormula()
        {
            FormulaHandler formula = StoreFormula("Traffic", "CoFMultiplierFormula");
            Host.Open(Module + "CoFMultiplierCreateApplet");
            Host.SetField("CoFMultiplier.Name", "Traffic factor");
            Host.Type("ddbMethod", "Formula");
            Host.Press("OnFormulaSelect");
            // Selecting every row works only because exactly one formula was stored.
            Host.SelectRows("gFormulaHandler", r => true);
            Host.Press("OnSelect");
            PickAssetGroup("SOUTH");
            Host.Press("OnSaveCoFMultiplier");

            Assert.Equal(RiskCoFMultiplierMethod.Formula, Stored("Traffic factor").CoFMultiplierType);
            Assert.Equal(formula.HandlerKey, Stored("Traffic factor").Formula.HandlerKey);
        }

        [Fact]
        public void ViewerRefusesATakenNameAndNoAssetGroup()
        {
            CreateByValue("North factor", "NORTH");
            CreateByValue("South factor", "SOUTH");
            CreateByValue("Empty factor");

            // Renaming South factor to the name North factor already holds must be refused with
            // CoFMNameExists.
            Host.Open(Module + "CoFMultiplierViewerApplet", ((CoFMultiplier)Stored("South factor")).CoFMultiplierKey);
            Host.SetField("CoFMultiplier.Name", "North factor");
            Host.Press("OnSaveCoFMultiplier");
            Assert.Contains("validation EBCoFMultiplier: CoFMNameExists", Screen());

            // Empty factor has no asset group, so its first save is refused. The later check for a
            // value of 3 shows that the save after picking NORTH went through.
            Host.Open(Module + "CoFMultiplierViewerApplet", ((CoFMultiplier)Stored("Empty factor")).CoFMultiplierKey);
            Host.SetField("CoFMultiplier.Value", "3");
            Host.Press("OnSaveCoFMultiplier");
            Assert.Contains("validation gAssetGroups: CoFMAssetGroupsRequired", Screen());
            PickAssetGroup("NORTH");
            Host.Press("OnSaveCoFMultiplier");
            Assert.Equal(3, Stored("Empty factor").Value);
        }

        [Fact]
        public void LookupDeletesTheConfirmedMultiplier()
        {
            CreateByValue("North factor", "NORTH");
            CreateByValue("South factor", "SOUTH");
            Host.Open(Module + "CoFMultiplierLookupApplet");
            Host.Press("PerformSearch");
            Host.SelectRows("gCoFMultiplier", r => (string)r.Cells["Name"].Value == "North factor");
            Host.Press("OnDeleteCOFMRule");
            // The delete runs only after OK is given to the confirmation.
            Host.Answer("OK");

            Assert.Null(Stored("North factor"));
            Assert.Equal(new object[] { "South factor" }, Host.Rows("gCoFMultiplier").Select(r => r.Cells["Name"].Value));
            // Exactly one link left means the deleted multiplier's asset group link went with it,
            // and only South factor's link remains.
            ComponentCollection<CoFMultiplierAssetGroup> links = new ComponentCollection<CoFMultiplierAssetGroup>();
            links.Load();
            Assert.Equal(1, links.Count);
        }
    }
}
