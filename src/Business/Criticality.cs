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
    }

    public class Criticality : Component, ICriticality
    {
        public int CriticalityKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class CriticalityCollection : ComponentCollection<Criticality>, ICriticalityCollection
    {
    }
}
