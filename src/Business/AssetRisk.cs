using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// The risk of one asset in one risk book, rolled up from its risk events.
    /// </summary>
    public class AssetRisk : Component
    {
        public int AssetRiskKey { get; set; }
        public IAsset Asset { get; private set; } = new Asset();
        public IRiskBook RiskBook { get; private set; } = new RiskBook();
        public double TotalRiskScore { get; set; }
        public IRiskRating HighestRiskRating { get; private set; } = new RiskRating();
        public IFailure HighestFailureDefinition { get; private set; } = (IFailure)Components.Create("Welririx.AssetManagement.Failure");
        public IRiskRating AverageRiskRating { get; private set; } = new RiskRating();
        public bool Completed { get; set; }
    }
}
