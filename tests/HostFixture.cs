using System;
using System.Linq;
using Welririx.AssetManagement.Risk.Mgmt;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    /// <summary>Each test starts on an empty store with no screen open, with the module loaded.</summary>
    public abstract class HostTest : IDisposable
    {
        /// <summary>
        /// Prefix of every module component and screen name opened by the tests.
        /// </summary>
        protected const string Module = "Welririx.AssetManagement.Risk.Mgmt.";

        protected HostTest()
        {
            // Referencing a module type loads its assembly, so components named by string can be
            // created.
            typeof(RiskRating).ToString();
            // Each test starts with an empty store and no screen open.
            Store.Clear();
            Host.Reset();
        }

        public void Dispose()
        {
            // Resetting after the test leaves no screen open for the next one.
            Host.Reset();
        }

        /// <summary>Stores a formula for the event of that name, and the event when there is none.</summary>
        protected static FormulaHandler StoreFormula(string name, string signature, string expression = "1")
        {
            // The event is found by its name or added once, so several formulas can share it.
            FormulaEvent formulaEvent = new FormulaEvent { Name = signature };
            if (formulaEvent.LoadByID().IsNoDataFound)
                formulaEvent.Add();
            FormulaHandler formula = new FormulaHandler { HandlerDisplayName = name, Expression = expression };
            ((Component)formula.Event).ComponentKey = formulaEvent.FormulaEventKey;
            formula.Add();
            return formula;
        }

        protected static string Screen()
        {
            // Joins the screen description into one string so Contains can match any of its lines.
            return string.Join("\n", Host.Describe());
        }
    }
}
