using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// How a PoF type gives its value; the dropdowns' codes are 70 (formula) and 76 (rating).
    /// Names of one role share a value; no switch lists two of them.
    /// </summary>
    public enum RiskPoFTypeMethod
    {
        /// <summary>The PoF type's formula, for the asset.</summary>
        Formula = 70,
        F = Formula,

        /// <summary>The PoF value of the rating item chosen.</summary>
        Rating = 76,
        R = Rating,
        Required = Rating,
        Constant = Rating,

        /// <summary>No value.</summary>
        NA = 78,
        N = NA,
        None = NA,
        Lookup = NA
    }

    /// <summary>
    /// A probability-of-failure type: a scale of rating items, or a formula.
    /// </summary>
    public interface IPoFType : IComponent
    {
        int PoFTypeKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        RiskPoFTypeMethod Method { get; set; }
        IEventHandler Formula { get; }
        IPoFRatingItemCollection PoFRatingItems { get; }

        /// <summary>The stored risk event types that use this PoF type.</summary>
        IRiskEventTypeCollection GetAssociatedRiskEventTypes();
    }

    /// <summary>A rating of a PoF type; the higher its PoF value, the higher the risk. Expired, never deleted.</summary>
    public interface IPoFRatingItem : IComponent
    {
        int PoFRatingItemKey { get; set; }
        string Name { get; set; }
        double PoFValue { get; set; }
        DateTime ExpireDate { get; set; }
        IPoFType PoFType { get; }
    }

    public interface IPoFRatingItemCollection : IComponentCollection
    {
    }

    public class PoFType : Component, IPoFType
    {
        public PoFType()
        {
            PoFRatingItems = new PoFRatingItemCollection(this);
        }

        public int PoFTypeKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime ExpireDate { get; set; }
        public RiskPoFTypeMethod Method { get; set; }
        public IEventHandler Formula { get; private set; } = (IEventHandler)Components.Create("Welririx.Core.EventHandler");
        public IPoFRatingItemCollection PoFRatingItems { get; private set; }

        public IRiskEventTypeCollection GetAssociatedRiskEventTypes()
        {
            return RiskEventTypeCollection.Using("PoFType.PoFTypeKey", PoFTypeKey);
        }
    }

    public class PoFRatingItem : Component, IPoFRatingItem
    {
        public int PoFRatingItemKey { get; set; }
        public string Name { get; set; }
        public double PoFValue { get; set; }
        public DateTime ExpireDate { get; set; }
        public IPoFType PoFType { get; private set; } = new PoFType();
    }

    public class PoFRatingItemCollection : ComponentCollection<PoFRatingItem>, IPoFRatingItemCollection
    {
        public PoFRatingItemCollection(PoFType owner)
            : base(owner, "PoFType")
        {
        }
    }
}
