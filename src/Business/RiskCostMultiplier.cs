using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// The risk cost multiplier of a risk book: the cost of one unit of risk score.
    /// </summary>
    public interface IRiskCostMultiplier : IComponent
    {
        double UnitRate { get; set; }
        IRiskBook RiskBook { get; }
    }

    public class RiskCostMultiplier : Component, IRiskCostMultiplier
    {
        public int RiskCostMultiplierKey { get; set; }
        public double UnitRate { get; set; }
        public IRiskBook RiskBook { get; private set; } = new RiskBook();
    }
}
