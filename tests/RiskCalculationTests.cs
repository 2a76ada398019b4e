/*
 * Checks the risk calculation itself on RiskWorld data. The tests cover which assets each
 * selection type reaches, the PoF, CoF, mitigation and cost arithmetic, PoF from a formula,
 * skipped and updated counts, overridden inputs, and the rating and asset-level roll-up. Runs made
 * within one test share the store, so events from an earlier run stay in place for the later
 * asserts.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class RiskCalculationTests : HostTest
    {
        private readonly RiskWorld _world;

        public RiskCalculationTests()
        {
            _world = new RiskWorld();
        }

        /// <summary>
        /// Lists, in the fixed order R1, R2, B1, B2, the IDs of the world's assets that have an
        /// event right now. B2 never appears after a successful run because its formula fails.
        /// </summary>
        private IEnumerable<string> AssetsWithEvents()
        {
            return new[] { _world.R1, _world.R2, _world.B1, _world.B2 }.Where(a => RiskWorld.EventOf(a) != null).Select(a => a.ID);
        }

        [Fact]
        public void EachSelectionTypeSelectsItsAssets()
        {
            // Each assert below adds to the events left by the runs before it. North adds B1, and
            // type 100 adds R2.
            _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R1.AssetKey);
            Assert.Equal(new[] { "R1" }, AssetsWithEvents());
            _world.Run(RiskCalculationType.AssetGroup, c => c.AssetGroup.GroupKey = _world.North.GroupKey);
            Assert.Equal(new[] { "R1", "B1" }, AssetsWithEvents());
            _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100);
            Assert.Equal(new[] { "R1", "R2", "B1" }, AssetsWithEvents());
            // The store is emptied and a new world is built, so the earlier events are gone. The
            // bridge event type reaches B1 and B2, but only B1 gets an event.
            Store.Clear();
            RiskWorld world = new RiskWorld();
            world.Run(RiskCalculationType.EventType, c => c.RiskEventType.RiskEventTypeKey = world.Bridge.RiskEventTypeKey);
            Assert.Equal(new[] { "B1" }, new[] { world.R1, world.R2, world.B1, world.B2 }.Where(a => RiskWorld.EventOf(a) != null).Select(a => a.ID));
        }

        [Fact]
        public void SummaryGroupsAndCriteriaDefinitionsSelectTheirMembers()
        {
            // The summary group holds group South, which has R2 and B2. It is stored together with
            // its group rows.
            SummaryGroup south = new SummaryGroup { Name = "South" };
            ((ISummaryGroupAssetGroup)south.AssetGroups.NewChild()).AssetGroup.GroupKey = _world.South.GroupKey;
            south.ProcessCollectionsRecursively = true;
            south.Add();
            RecalculateRisk bySummary = _world.Run(RiskCalculationType.RiskSummaryGroup, c => c.SummaryGroup.SummaryGroupKey = south.SummaryGroupKey);
            Assert.Equal(new[] { "R2" }, AssetsWithEvents());
            // Both South assets are counted, but only R2 gets an event.
            Assert.Equal(2, bySummary.AssetTotalCount);

            // Criteria rows of different kinds are combined: asset R1 plus group South gives 3
            // assets, R1, R2 and B2.
            RecalculateRisk byRows = _world.Run(RiskCalculationType.CalculationsCriteriaDefinition,
                c => c.Asset.AssetKey = _world.R1.AssetKey, c => c.AssetGroup.GroupKey = _world.South.GroupKey);
            Assert.Equal(3, byRows.AssetTotalCount);
            Assert.Equal(new[] { "R1", "R2" }, AssetsWithEvents());
        }

        [Fact]
        public void RatedEventMultipliesByTheMultipliersOfItsGroupAndIsClassified()
        {
            // A CoF multiplier of value 2 applies to the road failure for assets in South.
            CoFMultiplier southCoF = new CoFMultiplier { Name = "South", CoFMultiplierType = RiskCoFMultiplierMethod.Value, Value = 2 };
            southCoF.FailureDefinition.FailureDefinitionKey = _world.Road.FailureDefinition.FailureDefinitionKey;
            ((ICoFMultiplierAssetGroup)southCoF.AssetGroups.NewChild()).AssetGroup.GroupKey = _world.South.GroupKey;
            southCoF.Add();
            _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100);

            // For R1 the PoF of 3 is doubled by the North multiplier to 6. CoF 1 gives a maximum
            // score of 6, the 0.5 mitigation leaves a score of 3, and the unit rate 10 gives a
            // cost of 30.
            RiskEventResult north = RiskWorld.ResultOf(_world.R1);
            Assert.Equal(new[] { 3, 6, 1, 6, 0.5, 3, 30 },
                new[] { north.PoFValue, north.TotalPoF, north.TotalCoF, north.MaximumRiskScore, north.MitigationScore, north.RiskScore, north.RiskCost });
            PoFDescription description = new PoFDescription { PoFDescriptionKey = north.PoFDescription.PoFDescriptionKey };
            description.LoadByKey();
            // The PoF description and criticality are matched to the ones RiskWorld adds, "Fair"
            // and the single Criticality with key 1. A score of 3 is rated Low.
            Assert.Equal("Fair", description.Name);
            Assert.Equal(1, north.Criticality.CriticalityKey);
            Assert.Equal(_world.Low.RiskRatingKey, north.RiskRating.RiskRatingKey);
            RiskEventResult south = RiskWorld.ResultOf(_world.R2);
            // R2 gets no North PoF multiplier, so its PoF stays 3. The South CoF multiplier raises
            // its CoF to 2, which gives 6, halved to 3.
            Assert.Equal(new[] { 3.0, 2, 3 }, new[] { south.TotalPoF, south.TotalCoF, south.RiskScore });
        }

        [Fact]
        public void RiskCostTakesTheUnitRateOfTheRunsBook()
        {
            // A second book with unit rate 20 is set on the recalculation. R1's score of 3 then
            // costs 60 instead of the 30 from book 1.
            RiskBook planning = new RiskBook { Name = "Planning" };
            planning.Add();
            RiskCostMultiplier cost = new RiskCostMultiplier { UnitRate = 20 };
            cost.RiskBook.RiskBookKey = planning.RiskBookKey;
            cost.Add();
            RecalculateRisk recalc = new RecalculateRisk { Name = "Planning", SelectionType = RiskCalculationType.Asset };
            recalc.RiskBook.RiskBookKey = planning.RiskBookKey;
            ((IRecalculateRiskCriteria)recalc.RecalculateRiskCriterias.NewChild()).Asset.AssetKey = _world.R1.AssetKey;
            recalc.Add();
            recalc.CalculateRisk();

            Assert.Equal(60, RiskWorld.ResultOf(_world.R1).RiskCost);
        }

        [Fact]
        public void FormulaPoFIsComputedForTheAssetAndAFormulaThatFailsFailsItsEvent()
        {
            RecalculateRisk run = _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 200);

            // B1's formula gives Length 100 / 100 = 1. With the bridge CoF Major 4 and no
            // mitigation on the bridge type, the score is 4, which is still rated Low.
            RiskEventResult b1 = RiskWorld.ResultOf(_world.B1);
            Assert.Equal(1, b1.PoFValue);
            Assert.Equal(4, b1.RiskScore);
            Assert.Equal(_world.Low.RiskRatingKey, b1.RiskRating.RiskRatingKey);
            Assert.NotEqual(1, b1.Criticality.CriticalityKey);
            // B2's length of 0 makes the formula return text. Its event fails and is not stored.
            Assert.Null(RiskWorld.EventOf(_world.B2));
            // The counts read as 2 assets (1 ok, 1 failed, 0 skipped) and 2 events (1 ok, 1
            // failed, 0 skipped), with 1 event added and 0 updated.
            Assert.Equal(new[] { 2, 1, 1, 0, 2, 1, 1, 0, 1, 0 },
                new[] { run.AssetTotalCount, run.AssetSuccessCount, run.AssetFailCount, run.AssetSkippedCount,
                        run.EventTotalCount, run.EventSuccessCount, run.EventFailCount, run.EventSkippedCount, run.EventAddedCount, run.EventUpdatedCount });
            Assert.Equal(100, run.PercentageComplete);
        }

        [Fact]
        public void AssetsNoTypeAppliesToAreSkippedAndRecalculatedEventsUpdated()
        {
            // Asset type 300 has no failure definition in the world, so no event type applies and
            // the shed is skipped.
            Asset shed = new Asset { ID = "Shed" };
            shed.AssetType.AssetType = 300;
            shed.Add();
            _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R1.AssetKey);
            RecalculateRisk again = _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R1.AssetKey, c => c.Asset.AssetKey = shed.AssetKey);

            // R1 already has an event from the first run, so the second run updates it (1 updated)
            // rather than adding one (0 added).
            Assert.Equal(new[] { 2, 1, 1, 0, 1 }, new[] { again.AssetTotalCount, again.AssetSuccessCount, again.AssetSkippedCount, again.EventAddedCount, again.EventUpdatedCount });
        }

        [Fact]
        public void AnOverriddenEventKeepsItsOwnInputs()
        {
            _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R2.AssetKey);
            RiskEvent overridden = RiskWorld.EventOf(_world.R2);
            // The override stores its own PoF multiplier of 4 and no mitigations, and the next run
            // must keep them. 3 × 4 × CoF 1 with nothing to halve gives 12.
            overridden.OverrideRiskValues = true;
            overridden.PoFMultiplierValue = 4;
            overridden.Mitigations.Clear();
            overridden.Update();
            _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R2.AssetKey);

            Assert.Equal(12, RiskWorld.ResultOf(_world.R2).RiskScore);
            Assert.Equal(4, RiskWorld.EventOf(_world.R2).PoFMultiplierValue);
        }

        [Fact]
        public void RatingFallsBackToTheDefaultAndAssetRiskRollsUp()
        {
            // Low is re-sorted to 10 and High to 4. The expected ratings read as: R1's score of 3
            // falls back to the default Low, and B1's score of 4 reaches High.
            _world.Low.IDSort = 10;
            _world.Low.Update();
            _world.High.IDSort = 4;
            _world.High.Update();
            _world.Run(RiskCalculationType.AssetGroup, c => c.AssetGroup.GroupKey = _world.North.GroupKey);

            Assert.Equal(_world.Low.RiskRatingKey, RiskWorld.ResultOf(_world.R1).RiskRating.RiskRatingKey);
            Assert.Equal(_world.High.RiskRatingKey, RiskWorld.ResultOf(_world.B1).RiskRating.RiskRatingKey);
            // The asset-level roll-up rows are loaded. R1 has one event, so its total, highest and
            // average ratings all come from that single event.
            ComponentCollection<AssetRisk> risks = new ComponentCollection<AssetRisk>();
            risks.Load();
            AssetRisk r1 = risks.Cast<AssetRisk>().Single(r => r.Asset.AssetKey == _world.R1.AssetKey);
            Assert.Equal(3, r1.TotalRiskScore);
            Assert.Equal(_world.Low.RiskRatingKey, r1.HighestRiskRating.RiskRatingKey);
            Assert.Equal(_world.Low.RiskRatingKey, r1.AverageRiskRating.RiskRatingKey);
            Assert.Equal(_world.High.RiskRatingKey, risks.Cast<AssetRisk>().Single(r => r.Asset.AssetKey == _world.B1.AssetKey).AverageRiskRating.RiskRatingKey);
            Assert.Equal(_world.Road.FailureDefinition.FailureDefinitionKey, r1.HighestFailureDefinition.FailureDefinitionKey);
            Assert.True(r1.Completed);
        }
    }
}
