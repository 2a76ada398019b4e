// Stand-in for the Welririx platform: the event maintenance's formulas, and the popup that picks one.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core
{
    /// <summary>An event of a business object ("MitigationFormula" of Mitigation), which handlers handle.</summary>
    public interface IEvent : IComponent
    {
        string Name { get; set; }
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
    }

    public interface IEventHandler : IComponent
    {
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        int PrimaryKey { set; }
        IEvent Event { get; }

        /// <summary>The formula's value for a record, whose numeric fields are its variables.</summary>
        double Evaluate(object record);
    }

    public class FormulaEvent : Component, IEvent
    {
        public int FormulaEventKey { get; set; }
        public string Name { get; set; }
        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
    }

    /// <summary>
    /// An event handler of the platform's event maintenance, here a formula: an arithmetic
    /// expression over an asset's fields, for one event ("CoFTypeFormula", ...).
    /// Created by the moniker "Welririx.Core.EventHandler"; found by its display name.
    /// </summary>
    public class FormulaHandler : Component, IEventHandler
    {
        protected override string KeyName
        {
            get { return "HandlerKey"; }
        }

        protected override string IDName
        {
            get { return "HandlerDisplayName"; }
        }

        public int HandlerKey { get; set; }
        public string HandlerDisplayName { get; set; }
        public string Expression { get; set; }
        public IEvent Event { get; private set; } = new FormulaEvent();

        public int PrimaryKey
        {
            set { HandlerKey = value; }
        }

        /// <summary>
        /// Computes the expression with System.Data's expression evaluator, the record's numeric
        /// fields as its variables; a name that is not one of them fails (FormulaException).
        /// </summary>
        public double Evaluate(object record)
        {
            try
            {
                System.Data.DataTable table = new System.Data.DataTable();
                System.Collections.Generic.List<System.Reflection.PropertyInfo> fields = record.GetType().GetProperties()
                    .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(double) || p.PropertyType == typeof(int))).ToList();
                foreach (System.Reflection.PropertyInfo field in fields)
                    table.Columns.Add(field.Name, typeof(double));
                table.Columns.Add("Value", typeof(double), Expression);
                System.Data.DataRow row = table.NewRow();
                foreach (System.Reflection.PropertyInfo field in fields)
                    row[field.Name] = System.Convert.ToDouble(field.GetValue(record, null));
                table.Rows.Add(row);
                return System.Convert.ToDouble(row["Value"]);
            }
            catch (System.Exception e)
            {
                throw new FormulaException(HandlerDisplayName + ": " + e.Message);
            }
        }
    }
}

namespace Welririx.Core
{
    /// <summary>A formula that can't be computed for a record.</summary>
    public class FormulaException : System.Exception
    {
        public FormulaException(string message)
            : base(message)
        {
        }
    }
}

namespace Welririx.EventMaintenance
{
    /// <summary>Lists the formulas of one event (the method signature); the picked one's key and name go back.</summary>
    public class FormulaPopupApplet : VisualApplet
    {
        private const string _FORMULAS = "FormulaHandlerCollection";

        protected internal override Result SetDefaultValues()
        {
            CompList.Add(new ComponentCollection<FormulaHandler>(), _FORMULAS);
            return Result.Success;
        }

        public Result InitView(bool popup, string businessObject, string signature, int key, string title, int left, int top, int flags)
        {
            DBOperativeCollection operatives = new DBOperativeCollection();
            operatives.Add(new IDOperativeByCommonID(null, "Event.Name", ComparisonOperator.Equal, signature));
            Result result = ((IComponentCollection)CompList.GetByID(_FORMULAS)).Load(operatives);
            return result + SetViewPage("/EventMaintenance/FormulaPopup.aspx");
        }

        public Result OnSelect()
        {
            GridState formulas = (GridState)GetControlValue("gFormulaHandler");
            if (formulas.SelectedRows.Count == 0)
                return OpenMessageBox("Select a formula.");
            GridState.GridRow row = formulas.SelectedRows[0];
            return CloseModalView(row.Key, row.Cells["HandlerDisplayName"].Value);
        }
    }

    public class FormulaPopup : Page
    {
        protected Grid gFormulaHandler;
    }
}
