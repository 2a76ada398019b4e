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
    }

    public interface IRiskEventTypeCollection : IComponentCollection
    {
    }

    public class RiskEventType : Component, IRiskEventType
    {
        public int RiskEventTypeKey { get; set; }
        public IPoFType PoFType { get; private set; } = new PoFType();
        public ICoFGroup CoFGroup { get; private set; } = new CoFGroup();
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
