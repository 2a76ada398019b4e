// Stand-in for the Welririx platform: the host that opens applets, loads their views, carries
// the user's input to them and records what they show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    public static class Host
    {
        private static readonly List<VisualApplet> _applets = new List<VisualApplet>();

        /// <summary>The messages shown since the client last took them.</summary>
        public static readonly List<string> Messages = new List<string>();

        internal static readonly IUser User = new PlatformUser();

        /// <summary>The box waiting for the user's answer, if any.</summary>
        public static MessageBox Box { get; internal set; }

        /// <summary>The applet on top: the screen the user sees.</summary>
        public static VisualApplet Current
        {
            get { return _applets.LastOrDefault(); }
        }

        /// <summary>Closes every screen and forgets the messages.</summary>
        public static void Reset()
        {
            _applets.Clear();
            Messages.Clear();
            Box = null;
        }

        /// <summary>Opens the applet of the moniker with the caller's arguments.</summary>
        public static VisualApplet Open(string moniker, params object[] args)
        {
            return Open(moniker, null, args);
        }

        /// <summary>Opens an applet; a child one hands its CloseModalView values to the callback.</summary>
        internal static VisualApplet Open(string moniker, EventDelegate callback, object[] args)
        {
            Type type = Components.Find(moniker);
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
                throw new ArgumentException("No applet is registered as " + moniker);
            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
            applet.CompList = new ComponentList();
            applet.ParentDelegate = callback;
            _applets.Add(applet);
            Show(applet.SetDefaultValues());
            // The caller's arguments go to the InitView that takes them; the others are the popup's
            // settings (multi-select, title, size), and the applet gets InitView().
            bool taken = type.GetMethods().Any(m => m.Name == "InitView" && m.GetParameters().Length == args.Length);
            Show(Call(applet, "InitView", taken ? args : new object[0]));
            Show(applet.InitialLoad());
            applet.SaveStateSettings(false);
            return applet;
        }

        /// <summary>The user closes the screen (a client-side Close button).</summary>
        public static void Close()
        {
            Close(Current);
        }

        internal static void Close(VisualApplet applet)
        {
            applet.CleanUpStateSettings();
            _applets.Remove(applet);
        }

        /// <summary>The user presses a button: the public applet method it names is called.</summary>
        public static Result Press(string method, params object[] args)
        {
            VisualApplet applet = Current;
            Show(applet.RetrieveStateSettings());
            // The client posts the rows deleted in a grid bound to a child collection to that collection.
            foreach (Grid grid in applet.ViewControls.Values.OfType<Grid>().Where(g => g.Bound != null && !g.Bound.IsTopLevel))
            {
                grid.Bound.Remove(grid.State.DeletedKeys);
                ((List<object>)grid.State.DeletedKeys).Clear();
            }
            Result result = Show(Call(applet, method, args));
            applet.SaveStateSettings(false);
            return result;
        }

        /// <summary>The user answers the box with one of its buttons.</summary>
        public static Result Answer(string button)
        {
            MessageBox box = Box;
            if (box == null || !box.Buttons.Contains(button))
                throw new ArgumentException("No box offers " + button);
            Box = null;
            return Show(box.Callback(button == box.Buttons[0] ? (object)box.Confirm : button));
        }

        private static Result Show(Result result)
        {
            if (result != null && !result.IsSuccess)
                Messages.Add(result.ToString());
            return result;
        }

        /// <summary>Calls the public method of that name whose parameters take the arguments' types.</summary>
        private static Result Call(object target, string name, object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length)
                .OrderByDescending(m => m.GetParameters().Select((p, i) => args[i] != null && p.ParameterType == args[i].GetType()).Count(exact => exact))
                .FirstOrDefault();
            if (method == null)
                throw new MissingMethodException(target.GetType().Name, name);
            object[] values = method.GetParameters()
                .Select((p, i) => p.ParameterType.IsInstanceOfType(args[i]) || args[i] == null ? args[i] : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
                .ToArray();
            try
            {
                return (Result)method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Loads the view named by the page path's file name and creates its declared controls.</summary>
        internal static void LoadView(VisualApplet applet)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(applet.ViewPagePath);
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(System.Web.UI.Control).IsAssignableFrom(t));
            if (type == null)
                throw new ArgumentException("No view page " + applet.ViewPagePath);
            System.Web.UI.Control view = (System.Web.UI.Control)Activator.CreateInstance(type);
            applet.ViewControls.Clear();
            for (Type declaring = type; declaring.Assembly == type.Assembly; declaring = declaring.BaseType)
                foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType)))
                {
                    System.Web.UI.Control control = (System.Web.UI.Control)Activator.CreateInstance(field.FieldType);
                    control.ID = field.Name;
                    if (control is NavigationBar)
                        ((NavigationBar)control).ViewControls = applet.ViewControls;
                    field.SetValue(view, control);
                    applet.ViewControls[field.Name] = control;
                }
            typeof(System.Web.UI.Control).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { EventArgs.Empty });
            applet.View = view;
            List<GridColumn> columns = applet.ViewControls.Values.OfType<GridColumn>().ToList();
            columns.ForEach(c => c.Bind = c.ID.Substring(2));
            List<IComponent> components = ((ComponentList)applet.CompList).All.ToList();
            // A grid gX shows the collection of X (or named ...X or ...Xs, or else of items that
            // each have an X) of the applet's CompList, or of one of its components; loading the
            // page queries stored records anew.
            foreach (Grid grid in applet.ViewControls.Values.OfType<Grid>())
            {
                grid.Columns.AddRange(columns);
                List<ComponentCollectionBase> collections = components.OfType<ComponentCollectionBase>()
                    .Concat(components.OfType<Component>().SelectMany(c => c.Collections)).ToList();
                string shows = grid.ID.Substring(1);
                ComponentCollectionBase shown = collections.FirstOrDefault(c => c.ItemType.Name == shows
                        || c.Name != null && (c.Name + "/").Replace("s/", "/").EndsWith(shows.TrimEnd('s') + "/"))
                    ?? collections.FirstOrDefault(c => c.ItemType.GetProperty(shows) != null && typeof(IComponent).IsAssignableFrom(c.ItemType.GetProperty(shows).PropertyType));
                if (shown != null && shown.IsTopLevel && shown.IsLoaded)
                    shown.Reload();
                if (shown != null)
                    grid.State.Collection = grid.Bound = shown;
            }
            // A dropdown ddbX bound to a field X of the applet's loaded components shows its value.
            foreach (DropDownBox box in applet.ViewControls.Values.OfType<DropDownBox>())
            {
                PropertyInfo bound = null;
                Component source = components.OfType<Component>().Where(c => c.IsLoaded)
                    .FirstOrDefault(c => (bound = c.GetType().GetProperty(box.ID.Substring(3))) != null);
                if (source != null)
                    box.Value = Convert.ToString(bound.GetValue(source, null), CultureInfo.InvariantCulture);
            }
        }

        private static System.Web.UI.Control Control(string id)
        {
            System.Web.UI.Control control;
            if (Current == null || !Current.ViewControls.TryGetValue(id, out control))
                throw new ArgumentException("The screen has no control " + id);
            return control;
        }

        /// <summary>The user types into a control; in a dropdown, picks the item of that text (or value).</summary>
        public static void Type(string id, object value)
        {
            DropDownBox box = Control(id) as DropDownBox;
            DropDownItem item = box == null ? null : box.Items.FirstOrDefault(i => Equals(i.Text, value));
            ((ValueControl)Control(id)).Value = item == null ? value : item.Value;
        }

        /// <summary>A bound control sets a component's field: "RiskRating.Name" is Name of the CompList's RiskRating.</summary>
        public static void SetField(string path, string value)
        {
            string[] names = path.Split('.');
            object target = Current.CompList.GetByID(names[0]);
            if (target == null)
                throw new ArgumentException("The screen has no component " + names[0]);
            for (int i = 1; i < names.Length - 1; i++)
                target = target.GetType().GetProperty(names[i]).GetValue(target, null);
            PropertyInfo property = target.GetType().GetProperty(names[names.Length - 1]);
            if (property == null)
                throw new ArgumentException(names[0] + " has no field " + path);
            Type type = property.PropertyType;
            object converted = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(target, converted, null);
        }

        /// <summary>The rows of a grid on the screen.</summary>
        public static IEnumerable<GridState.GridRow> Rows(string gridId)
        {
            return ((Grid)Control(gridId)).State.Rows;
        }

        /// <summary>The user deletes the grid's rows that match.</summary>
        public static void DeleteRows(string gridId, Func<GridState.GridRow, bool> match)
        {
            GridState state = ((Grid)Control(gridId)).State;
            foreach (GridState.GridRow row in state.Rows.Where(match).ToList())
                ((List<object>)state.DeletedKeys).Add(row.Key);
        }

        /// <summary>The user selects the grid's rows that match.</summary>
        public static void SelectRows(string gridId, Func<GridState.GridRow, bool> match)
        {
            GridState state = ((Grid)Control(gridId)).State;
            state.SelectedRows.Clear();
            state.SelectedRows.AddRange(state.Rows.Where(match));
        }

        /// <summary>The user types the grid's new row (which replaces one not accepted yet).</summary>
        public static void AddRow(string gridId, IDictionary<string, string> cells)
        {
            GridState state = ((Grid)Control(gridId)).State;
            // The new row has a cell for each field of the grid's records, blank until typed.
            ComponentCollectionBase records = state.Collection as ComponentCollectionBase;
            GridState.GridRow row = new GridState.GridRow(null);
            IEnumerable<string> fields = records == null ? new string[0]
                : GridState.GridRow.Of((Component)Activator.CreateInstance(records.ItemType)).Cells.Cast<GridState.GridCell>().Select(c => c.Column.Bind);
            foreach (string field in fields.Concat(cells.Keys).Distinct())
                row.Cells.Add(field, cells.ContainsKey(field) ? cells[field] : string.Empty).Shown = true;
            state.AddedRows.Clear();
            state.AddedRows.Add(row);
        }

        /// <summary>The user edits the cells of the grid's row that matches.</summary>
        public static void UpdateRow(string gridId, Func<GridState.GridRow, bool> match, IDictionary<string, string> cells)
        {
            GridState state = ((Grid)Control(gridId)).State;
            GridState.GridRow row = state.Rows.First(match);
            foreach (KeyValuePair<string, string> cell in cells)
                row.Cells[cell.Key].Value = cell.Value;
            state.UpdatedRows.Clear();
            state.UpdatedRows.Add(row);
        }

        /// <summary>The stored records of a component, as the database shows them.</summary>
        public static IEnumerable<string> Records(string moniker)
        {
            ComponentCollectionBase records = (ComponentCollectionBase)Activator.CreateInstance(
                typeof(ComponentCollection<>).MakeGenericType(Components.Find(moniker)));
            records.Load();
            return records.Cast<Component>().Select(r => "  " + string.Join("; ", GridState.GridRow.Of(r).Shown));
        }

        /// <summary>What the screen shows: the view, its controls and grids, and the messages.</summary>
        public static IEnumerable<string> Describe()
        {
            List<string> lines = new List<string>();
            VisualApplet applet = Current;
            if (applet == null)
                lines.Add("(no screen open)");
            else
            {
                Page page = applet.View as Page;
                lines.Add(string.Format("[{0}] {1}{2}", applet.GetType().Name, applet.ViewPagePath,
                    page != null && page.HeaderTitle != null ? " \"" + page.HeaderTitle + "\"" : string.Empty));
                // The fields of the screen's components, which its bound controls show.
                foreach (KeyValuePair<string, IComponent> entry in ((ComponentList)applet.CompList).Entries.Where(e => e.Value is Component))
                    lines.Add(string.Format("  {0}: {1}", entry.Key, string.Join("; ", GridState.GridRow.Of((Component)entry.Value).Shown)));
                foreach (ValueControl input in applet.ViewControls.Values.OfType<ValueControl>().Where(c => c.Value != null && c.Visible))
                    lines.Add(string.Format("  {0} = {1}{2}", input.ID, input.Value, input.Enabled ? string.Empty : " (read-only)"));
                foreach (DropDownBox box in applet.ViewControls.Values.OfType<DropDownBox>().Where(c => c.Items.Count > 0))
                    lines.Add(string.Format("  {0} offers {1}", box.ID, string.Join(", ", box.Items.Select(i => i.Text + "=" + i.Value))));
                foreach (Grid grid in applet.ViewControls.Values.OfType<Grid>())
                {
                    List<GridState.GridRow> rows = grid.State.Rows.ToList();
                    lines.Add(string.Format("  grid {0}: {1} row(s)", grid.ID, rows.Count));
                    foreach (GridColumn column in grid.Columns.Where(c => c.DisplayName != null))
                        lines.Add(string.Format("  column {0}: {1}", column.ID.Substring(2), column.DisplayName));
                    foreach (GridState.GridRow row in rows)
                        lines.Add((grid.State.SelectedRows.Any(r => Equals(r.Key, row.Key)) ? "  * " : "    ") + string.Join("; ", row.Shown));
                }
            }
            lines.AddRange(Messages.Select(m => "  message: " + m));
            if (Box != null)
                lines.Add(string.Format("  box: {0} [{1}]", Box.Text, string.Join("/", Box.Buttons)));
            Messages.Clear();
            return lines;
        }
    }
}
