using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk event type: how assets fail and what that failure risks.
    /// </summary>
    public interface IRiskEventType : IComponent
    {
        int RiskEventTypeKey { get; set; }
        IPoFType PoFType { get; }
        ICoFGroup CoFGroup { get; }
        IRiskEventTypeMitigationCollection Mitigations { get; }
    }

    /// <summary>A mitigation of a risk event type.</summary>
    public interface IRiskEventTypeMitigation : IComponent
    {
        int RiskEventTypeMitigationKey { get; set; }
        IMitigation Mitigation { get; }
        IRiskEventType RiskEventType { get; }
    }

    public interface IRiskEventTypeMitigationCollection : IComponentCollection
    {
    }

    public interface IRiskEventTypeCollection : IComponentCollection
    {
    }

    public class RiskEventType : Component, IRiskEventType
    {
        public RiskEventType()
        {
            Mitigations = new RiskEventTypeMitigationCollection(this);
        }

        public int RiskEventTypeKey { get; set; }
        public IPoFType PoFType { get; private set; } = new PoFType();
        public ICoFGroup CoFGroup { get; private set; } = new CoFGroup();
        public IRiskEventTypeMitigationCollection Mitigations { get; private set; }
    }

    public class RiskEventTypeMitigation : Component, IRiskEventTypeMitigation
    {
        public int RiskEventTypeMitigationKey { get; set; }
        public IMitigation Mitigation { get; private set; } = new Mitigation();
        public IRiskEventType RiskEventType { get; private set; } = new RiskEventType();
    }

    public class RiskEventTypeMitigationCollection : ComponentCollection<RiskEventTypeMitigation>, IRiskEventTypeMitigationCollection
    {
        public RiskEventTypeMitigationCollection(RiskEventType owner)
            : base(owner, "RiskEventType")
        {
        }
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
}
