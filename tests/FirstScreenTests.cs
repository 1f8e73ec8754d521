/*
 * Loads the sample's main page and checks what the client builds from it: the first task with its
 * fields, records and form, and the text each input shows through its picture. The constructor
 * gives each test a freshly loaded window. open replaces one fragment of the sample and loads the
 * result again. It first asserts that the fragment is present, so a changed sample fails the test
 * instead of quietly testing the unchanged page.
 */
using System.IO;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// The sample's main window read into its task and shown in the page.
    /// </summary>
    public class FirstScreenTests
    {
        /// <summary>
        /// Static, so the file is read once and shared by every test of the class; each test still
        /// parses its own copy into a new window.
        /// </summary>
        private static readonly string sample = File.ReadAllText(Path.Combine(TestPaths.root, "stubs/server/app/main.html"));
        private Window window = new Browser().openHtml(sample);
        private Task task;

        public FirstScreenTests()
        {
            // The task under test is the first task of entry 0 of the MgData table, the same entry
            // the asserts read.
            task = PageTests.load(window).getMgDataTab().getMGData(0).getFirstTask();
        }

        /// <summary>
        /// the sample's main page with a change
        /// </summary>
        private void open(string from, string to)
        {
            // Replace does nothing when the text is absent, so this assert keeps a test from
            // passing on the unchanged sample.
            Assert.Contains(from, sample);
            window = new Browser().openHtml(sample.Replace(from, to));
            task = PageTests.load(window).getMgDataTab().getMGData(0).getFirstTask();
        }

        private string value(string name)
        {
            // item(name, 0) returns the first element with that name. Row inputs carry the row
            // index as a suffix, so ORDER_ID_0 is the first row.
            return ((IHTMLInputElement)window.document.all.item(name, 0)).value;
        }

        [Fact]
        public void theTaskIsReadWithItsFieldsRecordsAndControls()
        {
            Assert.Equal("1", task.getTaskId());
            FieldsTable fields = task.getDataView().getFieldsTab();
            Assert.Equal(9, fields.getSize());
            Assert.Equal('D', fields.getField(2).getType());
            Assert.Equal(6, task.getDataView().getSize());
            Assert.Equal(1001, task.getDataView().getCurrRec().getId());
            Form form = task.getForm();
            Assert.Equal(5, form.getTableSize());
            Assert.Same(fields.getField(1), form.getCtrl("CUSTOMER").getField());
            Assert.Same(form.getCtrl("ORDERS"), form.getCtrl("AMOUNT").getParentTable());
        }

        [Fact]
        public void thePageShowsTheRecordsThroughTheirPictures()
        {
            Assert.Equal("1001", value("ORDER_ID_0"));
            Assert.Equal("02/11/2026", value("ORDER_DATE_0"));
            Assert.Equal("10:40:30", value("ORDER_TIME_1"));
            Assert.Equal("1,250.50", value("AMOUNT_0"));
            Assert.Equal("-35.00", value("AMOUNT_1"));
            Assert.Equal("Brook & Sons", value("CUSTOMER_1"));
            Assert.False(((IHTMLInputElement)window.document.all.item("PAID_1", 0)).@checked);
            Assert.Equal("1005", value("ORDER_ID_4"));
            Assert.Equal("-1", ((IHTMLSelectElement)window.document.all.item("COLOR", 0)).value);
            // The radio buttons share the name PRIORITY, so index 2 is the third button of the
            // group.
            Assert.True(((IHTMLInputElement)window.document.all.item("PRIORITY", 2)).@checked);
            // NOTES is enabled by the expression "not PAID", and the first order is paid
            Assert.True(((IHTMLElement3)window.document.all.item("NOTES", 0)).disabled);
            // At start the cursor is on the first control of the first row.
            Assert.Same(window.document.all.item("ORDER_ID_0", 0), window.document.activeElement);
        }

        [Fact]
        public void theCurrentRecordThatTheServerNamesIsShownOnItsRow()
        {
            // six orders in five rows: the sixth comes second in the rows, from the fifth on
            open("include_last=\"0\">", "include_last=\"1\" curr_rec=\"1006\">");
            // Traced: with five rows, records 1005 and 1006 fill rows 0 and 1, so getCurrRow gives
            // 1 and row 0 shows 1005.
            Assert.Equal(1006, task.getDataView().getCurrRec().getId());
            Assert.Equal(1, task.getForm().getCurrRow());
            Assert.Equal("1005", value("ORDER_ID_0"));
            Assert.Same(window.document.all.item("ORDER_ID_1", 0), window.document.activeElement);
        }

        [Fact]
        public void aListWhoseValuesDoNotMatchItsTextsIsLeftEmpty()
        {
            open("val=\"Red,Green,Blue\"", "val=\"Red,Green,Blue,Gold\"");
            // Four values against three texts leave the list with no options. The rest of the page
            // still loads and the cursor still parks.
            Assert.Equal(0, ((IHTMLSelectElement)window.document.all.item("COLOR", 0)).length);
            Assert.Equal("Ashford Ltd", value("CUSTOMER_0"));
            Assert.Same(window.document.all.item("ORDER_ID_0", 0), window.document.activeElement);
        }
    }
}
