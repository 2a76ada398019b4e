using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// What a recalculation selects its assets by. Names of one role share a value; no switch
    /// lists two of them.
    /// </summary>
    public enum RiskCalculationType
    {
        Asset = 2,
        AssetGroup = 3,
        AssetType = 4,

        /// <summary>The assets the criteria's risk event types apply to, for those types only.</summary>
        EventType = 5,
        RiskEventType = EventType,

        /// <summary>The members of the asset groups of the criteria's summary groups.</summary>
        SummaryGroup = 6,
        RiskSummaryGroup = SummaryGroup,
        RecalculateRisk = SummaryGroup,

        /// <summary>The assets every criteria row names, whatever it names.</summary>
        CalculationsCriteriaDefinition = 7
    }

    /// <summary>
    /// A recalculation of risk: the criteria that select assets, and the counts of its last run.
    /// </summary>
    public interface IRecalculateRisk : IComponent
    {
        int RecalculateRiskKey { get; set; }
        string Name { get; set; }
        RiskCalculationType SelectionType { get; set; }
        DateTime EffectiveDate { get; set; }
        IRiskBook RiskBook { get; set; }
        bool IsScheduled { get; set; }
        bool IsTempRecalc { get; set; }
        IRecalculateRiskCriteriaCollection RecalculateRiskCriterias { get; }
        int AssetTotalCount { get; }
        int AssetSuccessCount { get; }
        int AssetFailCount { get; }
        int AssetSkippedCount { get; }
        int EventTotalCount { get; }
        int EventSuccessCount { get; }
        int EventFailCount { get; }
        int EventSkippedCount { get; }
        int EventAddedCount { get; }
        int EventUpdatedCount { get; }
        int PercentageComplete { get; }

        /// <summary>Calculates the risk events of the selected assets and rolls up their asset risk.</summary>
        Result CalculateRisk();
    }

    /// <summary>A row of a recalculation's criteria; a child whose key is 0 or 1 is not set.</summary>
    public interface IRecalculateRiskCriteria : IComponent
    {
        int RecalculateRiskCriteriaKey { get; set; }
        IAsset Asset { get; set; }
        IAssetGroup AssetGroup { get; }
        IAssetType AssetType { get; }
        IRiskEventType RiskEventType { get; }
        ISummaryGroup SummaryGroup { get; }
    }

    public interface IRecalculateRiskCriteriaCollection : IComponentCollection
    {
    }

    public class RecalculateRisk : Component, IRecalculateRisk
    {
        public RecalculateRisk()
        {
            RecalculateRiskCriterias = new RecalculateRiskCriteriaCollection(this);
            // Its criteria are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int RecalculateRiskKey { get; set; }
        public string Name { get; set; }
        public RiskCalculationType SelectionType { get; set; }
        public DateTime EffectiveDate { get; set; }
        public IRiskBook RiskBook { get; set; } = new RiskBook();
        public bool IsScheduled { get; set; }
        public bool IsTempRecalc { get; set; }
        public IRecalculateRiskCriteriaCollection RecalculateRiskCriterias { get; private set; }
        public int AssetTotalCount { get; internal set; }
        public int AssetSuccessCount { get; internal set; }
        public int AssetFailCount { get; internal set; }
        public int AssetSkippedCount { get; internal set; }
        public int EventTotalCount { get; internal set; }
        public int EventSuccessCount { get; internal set; }
        public int EventFailCount { get; internal set; }
        public int EventSkippedCount { get; internal set; }
        public int EventAddedCount { get; internal set; }
        public int EventUpdatedCount { get; internal set; }
        public int PercentageComplete { get; internal set; }

        public Result CalculateRisk()
        {
            Result result = new RiskCalculation(this).Run();
            // A stored recalculation keeps the counts of its run.
            return IsLoaded ? result + Update() : result;
        }
    }

    public class RecalculateRiskCriteria : Component, IRecalculateRiskCriteria
    {
        private IAsset _asset = new Asset();
        private readonly IAssetGroup _assetGroup = new AssetGroup();
        private readonly IAssetType _assetType = new AssetTypeDefinition();
        private readonly IRiskEventType _riskEventType = new RiskEventType();
        private readonly ISummaryGroup _summaryGroup = new SummaryGroup();

        public int RecalculateRiskCriteriaKey { get; set; }
        public IRecalculateRisk RecalculateRisk { get; private set; } = new RecalculateRisk();

        // The criteria show the names of what they select: each child loads when its key is set.
        public IAsset Asset
        {
            get { return Loaded(_asset); }
            set { _asset = value; }
        }

        public IAssetGroup AssetGroup
        {
            get { return Loaded(_assetGroup); }
        }

        public IAssetType AssetType
        {
            get { return Loaded(_assetType); }
        }

        public IRiskEventType RiskEventType
        {
            get { return Loaded(_riskEventType); }
        }

        public ISummaryGroup SummaryGroup
        {
            get { return Loaded(_summaryGroup); }
        }
    }

    public class RecalculateRiskCriteriaCollection : ComponentCollection<RecalculateRiskCriteria>, IRecalculateRiskCriteriaCollection
    {
        public RecalculateRiskCriteriaCollection(RecalculateRisk owner)
            : base(owner, "RecalculateRisk")
        {
        }
    }
}
