/*
 * Drives the recalculation applets through Host. The tests build criteria from picked assets,
 * asset types or summary groups, run a recalculation at once, read the "Total / Successful" counts
 * from the screen, schedule the run as a batch task and delete it from the lookup. xUnit creates a
 * new instance for each test, so each test gets the RiskWorld built in the constructor. Its counts
 * therefore cover the four assets R1, R2, B1 and B2, and B2's bridge event fails because its
 * length is 0.
 */
using System.Linq;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class RecalculateRiskTests : HostTest
    {
        private readonly RiskWorld _world;

        public RecalculateRiskTests()
        {
            _world = new RiskWorld();
            // A batch server named BATCH is added. The scheduling steps (OnBeginRecalculateRisk,
            // OnRecalculateRisk) pressed later create tasks, and the first test expects exactly
            // one BatchTask.
            new Welririx.Core.BatchProcessing.BatchServer { Name = "BATCH" }.Add();
        }

        /// <summary>
        /// Leaves the create applet open and unsaved with only a name and selection type. The type
        /// string is a RiskCalculationType member name such as "Asset" or "RiskSummaryGroup", and
        /// callers add criteria rows next.
        /// </summary>
        private static void NewRecalculation(string name, string type)
        {
            Host.Open(Module + "RecalculateRiskApplet");
            Host.SetField("RecalculateRisk.Name", name);
            Host.SetField("RecalculateRisk.SelectionType", type);
        }

        [Fact]
        public void RecalculatingNowAddsTheEventsOfThePickedAssetsAndReportsTheCounts()
        {
            NewRecalculation("Roads", "Asset");
            Host.Press("NewItemOnGrid");
            Host.Press("PerformSearch");
            // Only IDs starting with "R" are picked, which gives R1 and R2. That is why the
            // criteria grid then holds two rows.
            Host.SelectRows("gAsset", r => ((string)r.Cells["ID"].Value).StartsWith("R"));
            Host.Press("OnSelect");
            Assert.Equal(2, Host.Rows("gCriteria").Count());
            Host.Press("OnRecalculateRiskNow");

            // Both roads get an event, so the total and successful counts are both 2.
            Assert.Contains("Total: 2\t    Successful: 2", Screen());
            // R1's score of 3 is the road PoF 3 doubled by the North multiplier to 6, times CoF 1,
            // then halved by the 0.5 mitigation.
            Assert.Equal(3, RiskWorld.ResultOf(_world.R1).RiskScore);

            // Scheduling stores the recalculation. Loading it by name gives the key that the one
            // batch task must carry as its Condition text.
            Host.Press("OnBeginRecalculateRisk");
            RecalculateRisk roads = new RecalculateRisk { Name = "Roads" };
            roads.LoadByID();
            ComponentCollection<Welririx.Core.BatchProcessing.BatchTask> tasks = new ComponentCollection<Welririx.Core.BatchProcessing.BatchTask>();
            tasks.Load();
            Welririx.Core.BatchProcessing.BatchTask task = tasks.Cast<Welririx.Core.BatchProcessing.BatchTask>().Single();
            Assert.Equal(Module + "RecalculateRiskTaskManagerApplet", task.UccappletName);
            Assert.Equal(roads.RecalculateRiskKey.ToString(), task.Condition);
        }

        [Fact]
        public void ASummaryGroupWithAHistoryIsRefusedAsCriteria()
        {
            SummaryGroup fromHistory = new SummaryGroup { Name = "From history" };
            // A non-zero history key marks the summary group as taken from a history. Selecting it
            // must raise the message and leave the criteria grid empty.
            fromHistory.RiskHistory.RiskHistoryKey = 5;
            fromHistory.Add();
            NewRecalculation("Summary", "RiskSummaryGroup");
            Host.Press("NewItemOnGrid");
            Host.Press("PerformSearch");
            Host.SelectRows("gSummaryGroup", r => true);
            Host.Press("OnSelect");

            Assert.Contains("message: RecalcRiskOnHistSummGrpError", Screen());
            Assert.Empty(Host.Rows("gCriteria"));
        }

        [Fact]
        public void ViewerRefusesToRunUnsavedCriteriaThenRunsAndSchedules()
        {
            // The stored recalculation has a single criteria row for asset type 100.
            RecalculateRisk stored = _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100);
            Host.Open(Module + "RecalculateRiskViewerApplet", stored.RecalculateRiskKey);
            Host.Press("NewItemOnGrid");
            Host.SelectRows("gAssetType", r => (int)r.Key == 200);
            Host.Press("OnSelect");
            // A new type-200 row was added but not saved, so running now is refused with
            // CommitChangesBeforeUpdate.
            Host.Press("OnRecalculateRiskNow");
            Assert.Contains("message: CommitChangesBeforeUpdate", Screen());

            Host.Press("OnSaveRecalculateRisk");
            Host.Press("OnRecalculateRiskNow");
            // After saving, types 100 and 200 cover all four assets. B2's formula gives no number,
            // so 3 of the 4 succeed.
            Assert.Contains("Total: 4\t    Successful: 3", Screen());
            Host.Press("OnRecalculateRisk");
            // The scheduled task is named with the recalculation key. Opening it from the queue
            // must land on the task manager applet.
            Assert.Contains("TaskName=Recalculate Risk - " + stored.RecalculateRiskKey, Screen());
            Host.SelectRows("gQueue", r => true);
            Host.Press("OnOpenTask");
            Assert.IsType<RecalculateRiskTaskManagerApplet>(Host.Current);
        }

        [Fact]
        public void ADeletedCriteriaRowIsGoneOnceSavedAndNotCalculated()
        {
            RecalculateRisk stored = _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100, c => c.AssetType.AssetType = 200);
            Host.Open(Module + "RecalculateRiskViewerApplet", stored.RecalculateRiskKey);
            // DeleteRows marks the type-200 row, and DeleteItemOnGrid removes it from the grid
            // before the save.
            Host.DeleteRows("gCriteria", r => (int)r.Cells["Key"].Value == 200);
            Host.Press("DeleteItemOnGrid");
            Assert.Single(Host.Rows("gCriteria"));
            Host.Press("OnSaveRecalculateRisk");
            Host.Press("OnRecalculateRiskNow");

            // Only type 100 is left, so R1 and R2 make the total of 2.
            Assert.Contains("Total: 2\t    Successful: 2", Screen());
            // A new RecalculateRisk with only the key reads its criteria from the store, which
            // shows the deletion was saved.
            Assert.Single(new RecalculateRisk { RecalculateRiskKey = stored.RecalculateRiskKey }.RecalculateRiskCriterias.Cast<object>());
        }

        [Fact]
        public void ViewerShowsAStoredEventTypeRowByItsFailure()
        {
            // The criteria row points at the bridge event type. The grid shows it by its failure
            // text, which NewFailure builds as "Failure of " plus the asset type.
            RecalculateRisk stored = _world.Run(RiskCalculationType.EventType, c => c.RiskEventType.RiskEventTypeKey = _world.Bridge.RiskEventTypeKey);
            Host.Open(Module + "RecalculateRiskViewerApplet", stored.RecalculateRiskKey);

            Assert.Equal("Failure of 200", Host.Rows("gCriteria").Single().Cells["Name"].Value);
        }

        [Fact]
        public void LookupDeletesTheConfirmedRecalculation()
        {
            // Two stored recalculations of different types exist. Filtering the lookup to
            // AssetType selects only one, and answering OK to the confirmation deletes it, so only
            // the Asset one is left.
            _world.Run(RiskCalculationType.AssetType, c => c.AssetType.AssetType = 100);
            _world.Run(RiskCalculationType.Asset, c => c.Asset.AssetKey = _world.R1.AssetKey);
            Host.Open(Module + "RecalculateRiskLookupApplet");
            Host.Type("ddbSelectionType", "AssetType");
            Host.Press("PerformSearch");
            Host.SelectRows("gRecalculateRisk", r => true);
            Host.Press("OnDeleteRecalculateRisk");
            Host.Answer("OK");

            Assert.Contains("message: RecalculateRiskDeletedSuccessfully", Screen());
            ComponentCollection<RecalculateRisk> left = new ComponentCollection<RecalculateRisk>();
            left.Load();
            Assert.Equal(RiskCalculationType.Asset, left.Cast<RecalculateRisk>().Single().SelectionType);
        }
    }
}
