using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A criticality: the class of a risk event's consequence of failure.
    /// </summary>
    public interface ICriticality : IComponent
    {
        int CriticalityKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }

    public interface ICriticalityCollection : IComponentCollection
    {
        Result LoadSorted(bool ascending);
    }

    public class Criticality : Component, ICriticality
    {
        public int CriticalityKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class CriticalityCollection : ComponentCollection<Criticality>, ICriticalityCollection
    {
        /// <summary>Loads them in the order of their keys, ascending or descending.</summary>
        public Result LoadSorted(bool ascending)
        {
            OrderBy(c => c.CriticalityKey, ascending);
            return Load();
        }
    }
}
