using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// How a CoF type gives its value. Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskCoFTypeMethod
    {
        /// <summary>Rated: the value of the item chosen from the type's rating items.</summary>
        Range = 2,
        Response = Range,
        Item = Range,
        Rating = Range,

        /// <summary>Computed: the type's formula, for the asset.</summary>
        Formula = 3,
        Calculated = Formula
    }

    /// <summary>
    /// A consequence-of-failure type: a rating scale of items, or a formula.
    /// </summary>
    public interface ICoFType : IComponent
    {
        int CoFTypeKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        double DefaultValue { get; set; }
        RiskCoFTypeMethod Method { get; set; }
        IEventHandler Formula { get; }
        ICoFTypeItemCollection CoFTypeItems { get; }

        /// <summary>The key of the item whose value is the type's default value; 1 (none) when there is none.</summary>
        int GetDefaultItemKey();
    }

    public interface ICoFTypeItem : IComponent
    {
        int CoFTypeItemKey { get; set; }
        string Name { get; set; }
        double Value { get; set; }
        ICoFType CoFType { get; }
    }

    public interface ICoFTypeItemCollection : IComponentCollection
    {
    }

    public class CoFType : Component, ICoFType
    {
        public CoFType()
        {
            CoFTypeItems = new CoFTypeItemCollection(this);
            // A CoF type's rating items are part of it: they are saved with it.
            ProcessCollectionsRecursively = true;
        }

        public int CoFTypeKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double DefaultValue { get; set; }
        public RiskCoFTypeMethod Method { get; set; }
        public IEventHandler Formula { get; private set; } = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
        public ICoFTypeItemCollection CoFTypeItems { get; private set; }

        public int GetDefaultItemKey()
        {
            return CoFTypeItems.Cast<ICoFTypeItem>().Where(i => i.Value == DefaultValue)
                .Select(i => i.CoFTypeItemKey).DefaultIfEmpty(1).First();
        }
    }

    public class CoFTypeItem : Component, ICoFTypeItem
    {
        public int CoFTypeItemKey { get; set; }
        public string Name { get; set; }
        public double Value { get; set; }
        public ICoFType CoFType { get; private set; } = new CoFType();
    }

    public class CoFTypeItemCollection : ComponentCollection<CoFTypeItem>, ICoFTypeItemCollection
    {
        public CoFTypeItemCollection(CoFType owner)
            : base(owner, "CoFType")
        {
        }
    }
}
