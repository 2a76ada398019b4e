using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk history: a snapshot of the risk of the assets of its asset groups. Key 1 is none.
    /// </summary>
    public interface IRiskHistory : IComponent
    {
        int RiskHistoryKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime HistoryDate { get; set; }
        IRiskHistoryAssetGroupCollection AssetGroups { get; }
        Result SaveToHistory(DateTime date);
    }

    public interface IRiskHistoryAssetGroup : IComponent
    {
        int RiskHistoryAssetGroupKey { get; set; }
        IAssetGroup AssetGroup { get; }
        IRiskHistory RiskHistory { get; }
    }

    public interface IRiskHistoryAssetGroupCollection : IComponentCollection
    {
    }

    public class RiskHistory : Component, IRiskHistory
    {
        public RiskHistory()
        {
            AssetGroups = new RiskHistoryAssetGroupCollection(this);
            Results = new RiskHistoryResultCollection(this);
            // Its asset groups and its snapshot are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int RiskHistoryKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime HistoryDate { get; set; }
        public IRiskHistoryAssetGroupCollection AssetGroups { get; private set; }
        public RiskHistoryResultCollection Results { get; private set; }

        /// <summary>
        /// Replaces the snapshot with the current result of each risk event of the assets of its
        /// asset groups, stamped with the date, and saves it.
        /// </summary>
        public Result SaveToHistory(DateTime date)
        {
            HistoryDate = date;
            Results.Clear();
            foreach (RiskHistoryResult row in SummaryGroup.CurrentResults(SummaryGroup.AssetsOf(AssetGroups.Cast<IRiskHistoryAssetGroup>().Select(g => g.AssetGroup.GroupKey))))
                Results.Add(row);
            return Update();
        }
    }

    public class RiskHistoryAssetGroup : Component, IRiskHistoryAssetGroup
    {
        public int RiskHistoryAssetGroupKey { get; set; }
        public IAssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public IRiskHistory RiskHistory { get; private set; } = new RiskHistory();
    }

    public class RiskHistoryAssetGroupCollection : ComponentCollection<RiskHistoryAssetGroup>, IRiskHistoryAssetGroupCollection
    {
        public RiskHistoryAssetGroupCollection(RiskHistory owner)
            : base(owner, "RiskHistory")
        {
        }
    }

    /// <summary>One risk event's result as a risk history took it.</summary>
    public class RiskHistoryResult : Component
    {
        public int RiskHistoryResultKey { get; set; }
        public RiskHistory RiskHistory { get; private set; } = new RiskHistory();
        public IAsset Asset { get; private set; } = new Asset();
        public IPoFDescription PoFDescription { get; private set; } = new PoFDescription();
        public ICriticality Criticality { get; private set; } = new Criticality();
        public double TotalPoF { get; set; }
        public double RiskScore { get; set; }
        public double AssetLength { get; set; }

        /// <summary>The row of a risk event's current result, with the length of its asset.</summary>
        internal static RiskHistoryResult Of(RiskEventResult current)
        {
            Asset asset = new Asset { AssetKey = current.RiskEvent.Asset.AssetKey };
            asset.LoadByKey();
            RiskHistoryResult row = new RiskHistoryResult { TotalPoF = current.TotalPoF, RiskScore = current.RiskScore, AssetLength = asset.Length };
            row.Asset.AssetKey = asset.AssetKey;
            row.PoFDescription.PoFDescriptionKey = current.PoFDescription.PoFDescriptionKey;
            row.Criticality.CriticalityKey = current.Criticality.CriticalityKey;
            return row;
        }
    }

    public class RiskHistoryResultCollection : ComponentCollection<RiskHistoryResult>
    {
        public RiskHistoryResultCollection(RiskHistory owner)
            : base(owner, "RiskHistory")
        {
        }
    }
}
