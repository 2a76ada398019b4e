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
