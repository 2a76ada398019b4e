/*
 * Tests the probability-of-failure multiplier screens: saving with a failure definition and an
 * asset group, viewer validation followed by a rename, and lookup deletion confirmed with Yes or
 * refused with No. The constructor seeds one asset group and one failure definition, so each
 * picker that selects every row picks exactly that record. Create can leave the group out, so that
 * the viewer's group rule can be tested.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class PoFMultiplierTests : HostTest
    {
        public PoFMultiplierTests()
        {
            new AssetGroup { AssetGroupID = "NORTH" }.Add();
            new FailureDefinition { Failure = "Pavement failure" }.Add();
        }

        /// <summary>
        /// Always uses the Number method with 1.2. When withGroup is false the multiplier is saved
        /// with no asset group.
        /// </summary>
        private static void Create(string name, bool withGroup)
        {
            Host.Open(Module + "PoFMultiplierCreateApplet");
            Host.SetField("PoFMultiplier.Name", name);
            Host.SetField("PoFMultiplier.Value", "1.2");
            Host.Type("ddbMethod", "Number");
            Host.Press("OnFailureDefinitionPopup");
            Host.SelectRows("gResults", r => true);
            Host.Press("OnSelect");
            if (withGroup)
            {
                Host.Press("NewItemOnGrid");
                Host.SelectRows("gAssetGroup", r => true);
                Host.Press("OnSelect");
            }
            Host.Press("OnSavePoFMultiplier");
        }

        private static IPoFMultiplier Stored(string name)
        {
            PoFMultiplier multiplier = new PoFMultiplier { Name = name };
            return multiplier.LoadByID().IsNoDataFound ? null : multiplier;
        }

        [Fact]
        public void MultiplierIsSavedWithItsFailureDefinitionAndAssetGroup()
        {
            Create("Frost factor", true);

            IPoFMultiplier stored = Stored("Frost factor");
            Assert.Equal(RiskPoFMultiplierMethod.Number, stored.PoFMultiplierType);
            Assert.Equal("Pavement failure", stored.FailureDefinition.Failure);
            Assert.Equal("NORTH", stored.AssetGroups.Cast<IPoFMultiplierAssetGroup>().Single().AssetGroup.AssetGroupID);
        }

        [Fact]
        public void ViewerRefusesATakenNameAndNoAssetGroupThenSaves()
        {
            Create("Frost factor", true);
            Create("Load factor", false);
            Host.Open(Module + "PoFMultiplierViewerApplet", ((PoFMultiplier)Stored("Load factor")).PoFMultiplierKey);
            Host.SetField("PoFMultiplier.Value", "2");
            // Load factor has no asset group, so the save is refused.
            Host.Press("OnSavePoFMultiplier");
            Assert.Contains("validation gAssetGroups: PoFMAssetGroupsRequired", Screen());

            Host.Press("NewItemOnGrid");
            Host.SelectRows("gAssetGroup", r => true);
            Host.Press("OnSelect");
            Host.SetField("PoFMultiplier.Name", "Frost factor");
            Host.Press("OnSavePoFMultiplier");
            // The group has now been added, but the name is taken by Frost factor, so this save is
            // refused as well.
            Assert.Contains("validation EBPoFMultiplier: PoFMNameExists", Screen());
            // Load factor still holds 1.2 in the store, which shows that neither refused save
            // wrote the new value of 2.
            Assert.Equal(1.2, Stored("Load factor").Value);

            Host.SetField("PoFMultiplier.Name", "Thaw factor");
            // The same record is saved under the new name with value 2 and the NORTH group, so
            // looking it up by its old name finds nothing.
            Host.Press("OnSavePoFMultiplier");
            IPoFMultiplier saved = Stored("Thaw factor");
            Assert.Equal(2, saved.Value);
            Assert.Equal("NORTH", saved.AssetGroups.Cast<IPoFMultiplierAssetGroup>().Single().AssetGroup.AssetGroupID);
            Assert.Null(Stored("Load factor"));
        }

        [Fact]
        public void LookupDeletesTheConfirmedMultiplier()
        {
            Create("Frost factor", true);
            Create("Load factor", true);
            Host.Open(Module + "PoFMultiplierLookupApplet");
            Host.Press("PerformSearch");
            Host.SelectRows("gPoFMultiplier", r => (string)r.Cells["Name"].Value == "Frost factor");
            Host.Press("OnDeletePOFMRule");
            // The PoF lookup confirms with Yes and No: No keeps the record, and only the press
            // answered with Yes deletes it.
            Host.Answer("No");
            Assert.NotNull(Stored("Frost factor"));
            Host.Press("OnDeletePOFMRule");
            Host.Answer("Yes");

            Assert.Null(Stored("Frost factor"));
            Assert.Equal(new object[] { "Load factor" }, Host.Rows("gPoFMultiplier").Select(r => r.Cells["Name"].Value));
        }
    }
}
