/*
 * Tests the probability-of-failure type screens: saving rated items, checking new items for blank
 * or taken names and values, editing through the create screen, expiring items rather than
 * deleting them, the roadway feature picker, name and expiry checks in the viewer, and lookup by
 * name. AddItem fills one rating row and commits it. CreateRatedType saves a type with the items
 * Good at 0.1 and Poor at 0.7. Stored loads a type by name and returns null when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class PoFTypeTests : HostTest
    {
        private static void AddItem(string name, string value)
        {
            // The keys are the grid column names, and the row reaches the type only once
            // OnPoFRatingAdd is pressed.
            Host.AddRow("gRatingItems", new Dictionary<string, string> { { "Name", name }, { "PoFValue", value } });
            Host.Press("OnPoFRatingAdd");
        }

        private static void CreateRatedType(string name)
        {
            Host.Open(Module + "PoFTypeCreateApplet");
            Host.SetField("PoFType.Name", name);
            Host.Type("ddbMethod", "76");
            AddItem("Good", "0.1");
            AddItem("Poor", "0.7");
            Host.Press("OnSavePoFType");
        }

        private static IPoFType Stored(string name)
        {
            PoFType type = new PoFType { Name = name };
            return type.LoadByID().IsNoDataFound ? null : type;
        }

        [Fact]
        public void RatedTypeIsSavedWithItsItems()
        {
            CreateRatedType("Pavement condition");

            IPoFType stored = Stored("Pavement condition");
            // The type was created by typing "76" into ddbMethod, and this test expects the stored
            // method to be Rating.
            Assert.Equal(RiskPoFTypeMethod.Rating, stored.Method);
            Assert.Equal(new[] { 0.1, 0.7 }, stored.PoFRatingItems.Cast<IPoFRatingItem>().Select(i => i.PoFValue));
            Assert.Contains("PoFTypeSaved", Screen());
        }

        [Theory]
        [InlineData("", "0.5", "gRatingItems!gcName: DuplicateEntryFound")]
        [InlineData("Good", "0.5", "gRatingItems!gcName: DuplicateEntryFound")]
        [InlineData("Fair", "0.1", "gRatingItems!gcValue: DuplicateValueFound")]
        public void ItemWithoutNameOrWithATakenNameOrValueIsRefused(string name, string value, string message)
        {
            Host.Open(Module + "PoFTypeCreateApplet");
            AddItem("Good", "0.1");
            AddItem(name, value);

            Assert.Contains(message, Screen());
            Assert.Single(Host.Rows("gRatingItems"));
        }

        [Fact]
        public void CreateScreenOpenedWithAKeyEditsThatType()
        {
            CreateRatedType("Pavement condition");
            // Opening the create screen with a key edits that type, so the count below stays at 1.
            Host.Open(Module + "PoFTypeCreateApplet", ((PoFType)Stored("Pavement condition")).PoFTypeKey);
            Host.SetField("PoFType.Description", "From the survey");
            Host.Press("OnSavePoFType");

            ComponentCollection<PoFType> all = new ComponentCollection<PoFType>();
            all.Load();
            Assert.Equal("From the survey", Stored("Pavement condition").Description);
            Assert.Equal(1, all.Count);
        }

        [Fact]
        public void ViewerExpiresItemsAndNeverDeletesThem()
        {
            CreateRatedType("Pavement condition");
            Host.Open(Module + "PoFTypeViewerApplet", ((PoFType)Stored("Pavement condition")).PoFTypeKey);
            Host.SelectRows("gRatingItems", r => (string)r.Cells["Name"].Value == "Good");
            // Deleting a rating item is refused with ExpireOnly. The item is instead given an
            // expiry date through a row update, and both items remain stored.
            Host.Press("OnPoFRatingDelete");
            Assert.Contains("message: ExpireOnly", Screen());
            Host.UpdateRow("gRatingItems", r => (string)r.Cells["Name"].Value == "Good", new Dictionary<string, string> { { "ExpireDate", "2026-12-31" } });
            Host.Press("OnPoFRatingUpdate");

            IPoFRatingItem good = Stored("Pavement condition").PoFRatingItems.Cast<IPoFRatingItem>().Single(i => i.Name == "Good");
            Assert.Equal(new DateTime(2026, 12, 31), good.ExpireDate);
            Assert.Equal(2, Stored("Pavement condition").PoFRatingItems.Count);
        }

        [Fact]
        public void ViewerPicksARoadwayFeatureOnlyForRoadway()
        {
            CreateRatedType("Pavement condition");
            // The element type with code PAV is the only row the feature picker can offer.
            new ElementType { ElementKey = 2, Code = "PAV" }.Add();
            Host.Open(Module + "PoFTypeViewerApplet", ((PoFType)Stored("Pavement condition")).PoFTypeKey);
            Host.Type("ddbRWType", "Element");
            Host.Type("ddbAssetType", "200");
            Host.Press("OnFeaturePopup");
            // With asset type "200" the feature popup does not open, and the viewer stays current.
            Assert.IsType<PoFTypeViewerApplet>(Host.Current);

            Host.Type("ddbAssetType", "100");
            // With "100" the popup opens, and selecting its only row puts PAV into the feature
            // field.
            Host.Press("OnFeaturePopup");
            Host.SelectRows("gResults", r => true);
            Host.Press("OnSelect");
            Assert.Contains("ebFeature = PAV", Screen());
        }

        [Fact]
        public void ViewerRefusesATakenNameAndWarnsOfExpiryInUse()
        {
            CreateRatedType("Pavement condition");
            CreateRatedType("Deck condition");
            RiskEventType used = new RiskEventType();
            // A risk event type that refers to Deck condition puts it in use, and the viewer is
            // opened on Deck condition.
            used.PoFType.PoFTypeKey = ((PoFType)Stored("Deck condition")).PoFTypeKey;
            used.Add();

            Host.Open(Module + "PoFTypeViewerApplet", used.PoFType.PoFTypeKey);
            Host.SetField("PoFType.Name", "Pavement condition");
            Host.Press("OnSavePoFType");
            Assert.Contains("validation EBPoFType: PoFTypeNameExists", Screen());

            // The name is restored after the refused rename. The expiry date is then saved despite
            // the in-use warning.
            Host.SetField("PoFType.Name", "Deck condition");
            Host.SetField("PoFType.ExpireDate", "2027-01-01");
            Host.Press("OnSavePoFType");
            Assert.Contains("message: RETypesStillUsingObject", Screen());
            Assert.Equal(new DateTime(2027, 1, 1), Stored("Deck condition").ExpireDate);
        }

        [Fact]
        public void LookupFindsByName()
        {
            CreateRatedType("Pavement condition");
            CreateRatedType("Deck condition");
            Host.Open(Module + "PoFTypeLookupApplet");
            // Lowercase "deck" finds only "Deck condition", so the search matches part of the name
            // and ignores case.
            Host.Type("EBPoFType", "deck");
            Host.Press("PerformSearch");

            Assert.Equal(new object[] { "Deck condition" }, Host.Rows("gPoFType").Select(r => r.Cells["Name"].Value));
        }
    }
}
