// Stand-in for the Welririx platform: applets, the controllers of the web client's screens.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
    public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
    /// <summary>What the applet sees of its view: the values of its controls, by decorated name.</summary>
    public class ViewContext
    {
        private readonly VisualApplet _applet;

        internal ViewContext(VisualApplet applet)
        {
            _applet = applet;
        }

        public System.Collections.IDictionary ControlValues
        {
            get { return _applet.ViewControls.ToDictionary(c => c.Key, c => VisualApplet.ValueOf(c.Value)); }
        }

        public Page Page
        {
            get { return _applet.Page; }
        }

        /// <summary>The control that raised the current request: none in this client.</summary>
        public object SourceID
        {
            get { return null; }
        }
    }

    /// <summary>The applet's view of the server application.</summary>
    public class ServerApplicationAccessor
    {
        internal static readonly ServerApplicationAccessor Instance = new ServerApplicationAccessor();

        public ServerSysConfig SysConfig
        {
            get { return ServerSysConfig.Instance; }
        }

        public ServerStrings Strings
        {
            get { return ServerStrings.Instance; }
        }

        public object NewComponent(string moniker, object userInfo)
        {
            return Components.Create(moniker);
        }

        public DateTime GetDateToday()
        {
            return DateTime.Today;
        }
    }

    /// <summary>The platform's local strings: there are no texts here, so a string is its id.</summary>
    public class ServerStrings
    {
        internal static readonly ServerStrings Instance = new ServerStrings();

        public string LoadLocalString(string id)
        {
            return id;
        }

        public string LoadLocalString(string id, object applet)
        {
            return id;
        }

        public Result LoadLocalString(ref string text, object applet, string id)
        {
            text = id;
            return Result.Success;
        }
    }

    public enum PageValidationMode { Search, DataEntry }

    public class ServerSysConfig
    {
        internal static readonly ServerSysConfig Instance = new ServerSysConfig();

        public int MaximumUnPagedLookups
        {
            get { return Welririx.Core.ServerApplication.SysConfig.MaximumUnPagedLookups; }
        }
    }

    /// <summary>
    /// The controller of a screen. The host gives it a CompList, calls SetDefaultValues, then
    /// InitView with the caller's arguments (which sets the view page), then InitialLoad.
    /// </summary>
    public class VisualApplet
    {
        private readonly Dictionary<string, object> _state = new Dictionary<string, object>();

        internal readonly Dictionary<string, System.Web.UI.Control> ViewControls =
            new Dictionary<string, System.Web.UI.Control>(StringComparer.OrdinalIgnoreCase);

        public IComponentList CompList { get; internal set; }

        /// <summary>Opened by a popup search: the cell that goes back with the picked row.</summary>
        internal string PopupColumn { get; set; }

        /// <summary>The callback of the applet that opened this one as its child.</summary>
        public EventDelegate ParentDelegate { get; internal set; }

        public IUser CurrentUser
        {
            get { return Host.User; }
        }

        protected ViewContext VContext
        {
            get { return new ViewContext(this); }
        }

        /// <summary>The page the applet shows, as it set it.</summary>
        public string ViewPagePath { get; internal set; }

        /// <summary>The code-behind object of that page.</summary>
        public System.Web.UI.Control View { get; internal set; }

        protected string PagePath
        {
            get { return string.Empty; }
        }

        public ServerApplicationAccessor ServerApplication
        {
            get { return ServerApplicationAccessor.Instance; }
        }

        protected bool IsClean { get; set; }

        protected PageValidationMode PageValidationMode { get; set; }

        protected internal virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        public virtual Result InitView()
        {
            return Result.Success;
        }

        protected internal virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>Takes back what SaveStateSettings kept, before each request.</summary>
        protected internal virtual Result RetrieveStateSettings()
        {
            return Result.Success;
        }

        /// <summary>Keeps the applet's own settings, after each request.</summary>
        protected internal virtual void SaveStateSettings(bool final)
        {
        }

        protected internal virtual void CleanUpStateSettings()
        {
            _state.Clear();
        }

        protected IComponent NewComponent(string moniker)
        {
            return Components.Create(moniker);
        }

        protected IComponent NewComponent(string moniker, IUser user)
        {
            return Components.Create(moniker);
        }

        protected T NewComponent<T>()
        {
            return Components.Create<T>();
        }

        protected Result SetViewTabTitle(string title)
        {
            return Result.Success;
        }

        protected Result SetViewPage(string page)
        {
            ViewPagePath = page;
            Host.LoadView(this);
            return Result.Success;
        }

        /// <summary>The pages under this applet's modal windows, as they were left.</summary>
        private readonly Stack<KeyValuePair<string, KeyValuePair<System.Web.UI.Control, Dictionary<string, System.Web.UI.Control>>>> _underModal =
            new Stack<KeyValuePair<string, KeyValuePair<System.Web.UI.Control, Dictionary<string, System.Web.UI.Control>>>>();

        /// <summary>The page shown: its file name, and the commands it runs on its controls.</summary>
        protected internal Page Page
        {
            get { return new Page { ViewPage = System.IO.Path.GetFileName(ViewPagePath), Commanded = ViewControls }; }
        }

        /// <summary>Opens a page of this applet in a modal window over the one shown, and loads it.</summary>
        protected Result OpenModalWindow(string page, int width, int height, string title)
        {
            if (ViewPagePath == null)
                return SetViewPage(page);
            _underModal.Push(new KeyValuePair<string, KeyValuePair<System.Web.UI.Control, Dictionary<string, System.Web.UI.Control>>>(
                ViewPagePath, new KeyValuePair<System.Web.UI.Control, Dictionary<string, System.Web.UI.Control>>(
                    View, new Dictionary<string, System.Web.UI.Control>(ViewControls, StringComparer.OrdinalIgnoreCase))));
            return SetViewPage(page) + InitialLoad();
        }

        protected Result EnableControl(string id, bool enabled)
        {
            ValueControl input = FindControl(id) as ValueControl;
            if (input != null)
                input.Enabled = enabled;
            return Result.Success;
        }

        /// <summary>Checks the pages of the applet's child applets: none here has rules of its own.</summary>
        protected Result ValidateChildApplets()
        {
            return Result.Success;
        }

        /// <summary>A search popup with nothing to hand back.</summary>
        protected Result SystemPopupSearch(string moniker, string column)
        {
            return SystemPopupSearch(moniker, column, null);
        }

        /// <summary>Opens a picker: the lookup applet the moniker names, else one over the component it names.</summary>
        protected Result SystemPopupSearch(string moniker, string column, EventDelegate callback)
        {
            bool applet = typeof(VisualApplet).IsAssignableFrom(Components.Find(moniker));
            VisualApplet popup = Host.Open(applet ? moniker : typeof(PopupSearchApplet).FullName, callback, applet ? new object[0] : new object[] { moniker, column });
            popup.PopupColumn = column.Substring(column.IndexOf('.') + 1);
            return Result.Success;
        }

        /// <summary>Leaves the screen for the home page.</summary>
        protected Result ReturnToHomePage()
        {
            return CloseView();
        }

        protected Result CloseView()
        {
            Host.Close(this);
            return Result.Success;
        }

        protected bool ValidatePageControls()
        {
            return true;
        }

        protected void SaveStateValue(string name, object value)
        {
            _state[name] = value;
        }

        protected object GetStateValue(string name)
        {
            object value;
            return _state.TryGetValue(name, out value) ? value : null;
        }

        protected void ClearStateValue(string name)
        {
            _state.Remove(name);
        }

        /// <summary>What the client posts: an empty box posts "", a dropdown its selected (else first) item's value, "" with none.</summary>
        internal static object ValueOf(System.Web.UI.Control control)
        {
            Grid grid = control as Grid;
            if (grid != null)
                return grid.ShownState;
            DropDownBox box = control as DropDownBox;
            if (box != null && box.Value == null)
                return box.Items.Count > 0 ? box.Items[0].Value : string.Empty;
            ValueControl input = control as ValueControl;
            return input == null ? null : input.Value ?? (input is EditBox ? string.Empty : null);
        }

        /// <summary>The control of that id; a search panel's controls also answer to "SearchCombo_" and their id.</summary>
        protected object FindControl(string id)
        {
            System.Web.UI.Control control;
            if (id != null && id.StartsWith(SearchPrefix))
                id = id.Substring(SearchPrefix.Length);
            return id != null && ViewControls.TryGetValue(id, out control) ? control : null;
        }

        private const string SearchPrefix = "SearchCombo_";

        /// <summary>Sets the value of the control whose (decorated) id contains the name.</summary>
        protected Result SetControlValueContaining(string name, object value)
        {
            ValueControl input = ViewControls.Values.OfType<ValueControl>()
                .FirstOrDefault(c => c.ID.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
            if (input != null)
                input.Value = value;
            return Result.Success;
        }

        protected T FindControl<T>(string id) where T : class
        {
            return FindControl(id) as T;
        }

        /// <summary>The control's name as the page renders it; controls here keep their own ids.</summary>
        protected string GetDecoratedName(string id)
        {
            return ViewControls.Keys.FirstOrDefault(k => string.Equals(k, id, StringComparison.OrdinalIgnoreCase)) ?? id;
        }

        protected object GetControlValue(string id)
        {
            return ValueOf(FindControl(id) as System.Web.UI.Control);
        }

        /// <summary>The value of the control of that id, else of the first whose (decorated) id contains the name.</summary>
        protected object GetControlValueContaining(string name)
        {
            return ValueOf(FindControl(name) as System.Web.UI.Control ?? ViewControls
                .Where(c => c.Key.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(c => c.Value).FirstOrDefault());
        }

        protected Result SetControlValue(string id, object value)
        {
            ValueControl input = FindControl(id) as ValueControl;
            if (input != null)
                input.Value = value;
            return Result.Success;
        }

        /// <summary>Sets an attribute of a control: this client only shows or hides it ("Visible").</summary>
        protected Result SetControlAttribute(string id, string attribute, object value)
        {
            System.Web.UI.Control control = FindControl(id) as System.Web.UI.Control;
            if (control != null && attribute.Equals("Visible", StringComparison.OrdinalIgnoreCase))
                control.Visible = Convert.ToBoolean(value);
            return Result.Success;
        }

        /// <summary>Opens the child applet with the arguments; its CloseModalView calls the callback.</summary>
        protected Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            Host.Open(moniker, callback, args ?? new object[0]);
            return Result.Success;
        }

        /// <summary>
        /// Closes this applet's modal window, back to the page under it as it was left, which then
        /// runs the method the value names; or closes this child applet and hands the values to
        /// its parent.
        /// </summary>
        protected Result CloseModalView(params object[] values)
        {
            if (_underModal.Count > 0)
            {
                var under = _underModal.Pop();
                ViewPagePath = under.Key;
                View = under.Value.Key;
                ViewControls.Clear();
                foreach (KeyValuePair<string, System.Web.UI.Control> control in under.Value.Value)
                    ViewControls[control.Key] = control.Value;
                System.Reflection.MethodInfo method = values.Length == 1 && values[0] is string
                    ? GetType().GetMethod((string)values[0], Type.EmptyTypes) : null;
                return method == null ? Result.Success : (Result)method.Invoke(this, null);
            }
            Host.Close(this);
            return ParentDelegate == null ? Result.Success : ParentDelegate(values);
        }

        protected T GetControlValueContaining<T>(string name)
        {
            return (T)GetControlValueContaining(name);
        }

        /// <summary>The default text when one is passed, else the id.</summary>
        protected string LoadLocalString(string id, params object[] defaults)
        {
            return defaults.Length > 0 && defaults[0] is string ? (string)defaults[0] : id;
        }

        /// <summary>Deletes the records of the rows the user deleted in the grid.</summary>
        protected Result DeleteGridRows(GridState gridState)
        {
            Result result = Result.Success;
            foreach (object key in gridState.DeletedKeys)
            {
                Component record = (Component)Activator.CreateInstance(((ComponentCollectionBase)gridState.Collection).ItemType);
                record.ComponentKey = (int)key;
                result += record.LoadByKey();
                result += record.Delete();
            }
            return result;
        }

        protected void OpenErrorBox(Exception exception)
        {
            Host.Messages.Add("Error: " + exception.Message);
        }

        /// <summary>Shows a message at a control ("grid!column" for a grid's column).</summary>
        protected Result SetValidationMessage(string control, string message)
        {
            Host.Messages.Add(string.Format("validation {0}: {1}", control, message));
            return Result.Success;
        }

        /// <summary>
        /// A box with buttons: the user's answer calls the callback, with the confirming button
        /// given here when the user confirms (OK, Yes), else with the button the user pressed.
        /// </summary>
        protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton confirm)
        {
            Host.Box = new MessageBox(message, type, callback, confirm);
            return Result.Success;
        }

        /// <summary>A Yes/No box, answered as the one above.</summary>
        protected Result OpenMessageBox(string message, EventDelegate callback, CmdShowMessageBox.MessageBoxButton confirm)
        {
            return OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.YesNo, callback, confirm);
        }

        /// <summary>Shows a result's message.</summary>
        protected Result OpenMessageBox(Result result)
        {
            return OpenMessageBox(result.ToString());
        }

        protected Result OpenMessageBox(string message)
        {
            Host.Messages.Add(message);
            return Result.Success;
        }

        /// <summary>A message with a title, shown over the given page.</summary>
        public static Result OpenMessageBox(string title, string message, Page page)
        {
            Host.Messages.Add(title + ": " + message);
            return Result.Success;
        }
    }

    /// <summary>An applet shown in the place of the page that opened it.</summary>
    public class ChildVisualApplet : VisualApplet
    {
    }
}
