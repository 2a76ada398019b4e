using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// How a mitigation gives its value, a factor on the risk score (1 changes nothing).
    /// Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskMitigationMethod
    {
        /// <summary>The mitigation's value.</summary>
        DEFAULT_VALUE = 2,
        STATIC = DEFAULT_VALUE,

        /// <summary>The mitigation's formula, for the asset.</summary>
        FORMULA = 3
    }

    /// <summary>
    /// A mitigation: a measure that lowers the risk of the assets of its asset groups.
    /// </summary>
    public interface IMitigation : IComponent
    {
        int MitigationKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        RiskMitigationMethod Method { get; set; }
        double Value { get; set; }
        IEventHandler Formula { get; }
        IMitigationAssetGroupCollection AssetGroups { get; }

        /// <summary>The stored risk event types that use this mitigation.</summary>
        IRiskEventTypeCollection GetAssociatedRiskEventTypes();
    }

    public interface IMitigationAssetGroup : IComponent
    {
        IAssetGroup AssetGroup { get; }
        IMitigation Mitigation { get; }
    }

    public interface IMitigationAssetGroupCollection : IComponentCollection
    {
    }

    public class Mitigation : Component, IMitigation
    {
        public Mitigation()
        {
            AssetGroups = new MitigationAssetGroupCollection(this);
        }

        public int MitigationKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime ExpireDate { get; set; }
        public RiskMitigationMethod Method { get; set; }
        public double Value { get; set; }
        public IEventHandler Formula { get; private set; } = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
        public IMitigationAssetGroupCollection AssetGroups { get; private set; }

        public IRiskEventTypeCollection GetAssociatedRiskEventTypes()
        {
            return RiskEventTypeCollection.Using("Mitigations.Mitigation.MitigationKey", MitigationKey);
        }
    }

    public class MitigationAssetGroup : Component, IMitigationAssetGroup
    {
        public int MitigationAssetGroupKey { get; set; }
        public IAssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public IMitigation Mitigation { get; private set; } = new Mitigation();
    }

    public class MitigationAssetGroupCollection : ComponentCollection<MitigationAssetGroup>, IMitigationAssetGroupCollection
    {
        public MitigationAssetGroupCollection(Mitigation owner)
            : base(owner, "Mitigation")
        {
        }
    }
}
