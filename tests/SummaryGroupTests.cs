/*
 * Tests for risk history snapshots and summary group risk matrices. They share fixture data that
 * the ResultsTest constructor stores: two asset groups, two PoF descriptions, two criticalities,
 * three assets and four risk event results. The helpers link a history or a summary group to asset
 * groups by copying the keys those fixtures got from Add. StoredHistory takes the snapshot right
 * after adding, and StoredGroup builds its matrix the same way. Each test either checks the stored
 * records directly or drives an applet through Host and reads the rendered Screen text.
 */
using System;
using System.Linq;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    /// <summary>
    /// Stored results: in group North, R1 (length 100) has a Fair x Minor event (PoF 3, score 3)
    /// and a Poor x Major one (PoF 7, score 2), R2 (length 200) a Fair x Major one (PoF 3, score 6);
    /// in group South, B1 (length 50) a Poor x Minor one (PoF 7, score 7).
    /// </summary>
    public abstract class ResultsTest : HostTest
    {
        protected readonly AssetGroup North = new AssetGroup { AssetGroupID = "N" };
        protected readonly AssetGroup South = new AssetGroup { AssetGroupID = "S" };
        protected readonly PoFDescription Fair = new PoFDescription { Name = "Fair" };
        protected readonly PoFDescription Poor = new PoFDescription { Name = "Poor" };
        protected readonly Criticality Minor = new Criticality { Name = "Minor" };
        protected readonly Criticality Major = new Criticality { Name = "Major" };
        /// <summary>
        /// Kept so tests can move R2's event from Fair to Poor after a snapshot or matrix exists,
        /// which shows whether a result reflects stored or current data.
        /// </summary>
        protected RiskEventResult R2Result;

        protected ResultsTest()
        {
            // These fixtures must be added before the assets and results below, because their
            // generated keys are what those records and later groups reference.
            North.Add();
            South.Add();
            Fair.Add();
            Poor.Add();
            Minor.Add();
            Major.Add();
            // The third number is the asset length, as the tests confirm (R1 100, R2 200, B1 50).
            Asset r1 = RiskWorld.NewAsset("R1", 100, 100, North);
            Asset r2 = RiskWorld.NewAsset("R2", 100, 200, North);
            Asset b1 = RiskWorld.NewAsset("B1", 200, 50, South);
            StoreResult(r1, Fair, Minor, 3, 3);
            StoreResult(r1, Poor, Major, 7, 2);
            R2Result = StoreResult(r2, Fair, Major, 3, 6);
            StoreResult(b1, Poor, Minor, 7, 7);
        }

        /// <summary>
        /// Adds the RiskEvent first so it has a RiskEventKey. The result is then linked to it, and
        /// to the PoF description and criticality, by key only. TotalPoF and score are taken as
        /// given, not computed.
        /// </summary>
        private static RiskEventResult StoreResult(Asset asset, PoFDescription pof, Criticality criticality, double totalPoF, double score)
        {
            RiskEvent riskEvent = new RiskEvent();
            riskEvent.Asset.AssetKey = asset.AssetKey;
            riskEvent.Add();
            RiskEventResult result = new RiskEventResult { TotalPoF = totalPoF, RiskScore = score };
            result.RiskEvent.RiskEventKey = riskEvent.RiskEventKey;
            result.PoFDescription.PoFDescriptionKey = pof.PoFDescriptionKey;
            result.Criticality.CriticalityKey = criticality.CriticalityKey;
            result.Add();
            return result;
        }

        /// <summary>
        /// Each group is attached as a new child row before Add. SaveToHistory then fills the
        /// history's results from those groups' assets and stamps them with the given date.
        /// </summary>
        protected RiskHistory StoredHistory(string name, params AssetGroup[] groups)
        {
            RiskHistory history = new RiskHistory { Name = name };
            foreach (AssetGroup group in groups)
                ((IRiskHistoryAssetGroup)history.AssetGroups.NewChild()).AssetGroup.GroupKey = group.GroupKey;
            history.Add();
            history.SaveToHistory(new DateTime(2026, 12, 31));
            return history;
        }

        /// <summary>
        /// Every group built here covers North only, whatever the method, so South's B1 never
        /// appears in its matrix. CreateMatrix runs after Add, once the group has its key and asset
        /// groups.
        /// </summary>
        protected SummaryGroup StoredGroup(string name, RiskSummaryGroupMethod method, bool useLength = false, RiskHistory history = null)
        {
            SummaryGroup group = new SummaryGroup { Name = name, SelectionType = method, UseAssetLength = useLength };
            ((ISummaryGroupAssetGroup)group.AssetGroups.NewChild()).AssetGroup.GroupKey = North.GroupKey;
            if (history != null)
                group.RiskHistory.RiskHistoryKey = history.RiskHistoryKey;
            group.Add();
            group.CreateMatrix();
            return group;
        }

        /// <summary>The matrix cells as "PoF x criticality = count/length", as stored.</summary>
        protected static string[] Cells(SummaryGroup group)
        {
            // Reloads by key so assertions see the persisted matrix rather than the in-memory
            // object. The cells are sorted so their order does not depend on storage.
            SummaryGroup stored = new SummaryGroup { SummaryGroupKey = group.SummaryGroupKey };
            stored.LoadByKey();
            return stored.MatrixItems.Cast<ISummaryGroupMatrix>()
                .Select(m => string.Format("{0} x {1} = {2}/{3}", ((PoFDescription)m.PoFDescription).Name, ((Criticality)m.Criticality).Name, m.AssetCount, m.AssetLength))
                .OrderBy(c => c).ToArray();
        }
    }

    public class RiskHistoryTests : ResultsTest
    {
        [Fact]
        public void SavingToHistoryReplacesTheSnapshotOfItsGroupsAssetsStampedWithTheDate()
        {
            RiskHistory history = StoredHistory("Year end", North);
            // Saving again with a later date must replace the first snapshot, not append to it, or
            // six results would be stored here instead of three.
            history.SaveToHistory(new DateTime(2027, 1, 1));

            RiskHistory stored = new RiskHistory { RiskHistoryKey = history.RiskHistoryKey };
            stored.LoadByKey();
            Assert.Equal(new DateTime(2027, 1, 1), stored.HistoryDate);
            // North's snapshot is R1's two events (length 100, PoF 3 and 7) plus R2's one (length
            // 200, PoF 3). South's B1 is left out.
            Assert.Equal(new[] { "100 3", "100 7", "200 3" },
                stored.Results.Cast<RiskHistoryResult>().Select(r => r.AssetLength + " " + r.TotalPoF).OrderBy(r => r));
        }

        [Fact]
        public void CreatingAHistoryAddsItsAssetGroupsAndTakesTheSnapshot()
        {
            Host.Open(Module + "RiskHistoryCreateApplet");
            Host.SetField("RiskHistory.Name", "Year end");
            Host.Press("NewItemOnGrid");
            // Only South is picked, so the snapshot holds B1's single result with length 50.
            Host.SelectRows("gAssetGroup", r => (string)r.Cells["AssetGroupID"].Value == "S");
            Host.Press("OnSelect");
            Host.Press("OnSaveRiskHistory");

            Assert.Contains("message: RiskHistorySaved", Screen());
            RiskHistory stored = new RiskHistory { Name = "Year end" };
            stored.LoadByID();
            Assert.Equal(50, stored.Results.Cast<RiskHistoryResult>().Single().AssetLength);
        }

        [Fact]
        public void TheViewerAddsAnAssetGroupAndSavingTakesTheSnapshotAgain()
        {
            RiskHistory history = StoredHistory("Year end", South);
            Host.Open(Module + "RiskHistoryViewerApplet", history.RiskHistoryKey);
            Host.Press("NewItemOnGrid");
            Host.SelectRows("gAssetGroup", r => true);
            Host.Press("OnSelect");
            // The grid now lists South plus the added North. Saving snapshots all four fixture
            // results.
            Assert.Equal(2, Host.Rows("gAssetGroups").Count());
            Host.Press("OnSaveRiskHistory");

            RiskHistory stored = new RiskHistory { RiskHistoryKey = history.RiskHistoryKey };
            stored.LoadByKey();
            Assert.Equal(2, stored.AssetGroups.Count);
            Assert.Equal(4, stored.Results.Count);
        }

        [Fact]
        public void TheLookupDeletesAHistoryUnlessASummaryGroupUsesIt()
        {
            RiskHistory used = StoredHistory("Used", North);
            StoredHistory("Unused", North);
            StoredGroup("From history", RiskSummaryGroupMethod.History, history: used);
            Host.Open(Module + "RiskHistoryLookupApplet");
            Host.Press("PerformSearch");
            foreach (string name in new[] { "Used", "Unused" })
            {
                Host.SelectRows("gRiskHistory", r => (string)r.Cells["Name"].Value == name);
                Host.Press("OnDeleteRiskHistRule");
                Host.Answer("Yes");
            }

            // Deleting Used fails because the summary group references it, while Unused is
            // deleted. Only Used remains, read from the second ';'-separated field of each record.
            Assert.Contains("message: ConstraintViolationTitle: ConstraintViolationMessage", Screen());
            Assert.Equal(new[] { "Name=Used" }, Host.Records(Module + "RiskHistory").Select(r => r.Split(';')[1].Trim()));
        }
    }

    public class SummaryGroupTests : ResultsTest
    {
        [Fact]
        public void TheMatrixCountsTheCurrentEventsOfItsGroupsAssetsOrAddsUpTheirLength()
        {
            // Each North event counts once in its PoF by criticality cell, and the length column
            // carries the asset length (R2 200, R1 100) even though length weighting is off.
            Assert.Equal(new[] { "Fair x Major = 1/200", "Fair x Minor = 1/100", "Poor x Major = 1/100" },
                Cells(StoredGroup("Now", RiskSummaryGroupMethod.EventQuery)));
        }

        [Fact]
        public void TheHighestMethodsCountOnlyEachAssetsEventOfHighestPoFOrRiskScore()
        {
            // By likelihood, R1 keeps only its PoF 7 event (Poor x Major over Fair x Minor at 3).
            // By risk, R1 keeps its score 3 event (Fair x Minor over Poor x Major at 2). R2 has
            // just one event either way.
            Assert.Equal(new[] { "Fair x Major = 1/200", "Poor x Major = 1/100" },
                Cells(StoredGroup("Likely", RiskSummaryGroupMethod.PercentAssetsHighestLikelihood)));
            Assert.Equal(new[] { "Fair x Major = 1/200", "Fair x Minor = 1/100" },
                Cells(StoredGroup("Risky", RiskSummaryGroupMethod.PercentAssetsHighestRisk)));
        }

        [Fact]
        public void AHistoryMatrixCountsTheSnapshotNotTheCurrentResults()
        {
            RiskHistory history = StoredHistory("Year end", North, South);
            // The snapshot was taken before this change, so the history matrix still shows R2
            // under Fair. The group covers North only, so South's snapshot row is absent.
            R2Result.PoFDescription.PoFDescriptionKey = Poor.PoFDescriptionKey;
            R2Result.Update();

            Assert.Equal(new[] { "Fair x Major = 1/200", "Fair x Minor = 1/100", "Poor x Major = 1/100" },
                Cells(StoredGroup("Year end", RiskSummaryGroupMethod.History, history: history)));
        }

        [Fact]
        public void CreatingAGroupFromAHistoryNamedByTheUserBuildsItsMatrix()
        {
            StoredHistory("Year end", North);
            Host.Open(Module + "RiskSummaryGroupCreateApplet");
            Host.SetField("SummaryGroup.Name", "At year end");
            // Chooses the history method by its screen value, so the matrix is built from the
            // named history's snapshot: three North cells.
            Host.SetField("SummaryGroup.SelectionType", "UseRiskHistory");
            Host.SetField("SummaryGroup.RiskHistory.Name", "Year end");
            Host.Press("NewItemOnGrid");
            Host.SelectRows("gAssetGroup", r => (string)r.Cells["AssetGroupID"].Value == "N");
            Host.Press("OnSelect");
            Host.Press("OnSaveSummaryGroup");

            Assert.Contains("message: RiskSummGrpSaved", Screen());
            SummaryGroup stored = new SummaryGroup { Name = "At year end" };
            stored.LoadByID();
            Assert.Equal("Year end", stored.RiskHistory.Name);
            Assert.Equal(3, Cells(stored).Length);
        }

        [Fact]
        public void TheViewerShowsTheMatrixInTheUsersUnitAndRecompilesIt()
        {
            // A Meters unit preference makes the length-weighted viewer label its matrix in
            // meters.
            new UserPreference { Product = "Welririx8", Section = "Roadway", Name = "UnitOfMeasure", Value = "Meters" }.Add();
            SummaryGroup group = StoredGroup("By length", RiskSummaryGroupMethod.EventQuery, true);
            Host.Open(Module + "RiskSummaryGroupInfoViewerApplet", group.SummaryGroupKey);
            Assert.Contains("EBMatrixUOM = Meters (Length of Events)", Screen());
            // Fair row: Minor holds R1's 100 and Major holds R2's 200, with criticalities
            // appearing as columns keyed by CriticalityKey.
            Assert.Contains("PoFDescriptionName=Fair; " + Minor.CriticalityKey + "=100; " + Major.CriticalityKey + "=200", Screen());

            R2Result.PoFDescription.PoFDescriptionKey = Poor.PoFDescriptionKey;
            R2Result.Update();
            Host.Press("OnRecompileSummary");
            // After R2 moves to Poor and the matrix is recompiled, Poor x Major adds up R1's 100
            // and R2's 200 to give 300. Poor x Minor stays 0 because B1 is in South.
            Assert.Contains("PoFDescriptionName=Poor; " + Minor.CriticalityKey + "=0; " + Major.CriticalityKey + "=300", Screen());
        }

        [Fact]
        public void TheViewerRefusesToRecalculateAHistoryGroupOrTakeAnotherGroupsName()
        {
            StoredGroup("Now", RiskSummaryGroupMethod.EventQuery);
            SummaryGroup group = StoredGroup("Year end", RiskSummaryGroupMethod.History, history: StoredHistory("Year end", North));
            Host.Open(Module + "RiskSummaryGroupInfoViewerApplet", group.SummaryGroupKey);
            // Without length weighting the matrix is labelled in asset events.
            Assert.Contains("EBMatrixUOM = Asset Events", Screen());
            Host.Press("OnRecalculateRisk");
            Assert.Contains("message: RecalcRiskOnHistSummGrpError", Screen());
            Host.SetField("SummaryGroup.Name", "Now");
            Host.Press("OnSaveSummaryGroup");
            // Renaming to an existing group's name is rejected by validation on the name field.
            Assert.Contains("message: validation ebName: SumGrpNameExists", Screen());
        }

        [Fact]
        public void TheLookupFindsAndDeletesAGroupAfterConfirmation()
        {
            StoredGroup("Now", RiskSummaryGroupMethod.EventQuery);
            StoredGroup("Later", RiskSummaryGroupMethod.EventQuery);
            Host.Open(Module + "RiskSummaryGroupLookupApplet");
            // The search filter leaves only "Now" in the grid, so selecting every row deletes just
            // that group.
            Host.Type("EBSummaryGroup", "Now");
            Host.Press("PerformSearch");
            Host.SelectRows("gSummaryGroup", r => true);
            Host.Press("OnDeleteSummaryGroupRule");
            Host.Answer("Yes");

            Assert.Equal(new[] { "Name=Later" }, Host.Records(Module + "SummaryGroup").Select(r => r.Split(';')[1].Trim()));
        }

        [Fact]
        public void TheTaskManagerOpensTheGenerateMatrixAndRiskHistoryPages()
        {
            foreach (string task in new[] { "GenerateMatrix", "GenerateRiskHistory" })
            {
                // Each schedule is queued with a batch task naming the task's applet. The task is
                // added before the schedule that holds it.
                Schedule schedule = new Schedule { ScheduleStatus = BatchScheduleStatus.Queued };
                BatchTask batchTask = (BatchTask)schedule.Task;
                batchTask.TaskName = task;
                batchTask.UccappletName = Module + task + "TaskManagerApplet";
                batchTask.Add();
                schedule.Add();
            }
            foreach (string task in new[] { "GenerateMatrix", "GenerateRiskHistory" })
            {
                Host.Open("Welririx.Core.BatchProcessing.BatchManagerStatusApplet", 0, 0, true);
                Host.SelectRows("gQueue", r => (string)r.Cells["TaskName"].Value == task);
                Host.Press("OnOpenTask");
                // Opening a queued task shows its task manager applet together with the control
                // path built from the task name.
                Assert.Contains("[" + task + "TaskManagerApplet] /TaskManager/" + task + "_TaskManager.ascx", Screen());
            }
        }
    }
}
