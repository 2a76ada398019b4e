/*
 * Models a risk event and the rows it owns: its CoF ratings, its mitigations and its calculated
 * result. A RiskEvent builds its CoF and mitigation collections in its constructor and creates its
 * RiskEventResult only on first read. RemoveOverride clears the override flag and hands the event
 * to RiskCalculation.TakeEventTypeInputs, turning a FormulaException into an error Result.
 * RiskEventResult loads by the key of its event rather than by its own key.
 */
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk event: one risk event type applied to one asset in one risk book, with the inputs
    /// the calculation uses; those of the event type unless the event overrides them.
    /// </summary>
    public interface IRiskEvent : IComponent
    {
        int RiskEventKey { get; set; }
        IRiskEventType RiskEventType { get; }
        IAsset Asset { get; }
        IRiskBook RiskBook { get; }
        IFailure FailureDefinition { get; }
        /// <summary>
        /// When this is already false, RemoveOverride has nothing to clear, but it still retakes
        /// the event type's inputs.
        /// </summary>
        bool OverrideRiskValues { get; set; }
        IPoFType PoFType { get; }
        IPoFRatingItem PoFRatingItem { get; }
        double PoFMultiplierValue { get; set; }
        double CoFMultiplierValue { get; set; }
        IRiskEventCoFCollection CoFs { get; }
        IRiskEventMitigationCollection Mitigations { get; }
        /// <summary>
        /// Never null on RiskEvent, because the getter creates the result on demand.
        /// </summary>
        IRiskEventResult RiskEventResult { get; }

        /// <summary>Stops overriding: the event takes its event type's inputs and multipliers again.</summary>
        Result RemoveOverride();
    }

    /// <summary>A CoF type of a risk event, at the item it is rated.</summary>
    public interface IRiskEventCoF : IComponent
    {
        ICoFType CoFType { get; }
        ICoFTypeItem CoFItem { get; }
        IRiskEvent RiskEvent { get; }
    }

    public interface IRiskEventMitigation : IComponent
    {
        IMitigation Mitigation { get; }
        IRiskEvent RiskEvent { get; }
    }

    public interface IRiskEventCoFCollection : IComponentCollection
    {
    }

    public interface IRiskEventMitigationCollection : IComponentCollection
    {
    }

    /// <summary>The result of a risk event's calculation.</summary>
    public interface IRiskEventResult : IComponent
    {
        int RiskEventResultKey { get; set; }
        IRiskEvent RiskEvent { get; }
        double PoFValue { get; set; }
        double TotalPoF { get; set; }
        IPoFDescription PoFDescription { get; }
        double TotalCoF { get; set; }
        ICriticality Criticality { get; }
        double MaximumRiskScore { get; set; }
        double MitigationScore { get; set; }
        double RiskScore { get; set; }
        double RiskCost { get; set; }
        IRiskRating RiskRating { get; }

        /// <summary>Loads the result of that risk event.</summary>
        Result Load(int riskEventKey);
    }

    public class RiskEvent : Component, IRiskEvent
    {
        /// <summary>
        /// Left null until RiskEventResult is read; the getter explains why it is not built here.
        /// </summary>
        private IRiskEventResult _result;
        /// <summary>
        /// It is readonly and PoFType has no setter, so the instance never changes and callers work
        /// on it in place.
        /// </summary>
        private readonly IPoFType _pofType = new PoFType();

        public RiskEvent()
        {
            CoFs = new RiskEventCoFCollection(this);
            Mitigations = new RiskEventMitigationCollection(this);
            // Its CoF ratings and mitigations are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int RiskEventKey { get; set; }
        public IRiskEventType RiskEventType { get; private set; } = new RiskEventType();
        public IAsset Asset { get; private set; } = new Asset();
        public IRiskBook RiskBook { get; private set; } = new RiskBook();
        /// <summary>
        /// Created by Components.Create from a type name and cast to IFailure; the cast throws if
        /// the created object does not implement it.
        /// </summary>
        public IFailure FailureDefinition { get; private set; } = (IFailure)Components.Create("Welririx.AssetManagement.Failure");
        public bool OverrideRiskValues { get; set; }

        // The screens set the PoF type by key, then read its method: it loads when its key is set.
        public IPoFType PoFType
        {
            get { return Loaded(_pofType); }
        }

        public IPoFRatingItem PoFRatingItem { get; private set; } = new PoFRatingItem();
        public double PoFMultiplierValue { get; set; }
        public double CoFMultiplierValue { get; set; }
        public IRiskEventCoFCollection CoFs { get; private set; }
        public IRiskEventMitigationCollection Mitigations { get; private set; }

        // The result refers back to its event: it is created when first asked for.
        public IRiskEventResult RiskEventResult
        {
            // Building the result eagerly would loop: a new RiskEventResult creates a new
            // RiskEvent, which would create another result. With ??, the first read builds one
            // result and every later read returns that same instance.
            get { return _result ?? (_result = new RiskEventResult()); }
        }

        public Result RemoveOverride()
        {
            // Cleared before the call and outside the try, so the event stays un-overridden even
            // when taking the inputs fails or throws.
            OverrideRiskValues = false;
            try
            {
                return RiskCalculation.TakeEventTypeInputs(this);
            }
            catch (FormulaException e)
            {
                // Only a FormulaException becomes a Result: an error carrying its message and the
                // exception itself. Any other exception reaches the caller.
                return new Result(0, ResultSeverity.Error, e.Message, e);
            }
        }
    }

    public class RiskEventCoF : Component, IRiskEventCoF
    {
        public int RiskEventCoFKey { get; set; }
        public ICoFType CoFType { get; private set; } = new CoFType();
        public ICoFTypeItem CoFItem { get; private set; } = new CoFTypeItem();
        /// <summary>
        /// Each row starts with its own new RiskEvent, which builds empty collections but no
        /// result.
        /// </summary>
        public IRiskEvent RiskEvent { get; private set; } = new RiskEvent();
    }

    public class RiskEventMitigation : Component, IRiskEventMitigation
    {
        public int RiskEventMitigationKey { get; set; }
        public IMitigation Mitigation { get; private set; } = new Mitigation();
        public IRiskEvent RiskEvent { get; private set; } = new RiskEvent();
    }

    public class RiskEventCoFCollection : ComponentCollection<RiskEventCoF>, IRiskEventCoFCollection
    {
        /// <summary>
        /// Both collections pass "RiskEvent", which matches the RiskEvent property on their row
        /// types.
        /// </summary>
        public RiskEventCoFCollection(RiskEvent owner)
            : base(owner, "RiskEvent")
        {
        }
    }

    public class RiskEventMitigationCollection : ComponentCollection<RiskEventMitigation>, IRiskEventMitigationCollection
    {
        public RiskEventMitigationCollection(RiskEvent owner)
            : base(owner, "RiskEvent")
        {
        }
    }

    public class RiskEventResult : Component, IRiskEventResult
    {
        public int RiskEventResultKey { get; set; }
        public IRiskEvent RiskEvent { get; private set; } = new RiskEvent();
        public double PoFValue { get; set; }
        public double TotalPoF { get; set; }
        public IPoFDescription PoFDescription { get; private set; } = new PoFDescription();
        public double TotalCoF { get; set; }
        public ICriticality Criticality { get; private set; } = new Criticality();
        public double MaximumRiskScore { get; set; }
        public double MitigationScore { get; set; }
        public double RiskScore { get; set; }
        public double RiskCost { get; set; }
        public IRiskRating RiskRating { get; private set; } = new RiskRating();

        public Result Load(int riskEventKey)
        {
            DBOperativeCollection ofEvent = new DBOperativeCollection();
            // There is one condition: the row's RiskEvent.RiskEventKey must equal the key given.
            // So Load(42) picks the result of event 42, whatever its own RiskEventResultKey is.
            ofEvent.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", "RiskEvent.RiskEventKey", ComparisonOperator.Equal, riskEventKey));
            // Calls the base Load that takes the condition collection; this overload only builds
            // the filter.
            return Load(ofEvent);
        }
    }
}
