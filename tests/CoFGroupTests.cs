/*
 * Tests that drive the CoF group screens through Host the way a user would: they open applets, set
 * fields and press commands, then check what the database holds and what the screen shows. The
 * helpers work together: StoreCoFType writes a CoF type straight to the database, PickCoFType
 * links a type to the open group through the add button, the search popup and OnSelect,
 * CreateGroup builds a whole group on the create screen, and Stored reads a group back by name.
 */
using System;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class CoFGroupTests : HostTest
    {
        private static int StoreCoFType(string name)
        {
            CoFType type = new CoFType { Name = name, Method = RiskCoFTypeMethod.Range };
            type.Add();
            return type.CoFTypeKey;
        }

        private static void PickCoFType(string name)
        {
            Host.Press("OnCoFTypeAdd");
            Host.Press("PerformSearch");
            // Selects only the grid rows whose Name cell equals the name, so each stored type name
            // should be unique within a test.
            Host.SelectRows("gCoFType", r => (string)r.Cells["Name"].Value == name);
            Host.Press("OnSelect");
        }

        private static ICoFGroup Stored(string name)
        {
            CoFGroup group = new CoFGroup { Name = name };
            // Gives null when LoadByID finds no record for the name, so tests can assert that a
            // group is absent.
            return group.LoadByID().IsNoDataFound ? null : group;
        }

        private static void CreateGroup(string name, params string[] types)
        {
            Host.Open(Module + "CoFGroupCreateApplet");
            Host.SetField("CoFGroup.Name", name);
            foreach (string type in types)
                PickCoFType(type);
            Host.Press("OnSaveCoFGroup");
        }

        [Fact]
        public void GroupAddedFromTheLookupIsSavedWithItsTypesAndFound()
        {
            StoreCoFType("Service disruption");
            StoreCoFType("Environmental damage");
            Host.Open(Module + "CoFGroupLookupApplet");
            Host.Press("OnCoFGroupAdd");
            Host.SetField("CoFGroup.Name", "Network");
            PickCoFType("Service disruption");
            PickCoFType("Environmental damage");
            // The same type is picked a second time, but the assertion below expects two types,
            // not three, so a repeated pick must not add a second link.
            PickCoFType("Service disruption");
            Host.Press("OnSaveCoFGroup");

            // Saving from a group opened by the lookup leads back to the lookup, whose grid must
            // then list the new group.
            Assert.IsType<CoFGroupLookupApplet>(Host.Current);
            Assert.Equal(new object[] { "Network" }, Host.Rows("gCoFGroup").Select(r => r.Cells["Name"].Value));
            Assert.Equal(new[] { "Service disruption", "Environmental damage" },
                Stored("Network").CoFTypes.Cast<ICoFTypeCoFGroup>().Select(t => t.CoFType.Name));
        }

        [Fact]
        public void ViewerAddsATypeAtOnceAndSavesTheGroup()
        {
            StoreCoFType("Service disruption");
            StoreCoFType("Environmental damage");
            CreateGroup("Network", "Service disruption");
            Host.Open(Module + "CoFGroupViewerApplet", ((CoFGroup)Stored("Network")).CoFGroupKey);
            PickCoFType("Environmental damage");
            // This is checked before OnSaveCoFGroup, so the viewer must store the new link as soon
            // as the type is picked.
            Assert.Equal(2, Stored("Network").CoFTypes.Count);

            Host.SetField("CoFGroup.Description", "Water network");
            Host.Press("OnSaveCoFGroup");
            Assert.Equal("Water network", Stored("Network").Description);
        }

        [Fact]
        public void ViewerRefusesATakenNameAndAGroupWithoutTypes()
        {
            StoreCoFType("Service disruption");
            CreateGroup("Network", "Service disruption");
            CreateGroup("Road", "Service disruption");
            CoFGroup empty = new CoFGroup { Name = "Empty" };
            empty.Add();

            Host.Open(Module + "CoFGroupViewerApplet", ((CoFGroup)Stored("Road")).CoFGroupKey);
            Host.SetField("CoFGroup.Name", "Network");
            Host.Press("OnSaveCoFGroup");
            // "Network" is already taken, so the save is refused with a message at the name box,
            // and "Road" must still be stored under its old name.
            Assert.Contains("validation EBCoFGroup: CoFGNameExists", Screen());
            Assert.NotNull(Stored("Road"));

            Host.Open(Module + "CoFGroupViewerApplet", empty.CoFGroupKey);
            Host.SetField("CoFGroup.Description", "Nothing yet");
            Host.Press("OnSaveCoFGroup");
            // The group was added with no types, so the save is refused and the description set
            // above is not stored.
            Assert.Contains("validation gCoFType: CoFGCoFTsRequired", Screen());
            Assert.Null(Stored("Empty").Description);
        }

        [Fact]
        public void ExpiringAGroupInUseWarns()
        {
            StoreCoFType("Service disruption");
            CreateGroup("Network", "Service disruption");
            CreateGroup("Road", "Service disruption");
            RiskEventType type = new RiskEventType();
            type.CoFGroup.CoFGroupKey = ((CoFGroup)Stored("Network")).CoFGroupKey;
            type.Add();

            foreach (string name in new[] { "Network", "Road" })
            {
                Host.Open(Module + "CoFGroupViewerApplet", ((CoFGroup)Stored(name)).CoFGroupKey);
                Host.SetField("CoFGroup.ExpireDate", "2027-01-01");
                Host.Press("OnSaveCoFGroup");
                // Only "Network", which a RiskEventType uses, raises the warning, yet both groups
                // still get the expire date saved.
                Assert.Equal(name == "Network", Screen().Contains("message: RETypesStillUsingObject"));
                Assert.Equal(new DateTime(2027, 1, 1), Stored(name).ExpireDate);
            }
        }
    }
}
