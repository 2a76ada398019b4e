// Stand-in for the Welririx platform: the batch manager, which queues the scheduled tasks a
// batch server would run, and its status screen. Nothing here runs the tasks.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.BatchProcessing
{
    public enum BatchScheduleStatus { Active, Queued }

    public enum TimeScheduleType { Immediate, OneTime }

    public interface IServer : IComponent
    {
        int ServerKey { get; }
    }

    public interface ITask : IComponent
    {
        int TaskKey { get; }
        string TaskName { get; set; }
        string TaskType { get; set; }
        string Moniker { get; set; }
        string Condition { get; set; }
        string UccappletName { get; set; }
    }

    public interface ITimeSchedule : IComponent
    {
        DateTime StartingDate { get; set; }
        TimeScheduleType ScheduleType { get; set; }
    }

    public interface ISchedule : IComponent
    {
        IServer Server { get; set; }
        ITask Task { get; }
        ITimeSchedule TimeSchedule { get; }
        BatchScheduleStatus ScheduleStatus { get; set; }
    }

    /// <summary>A task applet: the page the task manager shows for a task.</summary>
    public interface ITaskApplet
    {
    }

    /// <summary>A batch server, as the platform data names it.</summary>
    public class BatchServer : Component, IServer
    {
        public int BatchServerKey { get; set; }
        public string Name { get; set; }

        public int ServerKey
        {
            get { return BatchServerKey; }
        }
    }

    public class BatchTask : Component, ITask
    {
        public int BatchTaskKey { get; set; }
        public string TaskName { get; set; }
        public string TaskType { get; set; }
        public string Moniker { get; set; }
        public string Condition { get; set; }
        public string UccappletName { get; set; }

        public int TaskKey
        {
            get { return BatchTaskKey; }
        }
    }

    public class TimeSchedule : Component, ITimeSchedule
    {
        public int TimeScheduleKey { get; set; }
        public DateTime StartingDate { get; set; }
        public TimeScheduleType ScheduleType { get; set; }
    }

    public class Schedule : Component, ISchedule
    {
        private BatchServer _server = new BatchServer();

        public int ScheduleKey { get; set; }
        public ITask Task { get; private set; } = new BatchTask();
        public ITimeSchedule TimeSchedule { get; private set; } = new TimeSchedule();
        public BatchScheduleStatus ScheduleStatus { get; set; }

        public IServer Server
        {
            get { return _server; }
            set { _server.BatchServerKey = value.ServerKey; }
        }
    }

    public static class BatchManagerProxy
    {
        internal static readonly List<int> Queue = new List<int>();

        /// <summary>Puts the schedule in the batch manager's queue.</summary>
        public static void EnqueueWelririxBatchTask(ISchedule schedule)
        {
            Queue.Add(((Schedule)schedule).ScheduleKey);
        }
    }

    /// <summary>Shows the batch manager's queue; a queued task's page opens from it.</summary>
    public class BatchManagerStatusApplet : VisualApplet
    {
        public Result InitView(int taskKey, int serverKey, bool showQueue)
        {
            Result result = SetViewPage("/BatchProcessing/BatchManagerStatus.aspx");
            ComponentCollection<Schedule> queued = new ComponentCollection<Schedule>();
            queued.Load();
            Dictionary<int, Schedule> byKey = queued.Cast<Schedule>().ToDictionary(s => s.ScheduleKey);
            System.Data.DataTable rows = new System.Data.DataTable();
            foreach (string column in new[] { "TaskKey", "TaskName", "Moniker", "Condition", "Status", "Server" })
                rows.Columns.Add(column);
            // The queue: the schedules enqueued, and those stored as queued (the platform's own tasks).
            foreach (Schedule schedule in BatchManagerProxy.Queue.Where(byKey.ContainsKey).Select(k => byKey[k])
                         .Union(byKey.Values.Where(s => s.ScheduleStatus == BatchScheduleStatus.Queued)))
                rows.Rows.Add(schedule.Task.TaskKey, schedule.Task.TaskName, schedule.Task.Moniker, schedule.Task.Condition,
                    schedule.ScheduleStatus, schedule.Server.ServerKey);
            return result + FindControl<Grid>("gQueue").AddData(rows, false);
        }

        /// <summary>Opens the page of the selected queued task: its task applet, for its key.</summary>
        public Result OnOpenTask()
        {
            GridState queue = (GridState)GetControlValue("gQueue");
            if (queue.SelectedKey == null)
                return OpenMessageBox("Select a task.");
            BatchTask task = new BatchTask { BatchTaskKey = Converter.CastToInt(queue.SelectedKey) };
            Result result = task.LoadByKey();
            ContainedVisualApplet page = (ContainedVisualApplet)Host.Open(task.UccappletName);
            return result + page.InitViewEx(task.Condition, new UserControlContainer());
        }
    }

    public class BatchManagerStatus : Page
    {
        protected Grid gQueue;
    }
}

namespace Welririx.Core.ConfigurationNew.Derived.BatchManager
{
    using Welririx.Core.BatchProcessing;

    public static class BatchManagerConfig
    {
        /// <summary>The first batch server of the platform data; none when there is none.</summary>
        public static IServer GetDefaultServer(object user)
        {
            ComponentCollection<BatchServer> servers = new ComponentCollection<BatchServer>();
            servers.Load();
            return servers.Cast<BatchServer>().FirstOrDefault();
        }
    }
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>The container a contained applet's page is loaded into.</summary>
    public class UserControlContainer : System.Web.UI.Control
    {
    }
}

namespace Welririx.UI.Web
{
    /// <summary>An applet whose page is loaded into a container of another screen (a task page).</summary>
    public class ContainedVisualApplet : VisualApplet
    {
        protected virtual string PageUrl
        {
            get { return null; }
        }

        public virtual Result InitViewEx(object key, UserControlContainer container)
        {
            return SetViewPage(PageUrl);
        }

        public virtual Result InitViewEx(object key, UserControlContainer container, string inspectionSource)
        {
            return InitViewEx(key, container);
        }

        public Result InitViewEx(object key, string id)
        {
            return SetViewPage(PageUrl);
        }

        public virtual Result OnValidate()
        {
            return Result.Success;
        }
    }
}
