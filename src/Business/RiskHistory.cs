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
    }

    public class RiskHistory : Component, IRiskHistory
    {
        public int RiskHistoryKey { get; set; }
        public string Name { get; set; }
    }
}
