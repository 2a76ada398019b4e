using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk event type: a way assets fail (its failure definition), rated by a PoF type, a CoF
    /// group with a rating for each of its CoF types, and mitigations.
    /// </summary>
    public interface IRiskEventType : IComponent
    {
        int RiskEventTypeKey { get; set; }
        IFailure FailureDefinition { get; }
        IAssetSegmentDefinition AssetSegmentDefinition { get; }
        IPoFType PoFType { get; }
        IPoFRatingItem PoFRatingItem { get; }
        ICoFGroup CoFGroup { get; }
        IRiskEventTypeCoFCollection CoFs { get; }
        IRiskEventTypeMitigationCollection Mitigations { get; }
    }

    /// <summary>A CoF type of a risk event type's CoF group, at the item it is rated.</summary>
    public interface IRiskEventTypeCoF : IComponent
    {
        ICoFType CoFType { get; set; }
        ICoFTypeItem CoFItem { get; }
        IRiskEventType RiskEventType { get; }
    }

    /// <summary>A mitigation of a risk event type.</summary>
    public interface IRiskEventTypeMitigation : IComponent
    {
        IMitigation Mitigation { get; }
        IRiskEventType RiskEventType { get; }
    }

    public interface IRiskEventTypeCollection : IComponentCollection
    {
    }

    public interface IRiskEventTypeCoFCollection : IComponentCollection
    {
    }

    public interface IRiskEventTypeMitigationCollection : IComponentCollection
    {
    }

    public class RiskEventType : Component, IRiskEventType
    {
        private readonly IPoFType _pofType = new PoFType();

        public RiskEventType()
        {
            CoFs = new RiskEventTypeCoFCollection(this);
            Mitigations = new RiskEventTypeMitigationCollection(this);
            // Its CoF ratings and mitigations are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int RiskEventTypeKey { get; set; }
        public IFailure FailureDefinition { get; private set; } = (IFailure)Components.Create("Welririx.AssetManagement.Failure");
        public IAssetSegmentDefinition AssetSegmentDefinition { get; private set; } = new AssetSegmentDefinition();

        // The screens set the PoF type by key, then read its method: it loads when its key is set.
        public IPoFType PoFType
        {
            get { return Loaded(_pofType); }
        }

        public IPoFRatingItem PoFRatingItem { get; private set; } = new PoFRatingItem();
        public ICoFGroup CoFGroup { get; private set; } = new CoFGroup();
        public IRiskEventTypeCoFCollection CoFs { get; private set; }
        public IRiskEventTypeMitigationCollection Mitigations { get; private set; }
    }

    public class RiskEventTypeCoF : Component, IRiskEventTypeCoF
    {
        public int RiskEventTypeCoFKey { get; set; }
        public ICoFType CoFType { get; set; } = new CoFType();
        public ICoFTypeItem CoFItem { get; private set; } = new CoFTypeItem();
        public IRiskEventType RiskEventType { get; private set; } = new RiskEventType();
    }

    public class RiskEventTypeMitigation : Component, IRiskEventTypeMitigation
    {
        public int RiskEventTypeMitigationKey { get; set; }
        public IMitigation Mitigation { get; private set; } = new Mitigation();
        public IRiskEventType RiskEventType { get; private set; } = new RiskEventType();
    }

    public class RiskEventTypeCollection : ComponentCollection<RiskEventType>, IRiskEventTypeCollection
    {
        /// <summary>The stored risk event types whose configuration at the path is the given key.</summary>
        internal static RiskEventTypeCollection Using(string path, int key)
        {
            DBOperativeCollection operatives = new DBOperativeCollection();
            operatives.Add(new IDOperativeByCommonID("AssetManagement.Risk.Mgmt", path, ComparisonOperator.Equal, key));
            RiskEventTypeCollection types = new RiskEventTypeCollection();
            types.Load(operatives);
            return types;
        }
    }

    public class RiskEventTypeCoFCollection : ComponentCollection<RiskEventTypeCoF>, IRiskEventTypeCoFCollection
    {
        public RiskEventTypeCoFCollection(RiskEventType owner)
            : base(owner, "RiskEventType")
        {
        }
    }

    public class RiskEventTypeMitigationCollection : ComponentCollection<RiskEventTypeMitigation>, IRiskEventTypeMitigationCollection
    {
        public RiskEventTypeMitigationCollection(RiskEventType owner)
            : base(owner, "RiskEventType")
        {
        }
    }
}
