// Stand-in for the Welririx platform: the asset registry's records that the module reads, and
// the platform's lookups over them.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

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

    /// <summary>An asset type: its code (100 is Roadway) is its key.</summary>
    public interface IAssetType : IComponent
    {
        int AssetType { get; set; }
        string ComponentTypeCode { get; set; }
        string Description { get; set; }
    }

    public class AssetTypeDefinition : Component, IAssetType
    {
        protected override string KeyName
        {
            get { return "AssetType"; }
        }

        public int AssetType { get; set; }
        public string ComponentTypeCode { get; set; }
        public string Description { get; set; }

        /// <summary>The moniker of the component its assets are.</summary>
        public string AssetMoniker { get; set; }

        /// <summary>Whether the site has bought the module of this asset type.</summary>
        public bool Purchased { get; set; }
    }

    public static class BaseClassUtil
    {
        /// <summary>The moniker of the component the assets of that type are.</summary>
        public static string GetAssetMonikerFromTypeCode(int assetType)
        {
            AssetTypeDefinition type = new AssetTypeDefinition { AssetType = assetType };
            return type.LoadByKey().IsNoDataFound ? string.Empty : type.AssetMoniker;
        }
    }

    public class UnitType : Component
    {
        public int UnitTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>An asset of the registry.</summary>
    public interface IAsset : IComponent
    {
        int AssetKey { get; set; }
        string ID { get; set; }
        string UnitDesc { get; set; }
        IAssetType AssetType { get; }
    }

    /// <summary>An asset; its numeric fields (Length, Population) are the variables of formulas.</summary>
    public class Asset : Component, IAsset
    {
        protected override string IDName
        {
            get { return "ID"; }
        }

        public int AssetKey { get; set; }
        public string ID { get; set; }
        public string UnitDesc { get; set; }
        public IAssetType AssetType { get; private set; } = new AssetTypeDefinition();
        public UnitType UnitType { get; private set; } = new UnitType();
        public double Length { get; set; }
        public double Population { get; set; }
    }

    /// <summary>An asset's membership of an asset group.</summary>
    public class AssetGroupMember : Component
    {
        public int AssetGroupMemberKey { get; set; }
        public AssetGroup AssetGroup { get; private set; } = new AssetGroup();
        public Asset Asset { get; private set; } = new Asset();

        /// <summary>The keys of the stored assets that are members of the group.</summary>
        public static IEnumerable<int> AssetsOf(int groupKey)
        {
            ComponentCollection<AssetGroupMember> members = new ComponentCollection<AssetGroupMember>();
            DBOperativeCollection ofGroup = new DBOperativeCollection();
            ofGroup.Add(new IDOperativeByCommonID(null, "AssetGroup.GroupKey", ComparisonOperator.Equal, groupKey));
            members.Load(ofGroup);
            return members.Cast<AssetGroupMember>().Select(m => m.Asset.AssetKey).ToList();
        }
    }

    /// <summary>The platform's asset lookup: as a picker it closes with its grid state.</summary>
    public class AssetLookupApplet : SearchApplet
    {
        public Result InitView(bool multiSelect, bool lazy)
        {
            return InitView(true, multiSelect, "/Asset/Asset_Lookup.ascx");
        }

        public Result OnSelect()
        {
            return CloseModalView(GetControlValue("gAsset"));
        }
    }

    public class Asset_Lookup : System.Web.UI.UserControl
    {
        protected Grid gAsset;
    }

    /// <summary>Picks one of the purchased asset types; closes with its grid state.</summary>
    public class AssetTypePopupApplet : VisualApplet
    {
        public override Result InitView()
        {
            Result result = SetViewPage("/Asset/AssetType_Popup.ascx");
            AssetTypeCollection types = new AssetTypeCollection();
            FindControl<Grid>("gAssetType").State.Collection = (IComponentCollection)types.GetPurchasedAssetTypesCollection();
            return result;
        }

        public Result OnSelect()
        {
            return CloseModalView(GetControlValue("gAssetType"));
        }
    }

    public class AssetType_Popup : System.Web.UI.UserControl
    {
        protected Grid gAssetType;
    }

    public interface IAssetTypeCollection : IComponent
    {
        /// <summary>The asset types the site has bought.</summary>
        IComponent GetPurchasedAssetTypesCollection();

        System.Collections.IEnumerable PurchasedAssetTypes { get; }
    }

    public class AssetTypeCollection : ComponentCollection<AssetTypeDefinition>, IAssetTypeCollection
    {
        public IComponent GetPurchasedAssetTypesCollection()
        {
            DBOperativeCollection purchased = new DBOperativeCollection();
            purchased.Add(new IDOperativeByCommonID(null, "Purchased", ComparisonOperator.Equal, true));
            AssetTypeCollection types = new AssetTypeCollection();
            types.Load(purchased);
            return types;
        }

        public System.Collections.IEnumerable PurchasedAssetTypes
        {
            get { return (System.Collections.IEnumerable)GetPurchasedAssetTypesCollection(); }
        }
    }

    public interface IAssetGroup : IComponent
    {
        int GroupKey { get; set; }
        string AssetGroupID { get; set; }
        string Description { get; set; }
    }

    public class AssetGroup : Component, IAssetGroup
    {
        protected override string KeyName
        {
            get { return "GroupKey"; }
        }

        protected override string IDName
        {
            get { return "AssetGroupID"; }
        }

        public int GroupKey { get; set; }
        public string AssetGroupID { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A failure definition: a way assets of one type fail. Its moniker is "Welririx.AssetManagement.Failure".</summary>
    public interface IFailure : IComponent
    {
        int FailureDefinitionKey { get; set; }
        string Failure { get; set; }
        IAssetType AssetType { get; }
    }

    public class FailureDefinition : Component, IFailure
    {
        protected override string IDName
        {
            get { return "Failure"; }
        }

        public int FailureDefinitionKey { get; set; }
        public string Failure { get; set; }
        public IAssetType AssetType { get; private set; } = new AssetTypeDefinition();
    }

    /// <summary>A definition of the segments a linear asset is cut into for its risk.</summary>
    public interface IAssetSegmentDefinition : IComponent
    {
        int AssetSegmentDefinitionKey { get; set; }
    }

    public class AssetSegmentDefinition : Component, IAssetSegmentDefinition
    {
        public int AssetSegmentDefinitionKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public interface IFailureCollection : IComponent, System.Collections.IEnumerable
    {
    }

    public class FailureCollection : ComponentCollection<FailureDefinition>, IFailureCollection
    {
    }

    /// <summary>The risk events of one asset, from the store; a plain screen the asset-risk zoom opens.</summary>
    public class LHAssetRiskEventDetailsApplet : VisualApplet
    {
        public Result InitView(int assetKey)
        {
            Result result = SetViewPage("/Asset/LHAssetRiskEventDetails.aspx");
            ComponentCollectionBase events = (ComponentCollectionBase)System.Activator.CreateInstance(
                typeof(ComponentCollection<>).MakeGenericType(Components.FindClass("RiskEvent")));
            DBOperativeCollection ofAsset = new DBOperativeCollection();
            ofAsset.Add(new IDOperativeByCommonID(null, "Asset.AssetKey", ComparisonOperator.Equal, assetKey));
            result += events.Load(ofAsset);
            FindControl<Grid>("gRiskEvent").State.Collection = events;
            return result;
        }
    }

    public class LHAssetRiskEventDetails : Page
    {
        protected Grid gRiskEvent;
    }

    /// <summary>The platform's segment-definition lookup: it returns the picked definition's key.</summary>
    public class AssetSegmentDefinitionLookupApplet : KeyPopupApplet
    {
        protected override string Moniker
        {
            get { return typeof(AssetSegmentDefinition).FullName; }
        }
    }

    /// <summary>The platform's asset-group lookup: as a picker it returns the picked groups' keys.</summary>
    public class AssetGroupLookupApplet : SearchApplet
    {
        public Result InitView(bool multiSelect, bool lazy)
        {
            return InitView(true, multiSelect, "/Asset/AssetGroup_Lookup.ascx") + PerformSearch();
        }

        public Result OnSelect()
        {
            GridState groups = (GridState)GetControlValue("gAssetGroup");
            return CloseModalView(groups.SelectedRows.Select(r => r.Key).ToArray());
        }
    }

    public class AssetGroup_Lookup : System.Web.UI.UserControl
    {
        protected Grid gAssetGroup;
    }
}

namespace Welririx.AssetManagement.Roadway
{
    public interface IElementType : IComponent
    {
        int ElementKey { get; set; }
        string Code { get; set; }
    }

    public interface ILaneType : IComponent
    {
        int LaneKey { get; set; }
        string Code { get; set; }
    }

    public interface IMarkingType : IComponent
    {
        int MarkingKey { get; set; }
        string Code { get; set; }
    }

    /// <summary>A kind of roadway element (pavement, shoulder, ...).</summary>
    public class ElementType : Component, IElementType
    {
        protected override string KeyName
        {
            get { return "ElementKey"; }
        }

        public int ElementKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class LaneType : Component, ILaneType
    {
        protected override string KeyName
        {
            get { return "LaneKey"; }
        }

        public int LaneKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class MarkingType : Component, IMarkingType
    {
        protected override string KeyName
        {
            get { return "MarkingKey"; }
        }

        public int MarkingKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class ElementTypePopupApplet : KeyPopupApplet
    {
        protected override string Moniker
        {
            get { return typeof(ElementType).FullName; }
        }
    }

    public class LaneTypePopupApplet : KeyPopupApplet
    {
        protected override string Moniker
        {
            get { return typeof(LaneType).FullName; }
        }
    }

    public class MarkingTypePopupApplet : KeyPopupApplet
    {
        protected override string Moniker
        {
            get { return typeof(MarkingType).FullName; }
        }
    }
}
