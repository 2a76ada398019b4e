/*
 * Exercises the risk event viewer and lookups against events made by two asset-type runs in the
 * constructor. The tests cover editing a CoF rating only under override, removing an override, the
 * confirm step when override is turned off, event lookup filters, and the asset risk lookup with
 * its zoom actions.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class RiskEventTests : HostTest
    {
        private readonly RiskWorld _world;

        public RiskEventTests()
        {
            _world = new RiskWorld();
            // After both runs, R1, R2 and B1 have events and B2 has none, because its formula
            // failed.
            _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100);
            _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 200);
        }

        /// <summary>
        /// The event is looked up fresh from the store each time, so it reflects the runs made by
        /// the constructor.
        /// </summary>
        private void OpenEventOf(Asset asset)
        {
            Host.Open(Module + "RiskEventViewerApplet", RiskWorld.EventOf(asset).RiskEventKey);
        }

        /// <summary>
        /// Override is switched on in edit mode. OnSelectOverride must follow setting the field for
        /// the viewer to act on it.
        /// </summary>
        private void Override()
        {
            Host.Press("InfoEditButtonClicked", "edit");
            Host.SetField("RiskEvent.OverrideRiskValues", "true");
            Host.Press("OnSelectOverride");
        }

        [Fact]
        public void AnOverriddenRatingIsSavedAndRecalculated()
        {
            OpenEventOf(_world.R1);
            object minor = Host.Rows("gCoFType").Single().Cells["CoFItem.CoFTypeItemKey"].Value;
            // Before override, a CoF rating edit is refused with a message.
            Host.Press("OnCoFUpdate", minor);
            Assert.Contains("message: RiskEventNotOverridenCoFT", Screen());

            Override();
            Host.Press("OnCoFUpdate", minor);
            // With override on, Major (4) and a PoF multiplier of 1 give 3 × 1 × 4 = 12, halved by
            // the 0.5 mitigation to 6, both on screen and in the stored result.
            Host.Type("ddbRating", "Major");
            Host.Press("OnSaveRiskEventCoF");
            Host.Type("EBPoFMulti", "1");
            Host.Press("OnSaveRiskEvent");

            Assert.Contains("ebRiskScore = 6", Screen());
            Assert.Equal(6, RiskWorld.ResultOf(_world.R1).RiskScore);
            Assert.True(RiskWorld.EventOf(_world.R1).OverrideRiskValues);
        }

        [Fact]
        public void RemoveOverrideTakesBackTheEventTypesInputsAndMultipliers()
        {
            RiskEvent riskEvent = RiskWorld.EventOf(_world.R1);
            riskEvent.OverrideRiskValues = true;
            riskEvent.PoFMultiplierValue = 9;
            riskEvent.Mitigations.Clear();
            // The event's own inputs are changed in memory only. RemoveOverride must then restore
            // the North multiplier 2, the road type's rating item and its single mitigation.
            riskEvent.PoFRatingItem.PoFRatingItemKey = 1;

            Assert.True(riskEvent.RemoveOverride().IsSuccess);
            Assert.False(riskEvent.OverrideRiskValues);
            Assert.Equal(2, riskEvent.PoFMultiplierValue);
            Assert.Equal(_world.Road.PoFRatingItem.PoFRatingItemKey, riskEvent.PoFRatingItem.PoFRatingItemKey);
            Assert.Single(riskEvent.Mitigations.Cast<IRiskEventMitigation>());
        }

        [Theory]
        [InlineData("No", true)]
        [InlineData("Yes", false)]
        public void TurningOverrideOffAsksFirst(string answer, bool stillOverridden)
        {
            OpenEventOf(_world.R1);
            Override();
            Host.SetField("RiskEvent.PoFMultiplierValue", "9");
            // Turning override off asks for confirmation first. "No" keeps the typed multiplier 9,
            // and "Yes" restores the multiplier 2.
            Host.Press("OnUnselectOverride");
            Host.Answer(answer);

            IRiskEvent shown = (IRiskEvent)Host.Current.CompList.GetByID("RiskEvent");
            Assert.Equal(stillOverridden, shown.OverrideRiskValues);
            Assert.Equal(stillOverridden ? 9 : 2, shown.PoFMultiplierValue);
        }

        [Theory]
        [InlineData("Road", "", 2)]
        [InlineData("1", "", 3)]
        [InlineData("1", "Failure of 200", 1)]
        [InlineData("Road", "Failure of 200", 0)]
        public void EventLookupFiltersByAChosenAssetTypeAndTheOtherFields(string assetType, string failure, int found)
        {
            // There are three stored events: R1 and R2 on "Failure of 100", and B1 on "Failure of
            // 200". "Road" finds the two roads, "1" finds all three, and adding the failure text
            // narrows the result to B1, or to none for roads.
            Host.Open(Module + "RiskEventLookupApplet");
            Host.Type("ddbAssetType", assetType);
            Host.Type("EBFailureDefinition", failure);
            Host.Press("PerformSearch");

            Assert.Equal(found, Host.Rows("gRiskEvent").Count());
        }

        [Fact]
        public void AssetRiskIsFoundByRatingAndZoomsToTheAssetsEvents()
        {
            Host.Open(Module + "AssetRiskLookupApplet");
            Host.Type("ddbRating", "Low");
            Host.Press("PerformSearch");
            // R1, R2 and B1 are all rated Low, so the lookup shows three assets.
            Assert.Equal(3, Host.Rows("gAssetRisk").Count());

            // Zooming on B1's risk lists its single event. After closing that, zooming on the
            // asset opens B1 itself.
            Host.Press("OnZoomRisk", _world.B1.AssetKey);
            Assert.Single(Host.Rows("gRiskEvent"));
            Host.Close();
            Host.Press("OnZoomAsset", _world.B1.AssetKey);
            Assert.Contains("ID=B1", Screen());
        }
    }
}
