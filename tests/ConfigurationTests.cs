/*
 * Tests the simple configuration screens: saving criticality, likelihood and PoF description
 * names, deleting PoF descriptions with rows in use or already gone, and saving the single risk
 * cost unit rate, including a change made by someone else in the meantime.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class ConfigurationTests : HostTest
    {
        [Theory]
        [InlineData("CriticalityApplet", "Criticality", "OnSaveCriticality")]
        [InlineData("LikelihoodApplet", "Likelihood", "OnSaveLikelihood")]
        [InlineData("PoFDescriptionApplet", "PoFDescription", "OnSavePoFDescription")]
        public void EnteredRecordsAreSavedAndShown(string applet, string component, string save)
        {
            // Both names are saved through one open screen, which is then closed. The reopened
            // screen must list them in entry order, so the grid is filled from the store.
            Host.Open(Module + applet);
            foreach (string name in new[] { "Minor", "Major" })
            {
                Host.SetField(component + ".Name", name);
                Host.Press(save);
            }
            Host.Press("Close");

            Host.Open(Module + applet);
            Assert.Equal(new object[] { "Minor", "Major" }, Host.Rows("g" + component).Select(r => r.Cells["Name"].Value));
        }

        private static void SaveDescriptions(params string[] names)
        {
            Host.Open(Module + "PoFDescriptionApplet");
            foreach (string name in names)
            {
                Host.SetField("PoFDescription.Name", name);
                Host.Press("OnSavePoFDescription");
            }
        }

        [Fact]
        public void PoFDescriptionInUseIsNotDeleted()
        {
            SaveDescriptions("Unlikely", "Probable");
            RiskEventResult result = new RiskEventResult();
            // The last grid row is Probable, and linking a risk event result to it puts that
            // description in use.
            result.PoFDescription.PoFDescriptionKey = (int)Host.Rows("gPoFDescription").Last().Key;
            result.Add();

            Host.DeleteRows("gPoFDescription", r => true);
            Host.Press("OnDeletePoFDescription");

            // The bulk delete removes Unlikely but reports Probable by name and keeps it, because
            // a result still refers to it.
            Assert.Contains("validation : Probable", Screen());
            Assert.Equal(new object[] { "Probable" }, Host.Rows("gPoFDescription").Select(r => r.Cells["Name"].Value));
        }

        [Fact]
        public void PoFDescriptionsAreDeletedPastOneAlreadyDeleted()
        {
            SaveDescriptions("Unlikely", "Probable", "Rare");
            // Unlikely is deleted straight from the store while the grid still shows it. The bulk
            // delete below must skip that row and still remove the others.
            PoFDescription gone = new PoFDescription { PoFDescriptionKey = (int)Host.Rows("gPoFDescription").First().Key };
            gone.Delete();

            Host.DeleteRows("gPoFDescription", r => true);
            Host.Press("OnDeletePoFDescription");

            Assert.Empty(Host.Rows("gPoFDescription"));
        }

        private static double StoredUnitRate()
        {
            ComponentCollection<RiskCostMultiplier> stored = new ComponentCollection<RiskCostMultiplier>();
            stored.Load();
            // Single throws if there is more than one rate record, so the first test below also
            // proves that the second save updated the record rather than adding one.
            return stored.Cast<IRiskCostMultiplier>().Single().UnitRate;
        }

        [Fact]
        public void UnitRateIsAddedThenUpdated()
        {
            Host.Open(Module + "RiskCostMultiplierApplet");
            Host.SetField("RiskCostMultiplier.UnitRate", "125.5");
            Host.Press("OnSaveRiskCostMultiplier");
            Host.Close();

            Host.Open(Module + "RiskCostMultiplierApplet");
            Host.SetField("RiskCostMultiplier.UnitRate", "140");
            Host.Press("OnSaveRiskCostMultiplier");

            Assert.Equal(140, StoredUnitRate());
        }

        [Fact]
        public void UnitRateChangedMeanwhileIsReloaded()
        {
            Host.Open(Module + "RiskCostMultiplierApplet");
            Host.SetField("RiskCostMultiplier.UnitRate", "125.5");
            Host.Press("OnSaveRiskCostMultiplier");
            // A second instance loads the same record by key and stores 99 behind the open screen.
            IRiskCostMultiplier other = (IRiskCostMultiplier)Components.Create(Module + "RiskCostMultiplier");
            ((Component)other).ComponentKey = ((Component)Host.Current.CompList.GetByID("RiskCostMultiplier")).ComponentKey;
            other.LoadByKey();
            other.UnitRate = 99;
            other.Update();

            Host.SetField("RiskCostMultiplier.UnitRate", "140");
            // The screen still holds the old copy, so its save of 140 is refused with
            // RecordChanged. The screen then shows the stored 99, and the store keeps 99.
            Host.Press("OnSaveRiskCostMultiplier");

            string screen = Screen();
            Assert.Contains("message: RecordChanged", screen);
            Assert.Contains("UnitRate=99", screen);
            Assert.Equal(99, StoredUnitRate());
        }
    }
}
