// Stand-in for the Welririx platform: the web client's pages and controls. A page's declared
// control fields are created by the host; controls keep what the user typed, and a grid keeps
// its rows and the user's selection, deletions and additions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        public string HeaderTitle { get; set; }
    }

    public class InfoViewerPage : Page
    {
    }

    /// <summary>A control that holds a value the user typed or the applet set.</summary>
    public abstract class ValueControl : System.Web.UI.Control
    {
        public object Value { get; set; }
    }

    public class Button : ValueControl
    {
    }

    public class EditBox : ValueControl
    {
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
    }

    public class Grid : System.Web.UI.Control
    {
        private GridState _state;

        public GridState State
        {
            get { return _state ?? (_state = new GridState()); }
        }
    }

    /// <summary>The rows a grid shows, and what the user did to them.</summary>
    public class GridState
    {
        private readonly List<GridRow> _rows = new List<GridRow>();

        /// <summary>The collection the grid shows, when it shows one.</summary>
        public IComponentCollection Collection { get; set; }

        public ICollection DeletedKeys { get; private set; } = new List<object>();

        public IEnumerable<GridRow> Rows
        {
            get { return Collection == null ? _rows : Collection.Cast<Component>().Select(c => GridRow.Of(c)); }
        }

        /// <summary>Shows the collection anew and forgets what the user did.</summary>
        public Result Refresh(bool reload)
        {
            if (reload && Collection != null)
                Collection.Load();
            ((List<object>)DeletedKeys).Clear();
            return Result.Success;
        }

        public class GridCell
        {
            public GridCell(string name, object value)
            {
                Column = new GridColumn { Bind = name };
                Value = value;
            }

            public GridColumn Column { get; private set; }
            public object Value { get; private set; }
        }

        public class GridCellCollection : IEnumerable
        {
            private readonly List<GridCell> _cells = new List<GridCell>();

            public GridCell this[string name]
            {
                get { return _cells.FirstOrDefault(c => c.Column.Bind == name); }
            }

            internal void Add(string name, object value)
            {
                _cells.Add(new GridCell(name, value));
            }

            public IEnumerator GetEnumerator()
            {
                return _cells.GetEnumerator();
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

            /// <summary>The class-name prefix of the cells that repeat the others.</summary>
            internal string Prefix { get; private set; }

            /// <summary>The cells as the screen shows them.</summary>
            internal IEnumerable<string> Shown
            {
                get
                {
                    return Cells.Cast<GridCell>().Where(c => Prefix == null || !c.Column.Bind.StartsWith(Prefix))
                        .Select(c => c.Column.Bind + "=" + Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            /// <summary>A component's row: cells named by property, and by the class name and property.</summary>
            internal static GridRow Of(Component component)
            {
                GridRow row = new GridRow(component.ComponentKey);
                string prefix = row.Prefix = component.GetType().Name + ".";
                foreach (KeyValuePair<string, object> field in component.Write())
                {
                    ChildRef child = field.Value as ChildRef;
                    object value = child != null ? child.Key : field.Value;
                    string name = child != null ? field.Key + "." + child.Type.Name + "Key" : field.Key;
                    row.Cells.Add(name, value);
                    row.Cells.Add(prefix + name, value);
                }
                return row;
            }
        }
    }
}
