using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// What a summary group counts. Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskSummaryGroupMethod
    {
        /// <summary>The current risk events.</summary>
        EventQuery,

        /// <summary>The snapshot of its risk history.</summary>
        History,
        UseRiskHistory = History,

        /// <summary>Each asset's current event of the highest total PoF.</summary>
        PercentAssetsHighestLikelihood,

        /// <summary>Each asset's current event of the highest risk score.</summary>
        PercentAssetsHighestRisk
    }

    /// <summary>
    /// A risk summary group: the assets of its asset groups, summed up in a matrix of PoF
    /// descriptions by criticalities.
    /// </summary>
    public interface ISummaryGroup : IComponent
    {
        int SummaryGroupKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        RiskSummaryGroupMethod SelectionType { get; set; }
        bool UseAssetLength { get; set; }
        IRiskHistory RiskHistory { get; }
        ISummaryGroupAssetGroupCollection AssetGroups { get; }
        ISummaryGroupMatrixCollection MatrixItems { get; }
        Result CreateMatrix();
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

    /// <summary>A cell of the matrix: the asset events of a PoF description and a criticality.</summary>
    public interface ISummaryGroupMatrix : IComponent
    {
        int SummaryGroupMatrixKey { get; set; }
        IPoFDescription PoFDescription { get; }
        ICriticality Criticality { get; }
        double AssetLength { get; set; }
        int AssetCount { get; set; }
    }

    public interface ISummaryGroupMatrixCollection : IComponentCollection
    {
    }

    public class SummaryGroup : Component, ISummaryGroup
    {
        public SummaryGroup()
        {
            AssetGroups = new SummaryGroupAssetGroupCollection(this);
            MatrixItems = new SummaryGroupMatrixCollection(this);
            // Its asset groups and its matrix are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int SummaryGroupKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public RiskSummaryGroupMethod SelectionType { get; set; }
        public bool UseAssetLength { get; set; }

        public IRiskHistory RiskHistory { get; private set; } = new RiskHistory { RiskHistoryKey = 1 };
        public ISummaryGroupAssetGroupCollection AssetGroups { get; private set; }
        public ISummaryGroupMatrixCollection MatrixItems { get; private set; }

        /// <summary>The keys of the assets of the asset groups.</summary>
        internal static HashSet<int> AssetsOf(IEnumerable<int> groupKeys)
        {
            return new HashSet<int>(groupKeys.SelectMany(AssetGroupMember.AssetsOf));
        }

        /// <summary>The current result of each risk event of the assets.</summary>
        internal static List<RiskHistoryResult> CurrentResults(HashSet<int> assets)
        {
            ComponentCollection<RiskEventResult> results = new ComponentCollection<RiskEventResult>();
            results.Load();
            return results.Cast<RiskEventResult>().Where(r => assets.Contains(r.RiskEvent.Asset.AssetKey))
                .Select(RiskHistoryResult.Of).ToList();
        }

        /// <summary>Each asset's row of the highest value.</summary>
        private static List<RiskHistoryResult> Highest(List<RiskHistoryResult> rows, Func<RiskHistoryResult, double> value)
        {
            return rows.GroupBy(r => r.Asset.AssetKey).Select(a => a.OrderByDescending(value).First()).ToList();
        }

        /// <summary>
        /// Replaces the matrix with one cell per PoF description and criticality that has events
        /// among the assets of the asset groups: their count, or their assets' length added up.
        /// </summary>
        public Result CreateMatrix()
        {
            HashSet<int> assets = AssetsOf(AssetGroups.Cast<ISummaryGroupAssetGroup>().Select(g => g.AssetGroup.GroupKey));
            List<RiskHistoryResult> rows;
            switch (SelectionType)
            {
                case RiskSummaryGroupMethod.History:
                    RiskHistory history = new RiskHistory { RiskHistoryKey = RiskHistory.RiskHistoryKey };
                    rows = history.Results.Cast<RiskHistoryResult>().Where(r => assets.Contains(r.Asset.AssetKey)).ToList();
                    break;
                case RiskSummaryGroupMethod.PercentAssetsHighestLikelihood:
                    rows = Highest(CurrentResults(assets), r => r.TotalPoF);
                    break;
                case RiskSummaryGroupMethod.PercentAssetsHighestRisk:
                    rows = Highest(CurrentResults(assets), r => r.RiskScore);
                    break;
                default:
                    rows = CurrentResults(assets);
                    break;
            }
            MatrixItems.Clear();
            foreach (IGrouping<Tuple<int, int>, RiskHistoryResult> cell in rows.GroupBy(r => Tuple.Create(r.PoFDescription.PoFDescriptionKey, r.Criticality.CriticalityKey)))
            {
                ISummaryGroupMatrix item = (ISummaryGroupMatrix)MatrixItems.NewChild();
                item.PoFDescription.PoFDescriptionKey = cell.Key.Item1;
                item.Criticality.CriticalityKey = cell.Key.Item2;
                item.AssetCount = cell.Count();
                item.AssetLength = cell.Sum(r => r.AssetLength);
            }
            return MatrixItems.Update();
        }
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

    public class SummaryGroupMatrix : Component, ISummaryGroupMatrix
    {
        public int SummaryGroupMatrixKey { get; set; }
        public ISummaryGroup SummaryGroup { get; private set; } = new SummaryGroup();
        public IPoFDescription PoFDescription { get; private set; } = new PoFDescription();
        public ICriticality Criticality { get; private set; } = new Criticality();
        public double AssetLength { get; set; }
        public int AssetCount { get; set; }
    }

    public class SummaryGroupMatrixCollection : ComponentCollection<SummaryGroupMatrix>, ISummaryGroupMatrixCollection
    {
        public SummaryGroupMatrixCollection(SummaryGroup owner)
            : base(owner, "SummaryGroup")
        {
        }
    }
}
