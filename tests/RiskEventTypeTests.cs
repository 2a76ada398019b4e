/*
 * Sets up PoF and CoF types, a CoF group and a mitigation in the constructor, then builds and
 * edits a risk event type through the create and viewer applets. Define fills the create form, and
 * the tests then save it or change CoF ratings and mitigations. Stored reads back the single saved
 * event type to check what reached the store.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class RiskEventTypeTests : HostTest
    {
        /// <summary>
        /// These are built for each test instance and added in the constructor. _pavement and
        /// _service are added along with their items, which the tests later look up by name.
        /// </summary>
        private readonly PoFType _pavement = new PoFType { Name = "Pavement condition", Method = RiskPoFTypeMethod.Rating };
        private readonly CoFType _service = new CoFType { Name = "Service disruption", Method = RiskCoFTypeMethod.Rating, DefaultValue = 2 };
        private readonly CoFType _repair = new CoFType { Name = "Repair cost", Method = RiskCoFTypeMethod.Formula, DefaultValue = 9 };
        private readonly CoFGroup _road = new CoFGroup { Name = "Road" };

        public RiskEventTypeTests()
        {
            // Only one failure definition exists, so selecting every row in the popup picks it.
            new FailureDefinition { Failure = "Pavement failure" }.Add();
            foreach (var item in new[] { new PoFRatingItem { Name = "Good", PoFValue = 0.1 }, new PoFRatingItem { Name = "Poor", PoFValue = 0.7 } })
                _pavement.PoFRatingItems.Add(item);
            // The rating items are added to the collection before Add, and recursive processing
            // stores them together with the type.
            _pavement.ProcessCollectionsRecursively = true;
            _pavement.Add();
            foreach (var value in new[] { 1.0, 2.0, 4.0 })
                _service.CoFTypeItems.Add(new CoFTypeItem { Name = "Level " + value, Value = value });
            _service.Add();
            _repair.Add();
            ((ICoFTypeCoFGroup)_road.CoFTypes.NewChild()).CoFType.CoFTypeKey = _service.CoFTypeKey;
            ((ICoFTypeCoFGroup)_road.CoFTypes.NewChild()).CoFType.CoFTypeKey = _repair.CoFTypeKey;
            _road.ProcessCollectionsRecursively = true;
            _road.Add();
            Mitigation sealing = new Mitigation { Name = "Crack sealing", Method = RiskMitigationMethod.DEFAULT_VALUE, Value = 0.8 };
            sealing.Add();
        }

        /// <summary>
        /// Single throws unless exactly one event type is stored, so each test can save at most
        /// one.
        /// </summary>
        private static RiskEventType Stored()
        {
            ComponentCollection<RiskEventType> all = new ComponentCollection<RiskEventType>();
            all.Load();
            return all.Cast<RiskEventType>().Single();
        }

        /// <summary>
        /// Reads the key that the item got when _service was added. It throws if the name is absent
        /// or repeated.
        /// </summary>
        private int ItemKey(string name)
        {
            return _service.CoFTypeItems.Cast<ICoFTypeItem>().Single(i => i.Name == name).CoFTypeItemKey;
        }

        /// <summary>
        /// Leaves the create applet unsaved, with the failure definition, PoF type "Pavement
        /// condition" at its last item "Poor", and CoF group "Road". Each field change is followed
        /// by its change action.
        /// </summary>
        private void Define()
        {
            Host.Open(Module + "RiskEventTypeCreateApplet");
            Host.Press("OnFailureDefinitionPopup");
            Host.SelectRows("gResults", r => true);
            Host.Press("OnSelect");
            Host.Type("EBPoFType", "Pavement condition");
            Host.Press("OnPoFTypeChange");
            Host.SetField("RiskEventType.PoFRatingItem.PoFRatingItemKey", _pavement.PoFRatingItems.Cast<IPoFRatingItem>().Last().PoFRatingItemKey.ToString());
            Host.Type("EBCoFGroup", "Road");
            Host.Press("OnCoFGroupChange");
        }

        [Fact]
        public void DefinedTypeIsSavedWithItsRatingsAndMitigations()
        {
            Define();
            // The Service row starts at Level 2 and is changed to Level 4 before a mitigation is
            // added and the type is saved.
            Host.Press("OnCoFUpdate", ItemKey("Level 2"));
            Host.Type("ddbRating", "Level 4");
            Host.Press("OnSaveRiskEventTypeCoF");
            Host.Press("OnMitigationAdd");
            Host.Press("PerformSearch");
            Host.SelectRows("gMitigation", r => true);
            Host.Press("OnSelect");
            Host.Press("OnSaveRiskEventType");

            RiskEventType stored = Stored();
            Assert.Equal("Pavement failure", stored.FailureDefinition.Failure);
            Assert.Equal("Poor", stored.PoFRatingItem.Name);
            // The CoF rows keep the group's order. The formula-based Repair cost row has no item,
            // so its name is null.
            Assert.Equal(new[] { "Level 4", null }, stored.CoFs.Cast<IRiskEventTypeCoF>().Select(c => c.CoFItem.Name));
            Assert.Equal("Crack sealing", stored.Mitigations.Cast<IRiskEventTypeMitigation>().Single().Mitigation.Name);
        }

        [Fact]
        public void GroupsCoFTypesStartAtTheirDefaultItemAndOnlyRatedOnesAreRated()
        {
            Define();
            // The rated Service type starts at the item matching its default value 2, and the
            // formula row shows 1.
            Assert.Equal(new object[] { ItemKey("Level 2"), 1 }, Host.Rows("gCoFType").Select(r => r.Cells["CoFRatingKey"].Value));

            // Updating the formula row is refused with a message, and the create applet stays
            // current.
            Host.Press("OnCoFUpdate", 1);
            Assert.Contains("message: CanOnlyUpdateRiskEventTypeCoFTypeRating", Screen());
            Assert.IsType<RiskEventTypeCreateApplet>(Host.Current);
        }

        [Theory]
        [InlineData("EBPoFType", "OnPoFTypeChange", "validation EBPoFType: PoFTNameNotFound")]
        [InlineData("EBCoFGroup", "OnCoFGroupChange", "validation EBCoFGroup: CoFGNameNotFound")]
        public void NamesThatDoNotExistAreReported(string box, string change, string message)
        {
            Host.Open(Module + "RiskEventTypeCreateApplet");
            Host.Type(box, "No such name");
            Host.Press(change);
            Assert.Contains(message, Screen());
        }

        [Fact]
        public void ViewerSavesAChangedPoFAndCoFRating()
        {
            Define();
            // The type is saved first so the viewer can open it by key. Both rating changes are
            // then saved through the viewer.
            Host.Press("OnSaveRiskEventType");
            Host.Open(Module + "RiskEventTypeViewerApplet", Stored().RiskEventTypeKey);
            Host.Type("ddPoFRating", "Good");
            Host.Press("OnSaveRiskEventType");
            Host.Press("OnCoFTypeUpdate", _service.CoFTypeKey);
            Host.Type("ddbRating", "Level 1");
            Host.Press("OnSaveRiskEventTypeCoF");
            Host.Press("OnSaveRiskEventType");

            Assert.DoesNotContain("in use", Screen());
            Assert.Equal("Good", Stored().PoFRatingItem.Name);
            Assert.Equal("Level 1", Stored().CoFs.Cast<IRiskEventTypeCoF>().First().CoFItem.Name);
            // The CoF type still has its three items after the rating change was saved.
            Assert.Equal(3, new CoFType { CoFTypeKey = _service.CoFTypeKey }.CoFTypeItems.Count);
        }

        [Fact]
        public void ViewerKeepsTheRatingPickedAfterASwitchFromAFormulaPoFType()
        {
            // The event type starts on a formula PoF type. Switching to a rated type and picking
            // "Poor" must store both the new type and the chosen item.
            PoFType deck = new PoFType { Name = "Deck", Method = RiskPoFTypeMethod.Formula };
            deck.Add();
            RiskEventType type = new RiskEventType();
            type.PoFType.PoFTypeKey = deck.PoFTypeKey;
            type.Add();
            Host.Open(Module + "RiskEventTypeViewerApplet", type.RiskEventTypeKey);
            Host.Type("EBPoFType", "Pavement condition");
            Host.Press("OnPoFTypeChange");
            Host.Type("ddPoFRating", "Poor");
            Host.Press("OnSaveRiskEventType");

            Assert.Equal("Pavement condition", Stored().PoFType.Name);
            Assert.Equal("Poor", Stored().PoFRatingItem.Name);
        }

        [Fact]
        public void LookupFindsByPoFType()
        {
            Define();
            Host.Press("OnSaveRiskEventType");
            Host.Open(Module + "RiskEventTypeLookupApplet");
            // No stored event type has a PoF type matching "deck". The lowercase "pavement"
            // matches "Pavement condition", so the PoF type filter here ignores case.
            Host.Type("EBPoFType", "deck");
            Host.Press("PerformSearch");
            Assert.Empty(Host.Rows("gRiskEventType"));
            Host.Type("EBPoFType", "pavement");
            Host.Press("PerformSearch");
            Assert.Single(Host.Rows("gRiskEventType"));
        }
    }
}
