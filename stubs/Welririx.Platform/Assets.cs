// Stand-in for the Welririx platform: the asset registry's records that the module reads.
using Welririx.Core.Business;

namespace Welririx.AssetManagement
{
    /// <summary>A risk book: the set of risk values a calculation writes; book 1 is the default.</summary>
    public interface IRiskBook : IComponent
    {
        int RiskBookKey { get; set; }
        string Name { get; set; }
    }

    public class RiskBook : Component, IRiskBook
    {
        public int RiskBookKey { get; set; }
        public string Name { get; set; }
    }
}
