using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A risk rating: the band a risk score is classified in.
    /// </summary>
    public interface IRiskRating : IComponent
    {
        int RiskRatingKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        int IDSort { get; set; }
        bool IsDefault { get; set; }
        string DisplayColor { get; set; }

        /// <summary>The stored asset-risk records whose average rating is this rating.</summary>
        IComponentCollection AssetRiskAverageRiskRating { get; }
    }

    public interface IRiskRatingCollection : IComponentCollection
    {
    }

    public class RiskRating : Component, IRiskRating
    {
        public RiskRating()
        {
            AssetRiskAverageRiskRating = new ComponentCollection<AssetRisk>(this, "AverageRiskRating", false);
        }

        public int RiskRatingKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int IDSort { get; set; }
        public bool IsDefault { get; set; }
        public string DisplayColor { get; set; }
        public IComponentCollection AssetRiskAverageRiskRating { get; private set; }

        /// <summary>A rating shows as its name.</summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class RiskRatingCollection : ComponentCollection<RiskRating>, IRiskRatingCollection
    {
    }
}
