// Stand-in for the Welririx platform: the kinds of applet, the message box and the user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Core
{
    /// <summary>The signed-in user.</summary>
    public interface IUser
    {
        object UserInfo { get; }
        Prefs.UserPreferences Preferences { get; }
    }

    /// <summary>The user this client signs in as; a component, as the platform's users are.</summary>
    internal class PlatformUser : Component, IUser
    {
        public override object UserInfo
        {
            get { return "risk.manager"; }
        }

        public Prefs.UserPreferences Preferences { get; } = new Prefs.UserPreferences();
    }
}

namespace Welririx.Core.Prefs
{
    /// <summary>A setting of the user's, by product, section and name.</summary>
    public class UserPreference : Component
    {
        public int UserPreferenceKey { get; set; }
        public string Product { get; set; }
        public string Section { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The user's stored settings.</summary>
    public class UserPreferences
    {
        /// <summary>The value of the setting; none when it is not set.</summary>
        public object Get(string product, string section, string name)
        {
            ComponentCollection<UserPreference> all = new ComponentCollection<UserPreference>();
            all.Load();
            UserPreference found = all.Cast<UserPreference>()
                .FirstOrDefault(p => p.Product == product && p.Section == section && p.Name == name);
            return found == null ? null : found.Value;
        }
    }
}

namespace Welririx.UI.Web
{
    /// <summary>A box with buttons waiting for the user's answer.</summary>
    public class MessageBox
    {
        internal MessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton confirm)
        {
            Text = text;
            Buttons = type == CmdShowMessageBox.MessageBoxType.YesNo ? new[] { "Yes", "No" } : new[] { "OK", "Cancel" };
            Callback = callback;
            Confirm = confirm;
        }

        public string Text { get; private set; }
        public string[] Buttons { get; private set; }
        internal EventDelegate Callback { get; private set; }
        internal CmdShowMessageBox.MessageBoxButton Confirm { get; private set; }
    }

    /// <summary>A viewer of one record, which can move to the next or previous stored one.</summary>
    public class InfoViewerApplet : VisualApplet
    {
        private string _componentId;

        protected Result InitInfoViewer(int key, string componentId)
        {
            _componentId = componentId;
            return Result.Success;
        }

        protected Result OpenWindow(string page, int width, int height)
        {
            return SetViewPage(page);
        }

        public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            return Move(1);
        }

        public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            return Move(-1);
        }

        /// <summary>Puts the viewer in edit mode: here every viewer is editable.</summary>
        public virtual Result InfoEditButtonClicked(string editID)
        {
            return Result.Success;
        }

        /// <summary>Loads the stored record after (or before) the one shown; at the end it stays.</summary>
        private Result Move(int step)
        {
            Component shown = (Component)CompList.GetByID(_componentId);
            IEnumerable<int> keys = Store.Table(shown.GetType()).Keys;
            int key = step > 0 ? keys.Where(k => k > shown.ComponentKey).DefaultIfEmpty(0).Min()
                               : keys.Where(k => k < shown.ComponentKey).DefaultIfEmpty(0).Max();
            if (key == 0)
                return Result.Success;
            shown.ComponentKey = key;
            Result result = shown.LoadByKey();
            Host.LoadView(this);
            return result;
        }

        /// <summary>Saves the viewer's component, the one InitInfoViewer names, with its children, when it changed.</summary>
        protected Result DefaultUpdateRule()
        {
            Component shown = (Component)CompList.GetByID(_componentId);
            return shown.IsLoaded && shown.IsDirty() ? shown.Update() : Result.Success;
        }
    }
}

namespace Welririx.Search
{
    /// <summary>A lookup: its grid gX shows the stored records of component X that match the search fields.</summary>
    public class SearchApplet : VisualApplet
    {
        private static readonly Regex Prefix = new Regex("^(?:EB|[a-z]+)(?=[A-Z])");

        public Result InitView(bool popup, string page)
        {
            return SetViewPage(page);
        }

        public Result InitView(bool popup, bool multiSelect, string page)
        {
            return SetViewPage(page);
        }

        /// <summary>
        /// Filters by the fields the user filled: a field maps to the record's property of its
        /// name without its prefix (EBDescription: Description; the one named after the component:
        /// Name), else to a child's (ddbAssetType: Asset.AssetType; EBAssetID: Asset.ID); a child
        /// is matched by its key from a dropdown, by its ID (its name) when typed. Text matches
        /// where it is contained, other values where equal, and a dropdown's "1" is no choice.
        /// </summary>
        public virtual Result PerformSearch()
        {
            return PerformSearch(new DBOperativeCollection(), false);
        }

        /// <summary>Searches by the search fields and the given operatives.</summary>
        public Result PerformSearch(DBOperativeCollection operatives, bool append)
        {
            foreach (Grid grid in ViewControls.Values.OfType<Grid>())
            {
                Type type = Components.FindClass(grid.ID.Substring(1));
                if (type == null)
                    continue;
                DBOperativeCollection all = new DBOperativeCollection();
                all.AddRange(operatives);
                foreach (ValueControl field in ViewControls.Values.OfType<ValueControl>().Where(f => !(f is Button)))
                {
                    string value = Convert.ToString(field.Value);
                    bool chosen = field is DropDownBox;
                    string path = FieldPath(type, Prefix.Replace(field.ID, string.Empty), chosen);
                    if (path == null || string.IsNullOrEmpty(value) || (chosen && value == "1"))
                        continue;
                    bool text = !chosen && LeafType(type, path) == typeof(string);
                    all.Add(new IDOperativeByCommonID(null, path, text ? ComparisonOperator.Contains : ComparisonOperator.Equal, value));
                }
                Show(grid, type, all);
            }
            return Result.Success;
        }

