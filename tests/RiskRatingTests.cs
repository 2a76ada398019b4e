/*
 * Saves risk ratings through the rating applet and deletes them from its grid. A rating that an
 * AssetRisk uses as its average rating must block the delete and be named in the constraint
 * message.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class RiskRatingTests : HostTest
    {
        /// <summary>
        /// Each call saves one new rating with the given name and sort value while the applet stays
        /// open.
        /// </summary>
        private static void SaveRating(string name, int sort)
        {
            Host.SetField("RiskRating.Name", name);
            Host.SetField("RiskRating.IDSort", sort.ToString());
            Host.Press("OnSaveRiskRating");
        }

        /// <summary>
        /// Loads all stored ratings fresh, independent of the grid.
        /// </summary>
        private static RiskRatingCollection Stored()
        {
            RiskRatingCollection ratings = new RiskRatingCollection();
            ratings.Load();
            return ratings;
        }

        [Fact]
        public void RatingsAreSavedShownAndDeleted()
        {
            Host.Open(Module + "RiskRatingApplet");
            SaveRating("Low", 1);
            SaveRating("Medium", 10);
            SaveRating("High", 50);
            Assert.Equal(3, Host.Rows("gRiskRating").Count());

            // Only the Medium row is marked, and OnRiskRatingDeleted deletes it from both the
            // store and the grid, keeping the order Low, High.
            Host.DeleteRows("gRiskRating", row => (string)row.Cells["Name"].Value == "Medium");
            Host.Press("OnRiskRatingDeleted");

            Assert.Equal(new[] { "Low", "High" }, Stored().Cast<IRiskRating>().Select(r => r.Name));
            Assert.Equal(new[] { "Low", "High" }, Host.Rows("gRiskRating").Select(r => r.Cells["Name"].Value));
        }

        [Fact]
        public void RatingInUseAsAverageIsNotDeleted()
        {
            Host.Open(Module + "RiskRatingApplet");
            SaveRating("Low", 1);
            SaveRating("High", 50);
            IRiskRating high = Stored().Cast<IRiskRating>().Single(r => r.Name == "High");
            // The AssetRisk refers to High as its average rating, which makes High undeletable.
            AssetRisk risk = new AssetRisk();
            risk.AverageRiskRating.RiskRatingKey = high.RiskRatingKey;
            risk.Add();

            // The applet is closed and opened again before the delete of all rows.
            Host.Press("Close");
            Host.Open(Module + "RiskRatingApplet");
            Host.DeleteRows("gRiskRating", row => true);
            Host.Press("OnRiskRatingDeleted");

            string screen = Screen();
            Assert.Contains("ConstraintViolationMessage", screen);
            // High must be named after the constraint message. Both ratings remain, so Low was not
            // deleted either.
            Assert.Contains("High", screen.Substring(screen.IndexOf("ConstraintViolationMessage")));
            Assert.Equal(2, Stored().Count);
        }
    }
}
