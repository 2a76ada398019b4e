/*
 * Builds the shared test data in the order its keys are needed. Asset types and groups come before
 * the assets, then failures and PoF/CoF types and a mitigation, then the two event types that
 * refer to them, and finally the multipliers, book cost and ratings. Tests then call Run to store
 * and calculate a recalculation, and read what it produced with EventOf and ResultOf.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    /// <summary>
    /// A small configured world: roads R1 (group N) and R2 (group S), bridges B1 (group N, length
    /// 100) and B2 (group S, no length); a road event type rated Fair (3) with Service at Minor (1)
    /// and a mitigation of 0.5, a PoF multiplier of 2 for roads in N; a bridge event type whose
    /// PoF is Length / 100 and whose Service is Major (4); unit rate 10; ratings Low (IDSort 1,
    /// default) and High (IDSort 5).
    /// </summary>
    public class RiskWorld
    {
        /// <summary>
        /// The groups are added in the constructor before any asset joins them.
        /// </summary>
        public readonly AssetGroup North = new AssetGroup { AssetGroupID = "N" };
        public readonly AssetGroup South = new AssetGroup { AssetGroupID = "S" };
        public readonly Asset R1, R2, B1, B2;
        public readonly RiskEventType Road = new RiskEventType();
        public readonly RiskEventType Bridge = new RiskEventType();
        /// <summary>
        /// Low is the default rating, and tests may change the IDSort of either rating and update
        /// it.
        /// </summary>
        public readonly RiskRating Low = new RiskRating { Name = "Low", IDSort = 1, IsDefault = true };
        public readonly RiskRating High = new RiskRating { Name = "High", IDSort = 5 };

        public RiskWorld()
        {
            // Book 1 is inserted with a fixed key so that the cost multiplier below can refer to
            // it. Runs made by Run set no book, and the tests expect its unit rate of 10.
            Store.Insert(new RiskBook { RiskBookKey = 1, Name = "Default" });
            // Asset types 100 (Road) and 200 (Bridge) are inserted directly into the store. Type
            // 300, used elsewhere, has no definition here.
            foreach (int code in new[] { 100, 200 })
                Store.Insert(new AssetTypeDefinition { AssetType = code, Purchased = true, Description = code == 100 ? "Road" : "Bridge", AssetMoniker = typeof(Asset).FullName });
            North.Add();
            South.Add();
            // Only B1 has a length, so it is the only bridge whose formula gives a number.
            R1 = NewAsset("R1", 100, 0, North);
            R2 = NewAsset("R2", 100, 0, South);
            B1 = NewAsset("B1", 200, 100, North);
            B2 = NewAsset("B2", 200, 0, South);
            // Each failure is tied to one asset type, and its text is "Failure of " plus the type.
            FailureDefinition roadFailure = NewFailure(100);
            FailureDefinition bridgeFailure = NewFailure(200);

            PoFType rated = new PoFType { Name = "Road condition", Method = RiskPoFTypeMethod.Rating };
            rated.PoFRatingItems.Add(new PoFRatingItem { Name = "Fair", PoFValue = 3 });
            rated.ProcessCollectionsRecursively = true;
            rated.Add();
            // The Deck formula returns Length / 100 when the length is positive and the text 'no
            // length' otherwise, which makes B2's event fail.
            PoFType deck = new PoFType { Name = "Deck", Method = RiskPoFTypeMethod.Formula };
            ((Component)deck.Formula).ComponentKey = Formula("IIF(Length > 0, Length / 100, 'no length')").HandlerKey;
            deck.Add();
            CoFType service = new CoFType { Name = "Service", Method = RiskCoFTypeMethod.Rating, DefaultValue = 1 };
            service.CoFTypeItems.Add(new CoFTypeItem { Name = "Minor", Value = 1 });
            service.CoFTypeItems.Add(new CoFTypeItem { Name = "Major", Value = 4 });
            service.Add();
            Mitigation sealing = new Mitigation { Name = "Sealing", Method = RiskMitigationMethod.DEFAULT_VALUE, Value = 0.5 };
            sealing.Add();

            // Road uses the rated PoF type at its only item, Fair, CoF Service at Minor, and the
            // Sealing mitigation. Bridge uses the formula PoF and Service at Major, with no
            // mitigation.
            Road.FailureDefinition.FailureDefinitionKey = roadFailure.FailureDefinitionKey;
            Road.PoFType.PoFTypeKey = rated.PoFTypeKey;
            Road.PoFRatingItem.PoFRatingItemKey = rated.PoFRatingItems.Cast<IPoFRatingItem>().Single().PoFRatingItemKey;
            AddCoF(Road, service, "Minor");
            ((IRiskEventTypeMitigation)Road.Mitigations.NewChild()).Mitigation.MitigationKey = sealing.MitigationKey;
            Road.Add();
            Bridge.FailureDefinition.FailureDefinitionKey = bridgeFailure.FailureDefinitionKey;
            Bridge.PoFType.PoFTypeKey = deck.PoFTypeKey;
            AddCoF(Bridge, service, "Major");
            Bridge.Add();

            // The PoF multiplier of 2 applies only to the road failure and only in group North, so
            // of the roads it affects R1 but not R2.
            PoFMultiplier north = new PoFMultiplier { Name = "North", PoFMultiplierType = RiskPoFMultiplierMethod.Number, Value = 2 };
            north.FailureDefinition.FailureDefinitionKey = roadFailure.FailureDefinitionKey;
            ((IPoFMultiplierAssetGroup)north.AssetGroups.NewChild()).AssetGroup.GroupKey = North.GroupKey;
            north.Add();
            RiskCostMultiplier cost = new RiskCostMultiplier { UnitRate = 10 };
            cost.RiskBook.RiskBookKey = 1;
            cost.Add();
            Low.Add();
            High.Add();
            new PoFDescription { Name = "Fair" }.Add();
            new Criticality { Name = "Major" }.Add();
        }

        /// <summary>
        /// Adds the asset, then a separate group-member row linking it to the group. The asset must
        /// be added first so that its key exists.
        /// </summary>
        public static Asset NewAsset(string id, int type, double length, AssetGroup group)
        {
            Asset asset = new Asset { ID = id, Length = length };
            asset.AssetType.AssetType = type;
            asset.Add();
            AssetGroupMember member = new AssetGroupMember();
            member.AssetGroup.GroupKey = group.GroupKey;
            member.Asset.AssetKey = asset.AssetKey;
            member.Add();
            return asset;
        }

        private static FailureDefinition NewFailure(int type)
        {
            FailureDefinition failure = new FailureDefinition { Failure = "Failure of " + type };
            failure.AssetType.AssetType = type;
            failure.Add();
            return failure;
        }

        /// <summary>
        /// The formula is stored as a handler, with the expression also used as its display name.
        /// Callers use its HandlerKey.
        /// </summary>
        public static FormulaHandler Formula(string expression)
        {
            FormulaHandler formula = new FormulaHandler { HandlerDisplayName = expression, Expression = expression };
            formula.Add();
            return formula;
        }

        /// <summary>
        /// Adds an unsaved CoF row to the event type, pointing at the type and at the item with the
        /// given name. Single throws if that name is absent or repeated.
        /// </summary>
        private static void AddCoF(RiskEventType type, CoFType cofType, string item)
        {
            IRiskEventTypeCoF cof = (IRiskEventTypeCoF)type.CoFs.NewChild();
            cof.CoFType.CoFTypeKey = cofType.CoFTypeKey;
            cof.CoFItem.CoFTypeItemKey = cofType.CoFTypeItems.Cast<ICoFTypeItem>().Single(i => i.Name == item).CoFTypeItemKey;
        }

        /// <summary>A stored recalculation of one selection type, run.</summary>
        public RecalculateRisk Run(RiskCalculationType type, params System.Action<IRecalculateRiskCriteria>[] criteria)
        {
            // Each action fills one new criteria row. The recalculation is added before
            // CalculateRisk so that the run and its counts belong to a stored record.
            RecalculateRisk recalc = new RecalculateRisk { Name = "Test", SelectionType = type };
            foreach (var set in criteria)
                set((IRecalculateRiskCriteria)recalc.RecalculateRiskCriterias.NewChild());
            recalc.Add();
            recalc.CalculateRisk();
            return recalc;
        }

        /// <summary>
        /// Loads every event and returns the one for the asset, or null if there is none.
        /// SingleOrDefault throws if the asset has more than one event.
        /// </summary>
        public static RiskEvent EventOf(Asset asset)
        {
            ComponentCollection<RiskEvent> events = new ComponentCollection<RiskEvent>();
            events.Load();
            return events.Cast<RiskEvent>().SingleOrDefault(e => e.Asset.AssetKey == asset.AssetKey);
        }

        public static RiskEventResult ResultOf(Asset asset)
        {
            RiskEventResult result = new RiskEventResult();
            RiskEvent riskEvent = EventOf(asset);
            // Returns null both when the asset has no event and when its event has no stored
            // result.
            return riskEvent == null || result.Load(riskEvent.RiskEventKey).IsNoDataFound ? null : result;
        }
    }
}
