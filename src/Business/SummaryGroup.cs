using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk summary group: the assets of its asset groups, summed up in a matrix of PoF
    /// descriptions by criticalities.
    /// </summary>
    public interface ISummaryGroup : IComponent
    {
        int SummaryGroupKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        IRiskHistory RiskHistory { get; }
        ISummaryGroupAssetGroupCollection AssetGroups { get; }
    }

    public interface ISummaryGroupAssetGroup : IComponent
    {
        int SummaryGroupAssetGroupKey { get; set; }
        IAssetGroup AssetGroup { get; }
        ISummaryGroup SummaryGroup { get; }
    }

    public interface ISummaryGroupAssetGroupCollection : IComponentCollection
    {
    }

    public class SummaryGroup : Component, ISummaryGroup
    {
        public SummaryGroup()
        {
            AssetGroups = new SummaryGroupAssetGroupCollection(this);
        }

        public int SummaryGroupKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IRiskHistory RiskHistory { get; private set; } = new RiskHistory { RiskHistoryKey = 1 };
        public ISummaryGroupAssetGroupCollection AssetGroups { get; private set; }
    }

    public class SummaryGroupAssetGroup : Component, ISummaryGroupAssetGroup
    {
        public int SummaryGroupAssetGroupKey { get; set; }
        public IAssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public ISummaryGroup SummaryGroup { get; private set; } = new SummaryGroup();
    }

    public class SummaryGroupAssetGroupCollection : ComponentCollection<SummaryGroupAssetGroup>, ISummaryGroupAssetGroupCollection
    {
        public SummaryGroupAssetGroupCollection(SummaryGroup owner)
            : base(owner, "SummaryGroup")
        {
        }
    }
}
