using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A PoF description: the class of a risk event's probability of failure.
    /// </summary>
    public interface IPoFDescription : IComponent
    {
        int PoFDescriptionKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }

    public interface IPoFDescriptionCollection : IComponentCollection
    {
        Result LoadSorted(bool ascending);
    }

    public class PoFDescription : Component, IPoFDescription
    {
        public int PoFDescriptionKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class PoFDescriptionCollection : ComponentCollection<PoFDescription>, IPoFDescriptionCollection
    {
        /// <summary>Loads them in the order of their keys, ascending or descending.</summary>
        public Result LoadSorted(bool ascending)
        {
            OrderBy(c => c.PoFDescriptionKey, ascending);
            return Load();
        }
    }
}
