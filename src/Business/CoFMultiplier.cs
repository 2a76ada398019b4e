using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// How a CoF multiplier gives its value. Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskCoFMultiplierMethod
    {
        None = 0,

        /// <summary>The multiplier's value.</summary>
        Value = 2,
        CONSTANT_VALUE = Value,

        /// <summary>The multiplier's formula, for the asset.</summary>
        Formula = 3,
        FORMULA = Formula
    }

    /// <summary>
    /// A CoF multiplier: scales the consequence of failure of the assets of its asset groups,
    /// for one failure definition.
    /// </summary>
    public interface ICoFMultiplier : IComponent
    {
        int CoFMultiplierKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        double Value { get; set; }
        RiskCoFMultiplierMethod CoFMultiplierType { get; set; }
        IEventHandler Formula { get; }
        IFailure FailureDefinition { get; }
        ICoFMultiplierAssetGroupCollection AssetGroups { get; }
    }

    public interface ICoFMultiplierAssetGroup : IComponent
    {
        IAssetGroup AssetGroup { get; }
        ICoFMultiplier CoFMultiplier { get; }
    }

    public interface ICoFMultiplierAssetGroupCollection : IComponentCollection
    {
    }

    public class CoFMultiplier : Component, ICoFMultiplier
    {
        public CoFMultiplier()
        {
            AssetGroups = new CoFMultiplierAssetGroupCollection(this);
            // Its asset groups are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int CoFMultiplierKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double Value { get; set; }
        public RiskCoFMultiplierMethod CoFMultiplierType { get; set; }
        public IEventHandler Formula { get; private set; } = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
        public IFailure FailureDefinition { get; private set; } = (IFailure)Components.Create("Welririx.AssetManagement.Failure");
        public ICoFMultiplierAssetGroupCollection AssetGroups { get; private set; }
    }

    public class CoFMultiplierAssetGroup : Component, ICoFMultiplierAssetGroup
    {
        public int CoFMultiplierAssetGroupKey { get; set; }
        public IAssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public ICoFMultiplier CoFMultiplier { get; private set; } = new CoFMultiplier();
    }

    public class CoFMultiplierAssetGroupCollection : ComponentCollection<CoFMultiplierAssetGroup>, ICoFMultiplierAssetGroupCollection
    {
        public CoFMultiplierAssetGroupCollection(CoFMultiplier owner)
            : base(owner, "CoFMultiplier")
        {
        }
    }
}
