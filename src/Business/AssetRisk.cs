using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// The risk of one asset, rolled up from its risk events.
    /// </summary>
    public class AssetRisk : Component
    {
        public int AssetRiskKey { get; set; }
        public IRiskRating AverageRiskRating { get; private set; } = new RiskRating();
    }
}
