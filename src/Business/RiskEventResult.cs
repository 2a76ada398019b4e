using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// The result of a risk event's calculation.
    /// </summary>
    public class RiskEventResult : Component
    {
        public int RiskEventResultKey { get; set; }
        public IPoFDescription PoFDescription { get; private set; } = new PoFDescription();
    }
}
