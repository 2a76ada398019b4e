/*
 * Tests the cost-of-failure type screens, covering items rated by range, formula types, name and
 * item validation, the default item, editing and lookup deletion. StartRatedType leaves a create
 * screen filled in but unsaved, so each test decides when to press save or adds more rows first.
 * Stored builds the component by its module-qualified name and loads it by Name, returning null
 * when it is absent.
 */
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    public class CoFTypeTests : HostTest
    {
        /// <summary>
        /// Builds the grid row values for one item: the keys Name and Value are the grid column
        /// names.
        /// </summary>
        private static Dictionary<string, string> Item(string name, string value)
        {
            return new Dictionary<string, string> { { "Name", name }, { "Value", value } };
        }

        /// <summary>
        /// Sets DefaultValue 2 and the Range method, then adds Minor at 1 and Moderate at 2. Each
        /// row is committed with OnAddCoFItem before the next one is added. The screen is not
        /// saved.
        /// </summary>
        private static void StartRatedType(string name)
        {
            Host.Open(Module + "CoFTypeCreateApplet");
            Host.SetField("CoFType.Name", name);
            Host.SetField("CoFType.DefaultValue", "2");
            Host.Type("ddbMethod", "Range");
            foreach (var item in new[] { Item("Minor", "1"), Item("Moderate", "2") })
            {
                Host.AddRow("gCoFTypeItem", item);
                Host.Press("OnAddCoFItem");
            }
        }

        private static ICoFType Stored(string name)
        {
            ICoFType type = (ICoFType)Components.Create(Module + "CoFType");
            type.Name = name;
            // A null result lets the lookup test show that the type is gone after the confirmed
            // delete.
            return type.LoadByID().IsNoDataFound ? null : type;
        }

        [Fact]
        public void RatedTypeIsSavedWithItsItems()
        {
            StartRatedType("Service disruption");
            Host.Press("OnSaveCoFType");

            ICoFType stored = Stored("Service disruption");
            Assert.Equal(RiskCoFTypeMethod.Range, stored.Method);
            Assert.Equal(new[] { "Minor", "Moderate" }, stored.CoFTypeItems.Cast<ICoFTypeItem>().Select(i => i.Name));
            Assert.Contains("CoFTypeSaved", Screen());
        }

        [Fact]
        public void AnEmptyOrTakenNameIsRefused()
        {
            StartRatedType("Service disruption");
            Host.Press("OnSaveCoFType");
            // A new create screen with an empty name is refused with "Name is required". The same
            // screen is then given the taken name and refused again. Assert.Single proves that
            // neither refused save added a record.
            StartRatedType("");
            Host.Press("OnSaveCoFType");
            Assert.Contains("message: Name is required", Screen());
            Host.SetField("CoFType.Name", "Service disruption");
            Host.Press("OnSaveCoFType");

            Assert.Contains("message: Name Service disruption is already used", Screen());
            Assert.Single(Host.Records(Module + "CoFType"));
        }

        [Theory]
        [InlineData("Minor", "9", "gCoFTypeItem!gcName: DuplicateEntryFound")]
        [InlineData("Major", "1", "gCoFTypeItem!gcValue: DuplicateValueFound")]
        public void ItemWithTakenNameOrValueIsRefused(string name, string value, string message)
        {
            StartRatedType("Service disruption");
            Host.AddRow("gCoFTypeItem", Item(name, value));
            Host.Press("OnAddCoFItem");

            Assert.Contains(message, Screen());
            Assert.Equal(2, Host.Rows("gCoFTypeItem").Count());
        }

        [Fact]
        public void FormulaTypeTakesThePickedFormula()
        {
            FormulaHandler formula = StoreFormula("Repair cost", "CoFTypeFormula");
            Host.Open(Module + "CoFTypeCreateApplet");
            Host.SetField("CoFType.Name", "Repair");
            Host.Type("ddbMethod", "Formula");
            Host.Press("OnFormulaSelect");
            Host.SelectRows("gFormulaHandler", r => (string)r.Cells["HandlerDisplayName"].Value == "Repair cost");
            Host.Press("OnSelect");
            Host.Press("OnSaveCoFType");

            ICoFType stored = Stored("Repair");
            Assert.Equal(RiskCoFTypeMethod.Formula, stored.Method);
            Assert.Equal(formula.HandlerKey, stored.Formula.HandlerKey);
        }

        [Fact]
        public void FormulaTypedByNameIsFoundOrReported()
        {
            FormulaHandler formula = StoreFormula("Repair cost", "CoFTypeFormula");
            Host.Open(Module + "CoFTypeCreateApplet");
            // "Repair cost per metre" only contains the stored name "Repair cost", and it is
            // reported as not found, so the name must match in full.
            Host.Type("EBFormula", "Repair cost per metre");
            Host.Press("OnFormulaChanged");
            Assert.Contains("EBFormula: FormulaNameNotFound", Screen());

            Host.Type("EBFormula", "Repair cost");
            Host.Press("OnFormulaChanged");
            Assert.DoesNotContain("FormulaNameNotFound", Screen());
            // The formula is attached to the unsaved CoFType in the screen's component list,
            // before any save.
            Assert.Equal(formula.HandlerKey, ((ICoFType)Host.Current.CompList.GetByID("CoFType")).Formula.HandlerKey);
        }

        [Fact]
        public void DefaultItemIsTheOneValuedAtTheDefault()
        {
            StartRatedType("Service disruption");
            Host.Press("OnSaveCoFType");
            ICoFType stored = Stored("Service disruption");
            int moderate = stored.CoFTypeItems.Cast<ICoFTypeItem>().Single(i => i.Name == "Moderate").CoFTypeItemKey;

            // DefaultValue 2 equals Moderate's value, so Moderate's key is returned.
            Assert.Equal(moderate, stored.GetDefaultItemKey());
            stored.DefaultValue = 3;
            // After DefaultValue is changed to 3, which no item carries, the expected result is 1.
            // The change is made only in memory, without saving.
            Assert.Equal(1, stored.GetDefaultItemKey());
        }

        [Fact]
        public void ViewerSavesAnEditedItem()
        {
            StartRatedType("Service disruption");
            Host.Press("OnSaveCoFType");
            Host.Open(Module + "CoFTypeViewerApplet", ((Component)Stored("Service disruption")).ComponentKey);
            Host.UpdateRow("gCoFTypeItem", r => (string)r.Cells["Name"].Value == "Moderate", new Dictionary<string, string> { { "Name", "Significant" } });
            // OnUpdateCoFItem commits the row edit into the type, and only the save that follows
            // writes it to the store.
            Host.Press("OnUpdateCoFItem");
            Host.Press("OnSaveCoFType");

            Assert.Equal(new[] { "Minor", "Significant" }, Stored("Service disruption").CoFTypeItems.Cast<ICoFTypeItem>().Select(i => i.Name));
        }

        [Fact]
        public void LookupFindsByNameAndDeletesTheConfirmedType()
        {
            StartRatedType("Service disruption");
            Host.Press("OnSaveCoFType");
            StartRatedType("Repair");
            Host.Press("OnSaveCoFType");
            Host.Open(Module + "CoFTypeLookupApplet");
            // Lowercase "service" finds "Service disruption" but not "Repair", so the search
            // matches part of the name and ignores case.
            Host.Type("EBCoFType", "service");
            Host.Press("PerformSearch");
            Assert.Equal(new object[] { "Service disruption" }, Host.Rows("gCoFType").Select(r => r.Cells["Name"].Value));

            // The key is read before the delete because Stored returns null afterwards, and the
            // item check at the end needs it.
            int key = ((Component)Stored("Service disruption")).ComponentKey;
            Host.SelectRows("gCoFType", r => true);
            Host.Press("OnDeleteCOFTRule");
            // Cancel must leave the type stored, and only the second press answered with OK
            // deletes it.
            Host.Answer("Cancel");
            Assert.NotNull(Stored("Service disruption"));
            Host.Press("OnDeleteCOFTRule");
            Host.Answer("OK");

            Assert.Null(Stored("Service disruption"));
            Assert.Empty(Host.Rows("gCoFType"));
            ComponentCollection<CoFTypeItem> items = new ComponentCollection<CoFTypeItem>();
            items.Load();
            // No item may still point at the deleted type, so its items are removed with it.
            Assert.DoesNotContain(items.Cast<CoFTypeItem>(), i => i.CoFType.CoFTypeKey == key);
        }
    }
}
