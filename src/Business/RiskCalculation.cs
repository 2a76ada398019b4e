/*
 * Recalculates risk for one recalculation. Run turns the criteria into a set of asset keys by the
 * selection type, resets the recalculation's counts and passes each selected asset, with the event
 * types that apply to it, to CalculateAsset. That method finds or creates the asset's risk event
 * per type in the run's book. Unless the event overrides its values, it refreshes the inputs from
 * the type through TakeEventTypeInputs. It then computes a result in Calculate, saves event and
 * result, and RollUp writes the asset's AssetRisk. The counts on the recalculation are the state
 * all steps share; keys 0 and 1 both mean no record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// One run of a recalculation: for each selected asset and each risk event type that applies
    /// to it, the risk event is brought up to date and its result calculated; then the asset's
    /// risk is rolled up.
    /// </summary>
    internal class RiskCalculation
    {
        /// <summary>
        /// Key 1 stands for none: ByKey treats keys up to 1 as absent, and KeyNamed and RatingFor
        /// return it when nothing matches.
        /// </summary>
        private const int NoKey = 1;
        /// <summary>
        /// The recalculation whose criteria are read and whose counts this run writes.
        /// </summary>
        private readonly RecalculateRisk _recalc;
        private readonly int _book;

        public RiskCalculation(RecalculateRisk recalc)
        {
            _recalc = recalc;
            // A recalculation without a positive book key writes to book 1, e.g. RiskBookKey 0
            // gives 1.
            _book = recalc.RiskBook.RiskBookKey > 0 ? recalc.RiskBook.RiskBookKey : 1;
        }

        /// <summary>
        /// Each call makes a new collection and loads every T record, or those the operatives
        /// select.
        /// </summary>
        private static List<T> All<T>(DBOperativeCollection operatives = null) where T : Component, new()
        {
            ComponentCollection<T> records = new ComponentCollection<T>();
            if (operatives == null)
                records.Load();
            else
                records.Load(operatives);
            return records.Cast<T>().ToList();
        }

        /// <summary>
        /// One equality condition on a property path; callers append several into one collection
        /// with AddRange.
        /// </summary>
        private static DBOperativeCollection Where(string path, object value)
        {
            DBOperativeCollection operatives = new DBOperativeCollection();
            operatives.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", path, ComparisonOperator.Equal, value));
            return operatives;
        }

        private static T ByKey<T>(int key) where T : Component, new()
        {
            T record = new T { ComponentKey = key };
            // The short-circuit means keys 0, 1 or negative return null without a load.
            return key > NoKey && !record.LoadByKey().IsNoDataFound ? record : null;
        }

        private static bool IsSet(int key)
        {
            // 0 and 1 both mean unset; negative keys count as set.
            return key != 0 && key != NoKey;
        }

        /// <summary>A formula's value for the asset; a formula that is missing or can't be computed fails.</summary>
        private static double Compute(IEventHandler formula, IAsset asset)
        {
            // A fresh handler is loaded by the formula's HandlerKey, so the stored formula record
            // is what gets evaluated.
            IEventHandler handler = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
            handler.PrimaryKey = formula.HandlerKey;
            // An unset key or a missing record throws FormulaException, which CalculateAsset
            // counts as a failed event.
            if (!IsSet(formula.HandlerKey) || handler.LoadByKey().IsNoDataFound)
                throw new FormulaException("no formula");
            return handler.Evaluate(asset);
        }

        private static IEnumerable<int> Members(int groupKey)
        {
            // An unset group yields no assets without a query.
            return IsSet(groupKey) ? AssetGroupMember.AssetsOf(groupKey) : Enumerable.Empty<int>();
        }

        /// <summary>An event type applies to an asset when its failure definition belongs to the asset's type.</summary>
        private static bool AppliesTo(RiskEventType type, Asset asset)
        {
            // Compares the AssetType values of both sides.
            return type.FailureDefinition.AssetType.AssetType == asset.AssetType.AssetType;
        }

        public Result Run()
        {
            // The criteria collection is read as it is; this method does not load it.
            List<RecalculateRiskCriteria> criteria = _recalc.RecalculateRiskCriterias.Cast<RecalculateRiskCriteria>().ToList();
            List<RiskEventType> types = All<RiskEventType>();
            List<Asset> assets = All<Asset>();
            IEnumerable<int> scope;
            switch (_recalc.SelectionType)
            {
                case RiskCalculationType.Asset:
                    scope = criteria.Select(c => c.Asset.AssetKey);
                    break;
                case RiskCalculationType.AssetGroup:
                    scope = criteria.SelectMany(c => Members(c.AssetGroup.GroupKey));
                    break;
                case RiskCalculationType.AssetType:
                    // Every asset whose type equals a set criteria asset type.
                    scope = assets.Where(a => criteria.Any(c => IsSet(c.AssetType.AssetType) && c.AssetType.AssetType == a.AssetType.AssetType)).Select(a => a.AssetKey);
                    break;
                case RiskCalculationType.EventType:
                    // This also narrows the types, so only the criteria's event types are
                    // calculated later, and only for assets one of them applies to.
                    types = types.Where(t => criteria.Any(c => c.RiskEventType.RiskEventTypeKey == t.RiskEventTypeKey)).ToList();
                    scope = assets.Where(a => types.Any(t => AppliesTo(t, a))).Select(a => a.AssetKey);
                    break;
                case RiskCalculationType.SummaryGroup:
                    scope = criteria.Where(c => IsSet(c.SummaryGroup.SummaryGroupKey))
                        .SelectMany(c => c.SummaryGroup.AssetGroups.Cast<ISummaryGroupAssetGroup>())
                        .SelectMany(g => Members(g.AssetGroup.GroupKey));
                    break;
                case RiskCalculationType.CalculationsCriteriaDefinition:
                    // Per row, the union of its asset, its group's members and its type's assets;
                    // event type and summary group of the row are not read here.
                    scope = criteria.SelectMany(c => new[] { c.Asset.AssetKey }
                        .Concat(Members(c.AssetGroup.GroupKey))
                        .Concat(assets.Where(a => IsSet(c.AssetType.AssetType) && a.AssetType.AssetType == c.AssetType.AssetType).Select(a => a.AssetKey)));
                    break;
                default:
                    // Any other selection type, such as 0, selects nothing: counts are reset and
                    // no asset is calculated.
                    scope = Enumerable.Empty<int>();
                    break;
            }
            // The set drops duplicates, so an asset named by two rows is calculated once, and
            // drops unset keys 0 and 1.
            HashSet<int> selected = new HashSet<int>(scope.Where(IsSet));
            _recalc.AssetTotalCount = _recalc.AssetSuccessCount = _recalc.AssetFailCount = _recalc.AssetSkippedCount = 0;
            _recalc.EventTotalCount = _recalc.EventSuccessCount = _recalc.EventFailCount = _recalc.EventSkippedCount = 0;
            _recalc.EventAddedCount = _recalc.EventUpdatedCount = 0;
            Result result = Result.Success;
            // Assets go in load order; a selected key with no loaded asset is neither calculated
            // nor counted.
            foreach (Asset asset in assets.Where(a => selected.Contains(a.AssetKey)))
                result += CalculateAsset(asset, types.Where(t => AppliesTo(t, asset)).ToList());
            // Set only once every asset is done.
            _recalc.PercentageComplete = 100;
            return result;
        }

        private Result CalculateAsset(Asset asset, List<RiskEventType> types)
        {
            _recalc.AssetTotalCount++;
            // An asset with no applicable type counts as skipped and is not rolled up.
            if (types.Count == 0)
            {
                _recalc.AssetSkippedCount++;
                return Result.Success;
            }
            bool failed = false;
            Result result = Result.Success;
            foreach (RiskEventType type in types)
            {
                _recalc.EventTotalCount++;
                DBOperativeCollection ofAssetAndType = Where("Asset.AssetKey", asset.AssetKey);
                ofAssetAndType.AddRange(Where("RiskEventType.RiskEventTypeKey", type.RiskEventTypeKey));
                ofAssetAndType.AddRange(Where("RiskBook.RiskBookKey", _book));
                // The first event of this asset, type and book is reused if several exist.
                RiskEvent riskEvent = All<RiskEvent>(ofAssetAndType).FirstOrDefault();
                bool added = riskEvent == null;
                if (added)
                {
                    riskEvent = new RiskEvent();
                    riskEvent.RiskEventType.RiskEventTypeKey = type.RiskEventTypeKey;
                    riskEvent.Asset.AssetKey = asset.AssetKey;
                    riskEvent.RiskBook.RiskBookKey = _book;
                }
                try
                {
                    // An event with its own risk values keeps its inputs; otherwise they are
                    // rebuilt from its type each run. A NoDataFound from a missing type or asset
                    // joins the result, but the calculation still goes on.
                    if (!riskEvent.OverrideRiskValues)
                        result += TakeEventTypeInputs(riskEvent);
                    RiskEventResult calculated = Calculate(riskEvent, asset);
                    if (calculated == null)
                    {
                        // An event whose PoF type gives no value is neither saved nor counted as
                        // added or updated, so a new one is not stored.
                        _recalc.EventSkippedCount++;
                        continue;
                    }
                    // The event is saved first so that a new one has a key for its result.
                    result += added ? riskEvent.Add() : riskEvent.Update();
                    ((Component)calculated.RiskEvent).ComponentKey = riskEvent.RiskEventKey;
                    RiskEventResult stored = new RiskEventResult();
                    // Looks for a stored result through Load with the event's key.
                    bool storedBefore = !stored.Load(riskEvent.RiskEventKey).IsNoDataFound;
                    // A stored result keeps its key and is overwritten; otherwise key 0 lets Add
                    // store a new one.
                    calculated.RiskEventResultKey = storedBefore ? stored.RiskEventResultKey : 0;
                    result += storedBefore ? Overwrite(calculated) : calculated.Add();
                    ((Component)riskEvent.RiskEventResult).ComponentKey = calculated.RiskEventResultKey;
                    // A second save stores the event's link to its result.
                    result += riskEvent.Update();
                    if (added)
                        _recalc.EventAddedCount++;
                    else
                        _recalc.EventUpdatedCount++;
                    _recalc.EventSuccessCount++;
                }
                catch (FormulaException)
                {
                    // Compute runs only before the event is saved, so a formula failure leaves
                    // this event unsaved in this run; other exceptions leave Run.
                    _recalc.EventFailCount++;
                    failed = true;
                }
            }
            // One failed event marks the asset failed, yet it is still rolled up from its stored
            // results.
            if (failed)
                _recalc.AssetFailCount++;
            else
                _recalc.AssetSuccessCount++;
            return result + RollUp(asset);
        }

        /// <summary>Saves a result over the stored one of the same key.</summary>
        private static Result Overwrite(RiskEventResult calculated)
        {
            // The stored record is loaded by key and receives the calculated values, so the update
            // goes through the stored record.
            RiskEventResult stored = new RiskEventResult { RiskEventResultKey = calculated.RiskEventResultKey };
            stored.LoadByKey();
            stored.CopyFrom(calculated);
            return stored.Update();
        }

        /// <summary>
        /// Gives an event its type's inputs: the PoF type and rating item, the CoF types at their
        /// items, the mitigations, and the multiplier values found for its asset.
        /// </summary>
        internal static Result TakeEventTypeInputs(RiskEvent riskEvent)
        {
            RiskEventType type = ByKey<RiskEventType>(riskEvent.RiskEventType.RiskEventTypeKey);
            Asset asset = ByKey<Asset>(riskEvent.Asset.AssetKey);
            // A missing type or asset leaves the event unchanged.
            if (type == null || asset == null)
                return Result.NoDataFound;
            riskEvent.FailureDefinition.FailureDefinitionKey = type.FailureDefinition.FailureDefinitionKey;
            riskEvent.PoFType.PoFTypeKey = type.PoFType.PoFTypeKey;
            riskEvent.PoFRatingItem.PoFRatingItemKey = type.PoFRatingItem.PoFRatingItemKey;
            // Cleared and rebuilt, so the event holds exactly its type's CoFs, each at the type's
            // item.
            riskEvent.CoFs.Clear();
            foreach (IRiskEventTypeCoF typeCoF in type.CoFs)
            {
                IRiskEventCoF coF = (IRiskEventCoF)riskEvent.CoFs.NewChild();
                coF.CoFType.CoFTypeKey = typeCoF.CoFType.CoFTypeKey;
                coF.CoFItem.CoFTypeItemKey = typeCoF.CoFItem.CoFTypeItemKey;
            }
            // Mitigations are replaced the same way.
            riskEvent.Mitigations.Clear();
            foreach (IRiskEventTypeMitigation typeMitigation in type.Mitigations)
                ((IRiskEventMitigation)riskEvent.Mitigations.NewChild()).Mitigation.MitigationKey = typeMitigation.Mitigation.MitigationKey;
            // A Formula multiplier is computed for the asset; any other method gives its Value.
            riskEvent.PoFMultiplierValue = MultiplierValue(All<PoFMultiplier>(), type, asset,
                m => m.FailureDefinition, m => m.AssetGroups.Cast<IPoFMultiplierAssetGroup>().Select(g => g.AssetGroup.GroupKey),
                m => m.PoFMultiplierType == RiskPoFMultiplierMethod.Formula ? Compute(m.Formula, asset) : m.Value);
            // A Formula multiplier is computed, Value gives its Value, and None or any other
            // method gives 1.
            riskEvent.CoFMultiplierValue = MultiplierValue(All<CoFMultiplier>(), type, asset,
                m => m.FailureDefinition, m => m.AssetGroups.Cast<ICoFMultiplierAssetGroup>().Select(g => g.AssetGroup.GroupKey),
                m => m.CoFMultiplierType == RiskCoFMultiplierMethod.Formula ? Compute(m.Formula, asset)
                    : m.CoFMultiplierType == RiskCoFMultiplierMethod.Value ? m.Value : 1);
            return Result.Success;
        }

        /// <summary>The value of the multiplier for the type's failure definition whose asset groups hold the asset; 1 when none.</summary>
        private static double MultiplierValue<T>(List<T> multipliers, RiskEventType type, Asset asset,
            Func<T, IFailure> failure, Func<T, IEnumerable<int>> groups, Func<T, double> value)
        {
            // The first multiplier in load order for the type's failure definition with a group
            // holding the asset wins; later matches are ignored.
            T found = multipliers.FirstOrDefault(m => failure(m).FailureDefinitionKey == type.FailureDefinition.FailureDefinitionKey
                && groups(m).Any(g => Members(g).Contains(asset.AssetKey)));
            // With no multiplier, 1 leaves the PoF or CoF unchanged.
            return found == null ? 1 : value(found);
        }

        /// <summary>The event's result from its inputs; none when its PoF type gives no PoF value.</summary>
        private static RiskEventResult Calculate(RiskEvent riskEvent, Asset asset)
        {
            PoFType pofType = ByKey<PoFType>(riskEvent.PoFType.PoFTypeKey);
            PoFRatingItem rating = ByKey<PoFRatingItem>(riskEvent.PoFRatingItem.PoFRatingItemKey);
            RiskEventResult result = new RiskEventResult();
            // Rating with an item takes the item's PoF value; Formula computes one; NA, a Rating
            // type with no item, or a missing type returns none, and the event is skipped.
            if (pofType != null && pofType.Method == RiskPoFTypeMethod.Rating && rating != null)
                result.PoFValue = rating.PoFValue;
            else if (pofType != null && pofType.Method == RiskPoFTypeMethod.Formula)
                result.PoFValue = Compute(pofType.Formula, asset);
            else
                return null;
            // E.g. PoF value 3 with multiplier 2 gives TotalPoF 6.
            result.TotalPoF = result.PoFValue * riskEvent.PoFMultiplierValue;

            // A CoF is its item's value (the type's default value when it has no item), or its type's formula.
            double cof = 0;
            // The CoF item with the greatest value; it names the criticality.
            CoFTypeItem highest = null;
            foreach (IRiskEventCoF eventCoF in riskEvent.CoFs)
            {
                CoFType cofType = ByKey<CoFType>(eventCoF.CoFType.CoFTypeKey);
                CoFTypeItem item = ByKey<CoFTypeItem>(eventCoF.CoFItem.CoFTypeItemKey);
                // A CoF whose type is missing adds nothing.
                if (cofType == null)
                    continue;
                if (cofType.Method == RiskCoFTypeMethod.Formula)
                    cof += Compute(cofType.Formula, asset);
                else
                    cof += item != null ? item.Value : cofType.DefaultValue;
                // Only items count, even on formula types; on equal values the first item stays.
                if (item != null && (highest == null || item.Value > highest.Value))
                    highest = item;
            }
            // E.g. items 4 and 2 with multiplier 1.5 give TotalCoF 9, and with TotalPoF 6 a
            // maximum score of 54.
            result.TotalCoF = cof * riskEvent.CoFMultiplierValue;
            result.MaximumRiskScore = result.TotalPoF * result.TotalCoF;

            // The mitigations are factors on the risk: their product, 1 with none.
            result.MitigationScore = 1;
            // E.g. mitigations 0.5 and 0.8 give 0.4, so a maximum of 54 becomes a risk score of
            // 21.6; a missing mitigation is left out of the product.
            foreach (IRiskEventMitigation eventMitigation in riskEvent.Mitigations)
            {
                Mitigation mitigation = ByKey<Mitigation>(eventMitigation.Mitigation.MitigationKey);
                if (mitigation != null)
                    result.MitigationScore *= mitigation.Method == RiskMitigationMethod.FORMULA ? Compute(mitigation.Formula, asset) : mitigation.Value;
            }
            result.RiskScore = result.MaximumRiskScore * result.MitigationScore;
            // The first cost multiplier of the event's book; with UnitRate 100 a score of 21.6
            // costs 2160, and with none the cost is 0.
            RiskCostMultiplier cost = All<RiskCostMultiplier>(Where("RiskBook.RiskBookKey", riskEvent.RiskBook.RiskBookKey)).FirstOrDefault();
            result.RiskCost = cost == null ? 0 : result.RiskScore * cost.UnitRate;

            // Classification: the PoF description named as the PoF rating item; the criticality
            // named as the highest-valued CoF item; the rating with the highest IDSort not above
            // the risk score, else the default rating. None (key 1) where nothing matches.
            result.PoFDescription.PoFDescriptionKey = KeyNamed<PoFDescription>(rating == null ? null : rating.Name);
            result.Criticality.CriticalityKey = KeyNamed<Criticality>(highest == null ? null : highest.Name);
            result.RiskRating.RiskRatingKey = RatingFor(result.RiskScore);
            return result;
        }

        private static int KeyNamed<T>(string name) where T : Component, new()
        {
            // T needs a public Name property; Equals makes the match exact and case-sensitive, the
            // first record in load order wins, and a null name skips the load.
            T found = name == null ? null : All<T>().FirstOrDefault(r => Equals(r.GetType().GetProperty("Name").GetValue(r, null), name));
            return found == null ? NoKey : found.ComponentKey;
        }

        /// <summary>The rating with the highest IDSort not above the score, else the default rating, else none.</summary>
        private static int RatingFor(double score)
        {
            List<RiskRating> ratings = All<RiskRating>();
            // With IDSorts 0, 10 and 50, a score of 21.6 gets the 10 rating; a score below every
            // IDSort falls to the default rating, else key 1. On equal IDSorts the first loaded
            // wins.
            RiskRating rating = ratings.Where(r => r.IDSort <= score).OrderByDescending(r => r.IDSort).FirstOrDefault()
                ?? ratings.FirstOrDefault(r => r.IsDefault);
            return rating == null ? NoKey : rating.RiskRatingKey;
        }

        /// <summary>
        /// The asset's risk in the book, from its calculated events: their total score, the rating
        /// and failure definition of the highest-scoring one, the rating of their average score.
        /// </summary>
        private Result RollUp(Asset asset)
        {
            DBOperativeCollection ofAsset = Where("Asset.AssetKey", asset.AssetKey);
            ofAsset.AddRange(Where("RiskBook.RiskBookKey", _book));
            // Every event of the asset in the book with a stored result counts, including types
            // this run did not calculate.
            List<KeyValuePair<RiskEvent, RiskEventResult>> events = All<RiskEvent>(ofAsset)
                .Select(e => new KeyValuePair<RiskEvent, RiskEventResult>(e, ByKey<RiskEventResult>(e.RiskEventResult.RiskEventResultKey)))
                .Where(e => e.Value != null).ToList();
            // With no results, nothing is written and any stored AssetRisk stays as it was.
            if (events.Count == 0)
                return Result.Success;
            AssetRisk assetRisk = All<AssetRisk>(ofAsset).FirstOrDefault() ?? new AssetRisk();
            // A positive key means it is stored and is updated; otherwise it is added.
            bool stored = assetRisk.AssetRiskKey > 0;
            // On equal scores the first event in load order is the highest.
            KeyValuePair<RiskEvent, RiskEventResult> highest = events.OrderByDescending(e => e.Value.RiskScore).First();
            assetRisk.Asset.AssetKey = asset.AssetKey;
            assetRisk.RiskBook.RiskBookKey = _book;
            // E.g. scores 21.6 and 8.4 give a total of 30 and an average of 15, which is rated by
            // RatingFor like an event score.
            assetRisk.TotalRiskScore = events.Sum(e => e.Value.RiskScore);
            assetRisk.HighestRiskRating.RiskRatingKey = highest.Value.RiskRating.RiskRatingKey;
            assetRisk.HighestFailureDefinition.FailureDefinitionKey = highest.Key.FailureDefinition.FailureDefinitionKey;
            assetRisk.AverageRiskRating.RiskRatingKey = RatingFor(events.Average(e => e.Value.RiskScore));
            assetRisk.Completed = true;
            return stored ? assetRisk.Update() : assetRisk.Add();
        }
    }
}
