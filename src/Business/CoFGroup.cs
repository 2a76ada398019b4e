/*
 * Models CoF groups and their CoF type memberships as components. A CoFGroup owns a
 * CoFTypeCoFGroupCollection, created in its constructor, that holds its CoFTypeCoFGroup
 * memberships; each membership refers to one CoFType and one CoFGroup. GetAssociatedRiskEventTypes
 * asks RiskEventTypeCollection for the event types whose CoF group key equals this group's key.
 */
using System;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A CoF group: the CoF types a risk event type rates its consequence of failure by.
    /// </summary>
    public interface ICoFGroup : IComponent
    {
        int CoFGroupKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        ICoFTypeCoFGroupCollection CoFTypes { get; }

        /// <summary>The stored risk event types that use this group.</summary>
        IRiskEventTypeCollection GetAssociatedRiskEventTypes();
    }

    /// <summary>A CoF type's membership of a CoF group.</summary>
    public interface ICoFTypeCoFGroup : IComponent
    {
        ICoFType CoFType { get; }
        ICoFGroup CoFGroup { get; }
    }

    public interface ICoFTypeCoFGroupCollection : IComponentCollection
    {
    }

    public class CoFGroup : Component, ICoFGroup
    {
        public CoFGroup()
        {
            // Set once here, behind a private setter, so CoFTypes is never null and no other
            // collection can replace it.
            CoFTypes = new CoFTypeCoFGroupCollection(this);
        }

        public int CoFGroupKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime ExpireDate { get; set; }
        public ICoFTypeCoFGroupCollection CoFTypes { get; private set; }

        public IRiskEventTypeCollection GetAssociatedRiskEventTypes()
        {
            // Each call builds a new collection from the current CoFGroupKey; nothing is cached on
            // the group.
            return RiskEventTypeCollection.Using("CoFGroup.CoFGroupKey", CoFGroupKey);
        }
    }

    public class CoFTypeCoFGroup : Component, ICoFTypeCoFGroup
    {
        public int CoFTypeCoFGroupKey { get; set; }
        public ICoFType CoFType { get; private set; } = new CoFType();
        public ICoFGroup CoFGroup { get; private set; } = new CoFGroup();
    }

    public class CoFTypeCoFGroupCollection : ComponentCollection<CoFTypeCoFGroup>, ICoFTypeCoFGroupCollection
    {
        /// <summary>
        /// The second argument matches the CoFGroup property that each membership row holds.
        /// </summary>
        public CoFTypeCoFGroupCollection(CoFGroup owner)
            : base(owner, "CoFGroup")
        {
        }
    }
}