        /// <summary>Searches the grid's records by the given operatives only.</summary>
        public Result PerformSearchUsingWhereOps(DBOperativeCollection operatives)
        {
            foreach (Grid grid in ViewControls.Values.OfType<Grid>().Where(g => Components.FindClass(g.ID.Substring(1)) != null))
                Show(grid, Components.FindClass(grid.ID.Substring(1)), operatives);
            return Result.Success;
        }

        private static void Show(Grid grid, Type type, DBOperativeCollection operatives)
        {
            ComponentCollectionBase results = (ComponentCollectionBase)Activator.CreateInstance(typeof(ComponentCollection<>).MakeGenericType(type));
            results.Load(operatives);
            grid.State.Collection = results;
        }

        /// <summary>
        /// The path a search field searches, ending at a child's key (a dropdown holds keys or
        /// values, not text) or ID; none when it maps to nothing.
        /// </summary>
        private static string FieldPath(Type type, string name, bool byKey)
        {
            // The lookups' expiry-date field searches the records' expiry date.
            name = name == "ExpiryDate" ? "ExpireDate" : name;
            Component record = (Component)Activator.CreateInstance(type);
            string path = name == type.Name ? "Name" : type.GetProperty(name) != null ? name : null;
            foreach (KeyValuePair<string, Component> child in record.Children.Where(c => path == null))
            {
                Type childType = child.Value.GetType();
                if (childType.GetProperty(name) != null)
                    path = child.Key + "." + name;
                else if (name.StartsWith(child.Key) && name.Length > child.Key.Length && childType.GetProperty(name.Substring(child.Key.Length)) != null)
                    path = child.Key + "." + name.Substring(child.Key.Length);
            }
            Component found = path == null ? null : IDOperativeByCommonID.Values(record, path).FirstOrDefault() as Component;
            if (found == null)
                return path == null || byKey && LeafType(type, path) == typeof(string) ? null : path;
            return path + "." + (byKey ? found.KeyField : found.ID);
        }

        private static Type LeafType(Type type, string path)
        {
            return path.Split('.').Aggregate(type, (t, n) => t == null || t.GetProperty(n) == null ? null : t.GetProperty(n).PropertyType);
        }

        /// <summary>Opens the platform's viewer of a record.</summary>
        protected Result OpenInfoViewer(string moniker, int key, string page)
        {
            Host.Open(typeof(RecordViewerApplet).FullName, moniker, key);
            return Result.Success;
        }

        /// <summary>The popup search's Select: the picked row's grid state and cell go back to the caller.</summary>
        public Result PopupSelect()
        {
            GridState picked = ViewControls.Values.OfType<Grid>().Select(g => g.State).FirstOrDefault(g => g.SelectedRows.Count > 0);
            if (picked == null)
                return OpenMessageBox("Select a row.");
            GridState.GridCell cell = PopupColumn == null ? null : picked.SelectedRows[0].Cells[PopupColumn];
            return CloseModalView(picked, cell == null ? null : cell.Value);
        }

        /// <summary>Empties the search fields and the results.</summary>
        public virtual Result ClearForm()
        {
            foreach (ValueControl field in ViewControls.Values.OfType<ValueControl>())
                field.Value = field is DropDownBox ? ((DropDownBox)field).DefaultValue : null;
            foreach (Grid grid in ViewControls.Values.OfType<Grid>())
                grid.State.Collection = null;
            return Result.Success;
        }
    }
}

namespace Welririx.UI.Web
{
    /// <summary>A plain picker over the stored records of one component; the picked row's grid state goes back.</summary>
    public class PopupSearchApplet : Welririx.Search.SearchApplet
    {
        public Result InitView(string moniker, string column)
        {
            Result result = SetViewPage("/Search/PopupSearch.ascx");
            ComponentCollectionBase records = (ComponentCollectionBase)Activator.CreateInstance(
                typeof(ComponentCollection<>).MakeGenericType(Components.Find(moniker)));
            result += records.Load();
            GridState results = FindControl<Grid>("gResults").State;
            results.Collection = records;
            // The column names the component's class, then the path of the cell ("Failure.Failure").
            results.Column = column.Substring(column.IndexOf('.') + 1);
            return result;
        }

        public virtual Result OnSelect()
        {
            return PopupSelect();
        }
    }

    /// <summary>A picker over one component's records that hands back the picked record's key.</summary>
    public abstract class KeyPopupApplet : PopupSearchApplet
    {
        protected abstract string Moniker { get; }

        public override Result InitView()
        {
            return InitView(Moniker, "Code");
        }

        public override Result OnSelect()
        {
            GridState records = (GridState)GetControlValue("gResults");
            return records.SelectedKey == null ? OpenMessageBox("Select a row.") : CloseModalView(records.SelectedKey);
        }
    }

    public class PopupSearch : System.Web.UI.UserControl
    {
        protected Grid gResults;
    }
}

namespace Welririx.UI.Web
{
    /// <summary>The platform's plain viewer of one stored record of any component.</summary>
    public class RecordViewerApplet : InfoViewerApplet
    {
        public Result InitView(string moniker, int key)
        {
            Component record = (Component)Components.Create(moniker);
            record.ComponentKey = key;
            CompList.Add(record, Components.Find(moniker).Name);
            InitInfoViewer(key, Components.Find(moniker).Name);
            return record.LoadByKey() + SetViewPage("/InfoViewer/RecordViewer.aspx");
        }
    }

    public class RecordViewer : InfoViewerPage
    {
    }
}
