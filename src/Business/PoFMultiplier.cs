using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// How a PoF multiplier gives its value. Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskPoFMultiplierMethod
    {
        /// <summary>The multiplier's value.</summary>
        Number = 2,
        Static = Number,

        /// <summary>The multiplier's formula, for the asset.</summary>
        Formula = 3
    }

    /// <summary>
    /// A PoF multiplier: scales the probability of failure of the assets of its asset groups,
    /// for one failure definition.
    /// </summary>
    public interface IPoFMultiplier : IComponent
    {
        int PoFMultiplierKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        double Value { get; set; }
        RiskPoFMultiplierMethod PoFMultiplierType { get; set; }
        IEventHandler Formula { get; }
        IFailure FailureDefinition { get; }
        IPoFMultiplierAssetGroupCollection AssetGroups { get; }
    }

    public interface IPoFMultiplierAssetGroup : IComponent
    {
        int PoFMultiplierAssetGroupKey { get; set; }
        IAssetGroup AssetGroup { get; }
        IPoFMultiplier PoFMultiplier { get; }
    }

    public interface IPoFMultiplierAssetGroupCollection : IComponentCollection
    {
    }

    public class PoFMultiplier : Component, IPoFMultiplier
    {
        public PoFMultiplier()
        {
            AssetGroups = new PoFMultiplierAssetGroupCollection(this);
            // Its asset groups are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int PoFMultiplierKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double Value { get; set; }
        public RiskPoFMultiplierMethod PoFMultiplierType { get; set; }
        public IEventHandler Formula { get; private set; } = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
        public IFailure FailureDefinition { get; private set; } = (IFailure)Components.Create("Welririx.AssetManagement.Failure");
        public IPoFMultiplierAssetGroupCollection AssetGroups { get; private set; }
    }

    public class PoFMultiplierAssetGroup : Component, IPoFMultiplierAssetGroup
    {
        public int PoFMultiplierAssetGroupKey { get; set; }
        public IAssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public IPoFMultiplier PoFMultiplier { get; private set; } = new PoFMultiplier();
    }

    public class PoFMultiplierAssetGroupCollection : ComponentCollection<PoFMultiplierAssetGroup>, IPoFMultiplierAssetGroupCollection
    {
        public PoFMultiplierAssetGroupCollection(PoFMultiplier owner)
            : base(owner, "PoFMultiplier")
        {
        }
    }
}
