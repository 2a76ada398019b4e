/*
 * Tests the mitigation screens: saving with asset groups, the create screen's defaults, editing
 * through the create screen when it is opened with a key, viewer validation, the warning when an
 * in-use mitigation is given an expiry date, and lookup by name. The constructor seeds two asset
 * groups. Create fills the create screen with the DEFAULT_VALUE method and 0.8. Stored finds a
 * mitigation by name among all loaded records.
 */
using System;
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class MitigationTests : HostTest
    {
        public MitigationTests()
        {
            new AssetGroup { AssetGroupID = "NORTH" }.Add();
            new AssetGroup { AssetGroupID = "SOUTH" }.Add();
        }

        /// <summary>
        /// The mitigation screens open the asset group picker with OnAddAssetGroup, not with
        /// NewItemOnGrid.
        /// </summary>
        private static void PickAssetGroup(string id)
        {
            Host.Press("OnAddAssetGroup");
            Host.SelectRows("gAssetGroup", r => (string)r.Cells["AssetGroupID"].Value == id);
            Host.Press("OnSelect");
        }

        private static void Create(string name, params string[] groups)
        {
            Host.Open(Module + "MitigationCreateApplet");
            Host.SetField("Mitigation.Name", name);
            Host.SetField("Mitigation.Method", "DEFAULT_VALUE");
            Host.SetField("Mitigation.Value", "0.8");
            foreach (string group in groups)
                PickAssetGroup(group);
            Host.Press("OnSaveMitigation");
        }

        private static ComponentCollection<Mitigation> StoredAll()
        {
            ComponentCollection<Mitigation> all = new ComponentCollection<Mitigation>();
            all.Load();
            return all;
        }

        private static IMitigation Stored(string name)
        {
            // Returns null when no mitigation has the name, and throws if two have it.
            return StoredAll().Cast<IMitigation>().SingleOrDefault(m => m.Name == name);
        }

        [Fact]
        public void MitigationIsSavedWithItsAssetGroupsAndStartsAsAFormulaOfOne()
        {
            Host.Open(Module + "MitigationCreateApplet");
            // A new create screen starts with the FORMULA method and a Value of 1. It is closed so
            // that Create can open a fresh one.
            Assert.Contains("Method=FORMULA; Value=1", Screen());
            Host.Close();
            // NORTH is picked twice but is expected to be stored once, ahead of SOUTH.
            Create("Crack sealing", "NORTH", "SOUTH", "NORTH");

            IMitigation stored = Stored("Crack sealing");
            Assert.Equal(RiskMitigationMethod.DEFAULT_VALUE, stored.Method);
            Assert.Equal(new[] { "NORTH", "SOUTH" }, stored.AssetGroups.Cast<IMitigationAssetGroup>().Select(g => g.AssetGroup.AssetGroupID));
        }

        [Fact]
        public void EditThroughTheCreateScreenSavesTheLoadedMitigation()
        {
            Create("Crack sealing", "NORTH");
            // Opening the create screen with a key loads that mitigation. The save updates it, so
            // the count stays at 1 and its single group is kept.
            Host.Open(Module + "MitigationCreateApplet", ((Mitigation)Stored("Crack sealing")).MitigationKey);
            Host.SetField("Mitigation.Value", "0.75");
            Host.Press("OnSaveMitigation");

            Assert.Equal(1, StoredAll().Count);
            Assert.Equal(0.75, Stored("Crack sealing").Value);
            Assert.Single(Stored("Crack sealing").AssetGroups.Cast<IMitigationAssetGroup>());
        }

        [Fact]
        public void ViewerRefusesATakenNameOrNoAssetGroupAndWarnsOfExpiryInUse()
        {
            Create("Crack sealing", "NORTH");
            // Inspection is created with no asset group, so saving it in the viewer is refused.
            Create("Inspection");
            Host.Open(Module + "MitigationViewerApplet", ((Mitigation)Stored("Inspection")).MitigationKey);
            Host.SetField("Mitigation.Value", "0.5");
            Host.Press("OnSaveMitigation");
            Assert.Contains("validation gAssetGroups: MitigationAssetGroupsRequired", Screen());

            RiskEventType type = new RiskEventType();
            type.Add();
            // Linking Crack sealing to a risk event type puts it in use for the expiry check
            // below.
            IRiskEventTypeMitigation link = (IRiskEventTypeMitigation)type.Mitigations.NewChild();
            link.Mitigation.MitigationKey = ((Mitigation)Stored("Crack sealing")).MitigationKey;
            type.Mitigations.Update();

            Host.Open(Module + "MitigationViewerApplet", ((Mitigation)Stored("Crack sealing")).MitigationKey);
            Host.SetField("Mitigation.Name", "Inspection");
            Host.Press("OnSaveMitigation");
            Assert.Contains("validation EBMitigation: MitigationNameExists", Screen());
            // The name is set back after the refused rename so that only the expiry date differs.
            Host.SetField("Mitigation.Name", "Crack sealing");
            Host.SetField("Mitigation.ExpireDate", "2027-01-01");
            Host.Press("OnSaveMitigation");
            // The in-use warning does not block the save: the expiry date is still stored.
            Assert.Contains("message: RETypesStillUsingObject", Screen());
            Assert.Equal(new DateTime(2027, 1, 1), Stored("Crack sealing").ExpireDate);
        }

        [Fact]
        public void LookupFindsByName()
        {
            Create("Crack sealing", "NORTH");
            Create("Inspection", "SOUTH");
            Host.Open(Module + "MitigationLookupApplet");
            // Lowercase "crack" finds "Crack sealing" only, so the search matches part of the name
            // and ignores case.
            Host.Type("EBMitigation", "crack");
            Host.Press("PerformSearch");
            Assert.Equal(new object[] { "Crack sealing" }, Host.Rows("gMitigation").Select(r => r.Cells["Name"].Value));
        }
    }
}
