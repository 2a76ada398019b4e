// Stand-in for the Welririx platform: the web client's pages and controls. A page's declared
// control fields are created by the host; controls keep what the user typed, and a grid keeps
// its rows and the user's selection, deletions and additions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        public string HeaderTitle { get; set; }

        /// <summary>The file name of the page.</summary>
        public string ViewPage { get; internal set; }

        /// <summary>The controls the page's commands run on.</summary>
        internal IDictionary<string, System.Web.UI.Control> Commanded { get; set; }

        public Result AddCommand(Command command)
        {
            command.Run(Commanded);
            return Result.Success;
        }
    }

    public class InfoViewerPage : Page
    {
    }

    /// <summary>A control that holds a value the user typed or the applet set.</summary>
    public abstract class ValueControl : System.Web.UI.Control
    {
        public ValueControl()
        {
            Enabled = true;
        }

        public object Value { get; set; }

        public bool Enabled { get; set; }
    }

    public class Button : ValueControl
    {
    }

    public class EditBox : ValueControl
    {
    }

    /// <summary>A dropdown: its value is the chosen item's value ("1" is no choice).</summary>
    public class DropDownBox : ValueControl
    {
        public DropDownBox()
        {
            Items = new DropDownItemCollection();
        }

        public DropDownItemCollection Items { get; private set; }

        /// <summary>The value chosen until the user chooses one, and again when the form is cleared.</summary>
        public string DefaultValue
        {
            get { return _default; }
            set
            {
                _default = value;
                if (Value == null)
                    Value = value;
            }
        }

        private string _default;
    }

    public class DropDownItem
    {
        public DropDownItem(string text, string value, string image)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }
        public string Value { get; private set; }
    }

    public class DropDownItemCollection : List<DropDownItem>
    {
    }

    /// <summary>A command the page runs on its controls in the browser.</summary>
    public abstract class Command
    {
        internal abstract void Run(IDictionary<string, System.Web.UI.Control> controls);
    }

    /// <summary>Shows or hides a control ("Visible"); the client has no other attribute.</summary>
    public class CmdSetControlAttribute : Command
    {
        private readonly string _id;
        private readonly string _attribute;
        private readonly object _value;

        public CmdSetControlAttribute(string id, string attribute, object value)
        {
            _id = id;
            _attribute = attribute;
            _value = value;
        }

        internal override void Run(IDictionary<string, System.Web.UI.Control> controls)
        {
            System.Web.UI.Control control;
            if (_attribute.Equals("Visible", StringComparison.OrdinalIgnoreCase) && controls.TryGetValue(_id, out control))
                control.Visible = Convert.ToBoolean(_value);
        }
    }

    public class CmdClearDropDownBox : Command
    {
        private readonly string _id;

        public CmdClearDropDownBox(string id)
        {
            _id = id;
        }

        internal override void Run(IDictionary<string, System.Web.UI.Control> controls)
        {
            System.Web.UI.Control box;
            if (controls.TryGetValue(_id, out box))
                ((DropDownBox)box).Items.Clear();
        }
    }

    public class CmdAddDropDownSelection : Command
    {
        private readonly string _id;
        private readonly string _text;
        private readonly string _value;

        public CmdAddDropDownSelection(string id, string text, string value)
        {
            _id = id;
            _text = text;
            _value = value;
        }

        internal override void Run(IDictionary<string, System.Web.UI.Control> controls)
        {
            System.Web.UI.Control box;
            if (controls.TryGetValue(_id, out box))
                ((DropDownBox)box).Items.Add(new DropDownItem(_text, _value, string.Empty));
        }
    }

    public class MenuCommand : System.Web.UI.Control
    {
    }

    public class Label : ValueControl
    {
    }

    public class CmdShowMessageBox
    {
        public enum MessageBoxType { OKCancel, OkCancel, YesNo }

        public enum MessageBoxButton { OK, Cancel, Yes, YesButton }
    }

    public class GroupArea : System.Web.UI.Control
    {
    }

    public class GroupBox : System.Web.UI.Control
    {
    }

    public class SearchGridLayout : System.Web.UI.Control
    {
    }

    public class NavigationBar : System.Web.UI.Control
    {
        internal IDictionary<string, System.Web.UI.Control> ViewControls { get; set; }

        /// <summary>Finds the buttons of its view.</summary>
        public override System.Web.UI.Control FindControl(string id)
        {
            System.Web.UI.Control control;
            return ViewControls != null && ViewControls.TryGetValue(id, out control) ? control : null;
        }
    }

    public class GridColumn : System.Web.UI.Control
    {
        public string Bind { get; set; }

        /// <summary>The viewer a cell of the column opens.</summary>
        public string Zoom { get; set; }

        public DataType DataType { get; set; }

        /// <summary>The column's heading.</summary>
        public string DisplayName { get; set; }
    }

    public enum DataType
    {
        Text
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }

    public class Grid : System.Web.UI.Control
    {
        private GridState _state;

        public Grid()
        {
            Columns = new GridColumnCollection();
        }

        public GridState State
        {
            get { return _state ?? (_state = new GridState()); }
        }

        /// <summary>The state of a grid that was bound or filled; none before.</summary>
        internal GridState ShownState
        {
            get { return _state; }
        }

        public GridColumnCollection Columns { get; private set; }

        /// <summary>The collection the page binds the grid to (objectDataSource), whatever rows it shows.</summary>
        internal ComponentCollectionBase Bound { get; set; }

        public bool MultiSelect { get; set; }

        public bool CanAdd
        {
            set { State.CanAdd = value; }
        }

        public bool CanDelete
        {
            set { State.CanDelete = value; }
        }

        public bool CanEdit
        {
            set { State.CanEdit = value; }
        }

        public Result AddData(DataTable data, bool append = false)
        {
            return State.AddData(data, append);
        }
    }

    /// <summary>The rows a grid shows, and what the user did to them.</summary>
    public class GridState
    {
        private readonly List<GridRow> _rows = new List<GridRow>();

        /// <summary>The collection the grid shows, when it shows one.</summary>
        public IComponentCollection Collection { get; set; }

        public ICollection DeletedKeys { get; private set; } = new List<object>();
        public GridRowCollection SelectedRows { get; private set; } = new GridRowCollection();
        public GridRowCollection AddedRows { get; private set; } = new GridRowCollection();
        public GridRowCollection UpdatedRows { get; private set; } = new GridRowCollection();

        public bool CanAdd { get; set; }
        public bool CanDelete { get; set; }
        public bool CanEdit { get; set; }

        /// <summary>A cell the rows show besides their own fields (a picker's column).</summary>
        internal string Column { get; set; }

        public object SelectedKey
        {
            get { return SelectedRows.Count > 0 ? SelectedRows[0].Key : null; }
        }

        public IEnumerable<GridRow> Rows
        {
            get
            {
                string owner = Collection == null ? null : ((ComponentCollectionBase)Collection).OwnerProperty;
                return Collection == null ? _rows : Collection.Cast<Component>().Select(c => GridRow.Of(c, owner, Column));
            }
        }

        /// <summary>Shows the rows of a table: a cell a column (gcName is Name), the first one the key.</summary>
        public Result AddData(DataTable data, bool append = false)
        {
            if (!append)
                ClearData();
            foreach (DataRow source in data.Rows)
            {
                GridRow row = new GridRow(source[0]);
                foreach (DataColumn column in data.Columns)
                    row.Cells.Add(column.ColumnName.StartsWith("gc") ? column.ColumnName.Substring(2) : column.ColumnName, source[column]).Shown = true;
                _rows.Add(row);
            }
            return Result.Success;
        }

        public Result ClearData()
        {
            Collection = null;
            _rows.Clear();
            return Result.Success;
        }

        public Result AcceptEdits()
        {
            AddedRows.Clear();
            UpdatedRows.Clear();
            return Result.Success;
        }

        /// <summary>Shows the rows anew (stored records queried again) and forgets what the user did.</summary>
        public Result Refresh(bool reload)
        {
            ComponentCollectionBase collection = Collection as ComponentCollectionBase;
            if (reload && collection != null && collection.IsTopLevel)
                collection.Reload();
            ((List<object>)DeletedKeys).Clear();
            SelectedRows.Clear();
            return AcceptEdits();
        }

        public class GridCell
        {
            public GridCell(string name, object value)
            {
                Column = new GridColumn { Bind = name };
                Value = value;
            }

            public GridColumn Column { get; private set; }
            public object Value { get; internal set; }

            /// <summary>Whether it is a column of the row, not a key or field found only by name.</summary>
            internal bool Shown { get; set; }
        }

        /// <summary>A row's cells: enumerated as its columns, all found by name.</summary>
        public class GridCellCollection : IEnumerable
        {
            private readonly List<GridCell> _cells = new List<GridCell>();

            public GridCell this[string name]
            {
                get { return _cells.FirstOrDefault(c => c.Column.Bind == name); }
            }

            /// <summary>The cell of the column whose internal id (its field) is given.</summary>
            public GridCell GetByInternalColumnID(string id)
            {
                return this[id];
            }

            internal GridCell Add(string name, object value)
            {
                GridCell cell = new GridCell(name, value);
                _cells.Add(cell);
                return cell;
            }

            public IEnumerator GetEnumerator()
            {
                return _cells.Where(c => c.Shown).GetEnumerator();
            }
        }

        public class GridRow
        {
            public GridRow(object key)
            {
                Key = key;
                Cells = new GridCellCollection();
            }

            public object Key { get; private set; }
            public GridCellCollection Cells { get; private set; }

            /// <summary>The cells as the screen shows them.</summary>
            internal IEnumerable<string> Shown
            {
                get
                {
                    return Cells.Cast<GridCell>()
                        .Select(c => c.Column.Bind + "=" + Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            /// <summary>
            /// A component's row: its own fields are its columns; its children's keys ("CoFType.CoFTypeKey"),
            /// its fields again by class name ("CoFType.Name") and its children's fields
            /// ("CoFType.Name") are cells found by name, a child's ID (its name; not its owner's) shown too.
            /// </summary>
            internal static GridRow Of(Component component, string owner = null, string column = null)
            {
                GridRow row = new GridRow(component.ComponentKey);
                foreach (KeyValuePair<string, object> field in component.Write())
                {
                    ChildRef child = field.Value as ChildRef;
                    object value = child != null ? child.Key : field.Value;
                    string name = child != null ? field.Key + "." + child.Type.Name + "Key" : field.Key;
                    row.Cells.Add(name, value).Shown = child == null;
                    row.Cells.Add(component.GetType().Name + "." + name, value);
                }
                // A child shows the stored record its key refers to, as the grid's data source would.
                foreach (KeyValuePair<string, Component> child in component.Children.Where(c => c.Value.ComponentKey > 0))
                {
                    Dictionary<string, object> record = Store.Get(child.Value.GetType(), child.Value.ComponentKey) ?? child.Value.Write();
                    foreach (KeyValuePair<string, object> field in record.Where(f => !(f.Value is ChildRef) && row.Cells[child.Key + "." + f.Key] == null))
                        row.Cells.Add(child.Key + "." + field.Key, field.Value).Shown = field.Key == child.Value.ID && child.Key != owner;
                }
                if (column != null && row.Cells[column] != null)
                    row.Cells[column].Shown = true;
                return row;
            }
        }

        public class GridRowCollection : List<GridRow>
        {
        }
    }
}
