/*
 * Drives the sample's main window through the host, which fires clicks, keys, typing, wheel moves
 * and dialog answers as the browser would. Each test then checks where the cursor parks, what the
 * current record holds and what the status line says. A ServerFixture shared by the class serves
 * the sample, so records beyond those first held come from a running server. The constructor gives
 * every test a new browser, window and host, plus the first task and its data view. value,
 * parkedOn and status read an input, the task's last parked control and the status line.
 */
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// The user's actions on the sample's main window, fired by the host as the browser fires them.
    /// </summary>
    public class PageEventTests : IClassFixture<ServerFixture>
    {
        private readonly Window window;
        private readonly Host.Host host;
        private readonly Task task;
        private readonly DataView dv;

        public PageEventTests(ServerFixture server)
        {
            Browser browser = new Browser();
            window = browser.openUrl(server.url + "main.html");
            host = new Host.Host(browser, window);
            // The task under test is the first task of entry 0 of the MgData table.
            task = host.getClient().getMgDataTab().getMGData(0).getFirstTask();
            dv = task.getDataView();
        }

        private string value(string name)
        {
            return ((IHTMLInputElement)window.document.all.item(name, 0)).value;
        }

        private string parkedOn()
        {
            return task.getLastParkedCtrl().getControlName();
        }

        private string status()
        {
            return window.status;
        }

        [Fact]
        public void tabAndClicksMoveTheCursorThroughSuffixAndPrefix()
        {
            host.act("key tab");
            Assert.Equal("CUSTOMER", parkedOn());
            host.act("type CUSTOMER_0 Ashford Limited");
            host.act("key shift+tab");
            // the suffix of CUSTOMER stored what was typed, the prefix parked on ORDER_ID
            Assert.Equal("ORDER_ID", parkedOn());
            Assert.Equal("Ashford Limited", dv.getCurrRec().getFieldValue(1));
            Assert.True(dv.getCurrRec().modified());

            // ORDER_DATE_3 is on row 3; clicking it makes the fourth shown record, 1004, current
            // and focuses that input.
            host.act("click ORDER_DATE_3");
            Assert.Equal("ORDER_DATE", parkedOn());
            Assert.Equal(1004, dv.getCurrRec().getId());
            Assert.Same(window.document.all.item("ORDER_DATE_3", 0), window.document.activeElement);
        }

        [Fact]
        public void keysAndTheVcrMoveBetweenRecords()
        {
            host.act("key down");
            Assert.Equal(1002, dv.getCurrRec().getId());
            // the next page asks the server for the records after those held
            host.act("key pagedown");
            // Traced: from 1002 on row 1, a page of five moves to 1007. 1007 stays on row 1, under
            // 1006, and row 3 shows 1009.
            Assert.Equal(1007, dv.getCurrRec().getId());
            Assert.Equal("1006", value("ORDER_ID_0"));
            Assert.Equal("1009", value("ORDER_ID_3"));
            // past the last record the move stops there
            host.act("key pagedown");
            Assert.Equal(1007, dv.getCurrRec().getId());
            // The MG_VCR click goes back to the first record, 1001, and redraws row 0 from it.
            host.act("click MG_VCR");
            Assert.Equal(1001, dv.getCurrRec().getId());
            Assert.Equal("1001", value("ORDER_ID_0"));
        }

        [Fact]
        public void typedValuesAreCheckedAgainstPictureAndRange()
        {
            host.act("click ORDER_DATE_0");
            // February has no 31st, so the picture check fails: the status shows "Bad date" and
            // the cursor stays on ORDER_DATE.
            host.act("type ORDER_DATE_0 31/02/2026");
            host.act("key tab");
            Assert.Equal("Bad date", status());
            Assert.Equal("ORDER_DATE", parkedOn());
            host.act("type ORDER_DATE_0 3/1/26");
            host.act("key tab");
            // The picture completes "3/1/26" to 03/01/2026 for display, while field 2 keeps the
            // date as the number 739619, not as text.
            Assert.Equal("03/01/2026", value("ORDER_DATE_0"));
            Assert.Equal("739619", dv.getCurrRec().getFieldValue(2));

            host.act("type ORDER_TIME_0 25:00");
            host.act("key tab");
            Assert.Equal("Bad time", status());
            host.act("type ORDER_TIME_0 7:05");
            host.act("key tab");
            Assert.Equal("25500", dv.getCurrRec().getFieldValue(3));

            host.act("click AMOUNT_0");
            host.act("type AMOUNT_0 12x");
            host.act("key tab");
            Assert.Equal("Bad number", status());
            Assert.Equal("AMOUNT", parkedOn());
            host.act("type AMOUNT_0 200000");
            host.act("key tab");
            // 200000 is a valid number but lies outside the control's range of -1000 to 100000, so
            // the range message is shown instead.
            Assert.Equal("Valid control input range is: -1000,100000", status());
            host.act("type AMOUNT_0 -5.5");
            host.act("key tab");
            Assert.Equal("-5.50", value("AMOUNT_0"));
            // The page shows the value with the picture's two decimals, -5.50, while field 7 keeps
            // -5.5.
            Assert.Equal("-5.5", dv.getCurrRec().getFieldValue(7));
        }

        [Fact]
        public void checkBoxesRadiosAndListsSetTheirFields()
        {
            // The first record starts as paid, so this click clears the box and field 4 becomes
            // "0".
            host.act("click PAID_0");
            Assert.Equal("0", dv.getCurrRec().getFieldValue(4));
            // NOTES is enabled by "not PAID"
            Assert.False(((IHTMLElement3)window.document.all.item("NOTES", 0)).disabled);
            // "PRIORITY#2" names the third radio of the group; its value "M" goes to field 6.
            host.act("click PRIORITY#2");
            Assert.Equal("M", dv.getCurrRec().getFieldValue(6));
            host.act("type COLOR Blue");
            // Field 5 stores "B" for the chosen entry Blue, not the text that was typed.
            Assert.Equal("B", dv.getCurrRec().getFieldValue(5));
        }

        [Fact]
        public void aLogicalIsCheckedAgainstItsTexts()
        {
            ClientManager cm = host.getClient();
            Control ctrl = task.getForm().getCtrl("CUSTOMER");
            // A logical picture with the texts "Yes,No": "maybe" matches neither, fails and stays
            // as typed. "yes" matches "Yes" regardless of case and is shown as "Yes".
            ValidationDetails vd = new ValidationDetails("", "maybe", "Yes,No", new PIC("L3", 'B', cm, 0), ctrl, cm);
            vd.evaluate();
            Assert.True(vd.validationFailed());
            Assert.Equal("maybe", vd.getDispValue());
            vd.setValue("yes");
            vd.evaluate();
            Assert.False(vd.validationFailed());
            Assert.Equal("Yes", vd.getDispValue());
        }

        [Fact]
        public void recordsAreCreatedCancelledAndDeletedAfterConfirmation()
        {
            // The number after MG_EDIT selects what the click does. With 5, a seventh record, new
            // and current, is added and the task's mode becomes 'C'.
            host.act("click MG_EDIT 5");
            Assert.Equal(7, dv.getSize());
            Assert.True(dv.getCurrRec().isNewRec());
            Assert.Equal('C', task.getMode());
            host.act("click MG_EDIT 45");
            Assert.Equal(6, dv.getSize());
            Assert.Equal(1001, dv.getCurrRec().getId());

            // The answer is given before the click that asks for it. "no" keeps all six records;
            // "yes" lets the second deletion go through.
            host.act("confirm no");
            host.act("click MG_EDIT 25");
            Assert.Equal(6, dv.getSize());
            host.act("confirm yes");
            host.act("click MG_EDIT 25");
            Assert.Equal(5, dv.getSize());
            Assert.False(dv.recExistsById(1001));
            // With 1001 deleted, row 0 now shows 1002.
            Assert.Equal("1002", value("ORDER_ID_0"));
        }

        [Fact]
        public void exitRunsTheTaskSuffixAndUnloadsTheWindow()
        {
            host.act("click MG_EXIT");
            // Exit aborts the task and its MgData, and the unloaded page no longer has the row
            // inputs.
            Assert.True(task.isAborting());
            Assert.Equal(' ', task.getLevel());
            Assert.True(task.getMGData().isAborting());
            Assert.Null(window.document.all.item("ORDER_ID_0", 0));
        }

        [Fact]
        public void theButtonKeyAndHelpRunTheirHandlers()
        {
            host.act("click RAISE");
            // The first record's amount, 1,250.50 at start, becomes 1375.55.
            Assert.Equal("1375.55", dv.getCurrRec().getFieldValue(7));
            // Row 3 holds record 1004, whose amount of 12000.75 is over the limit that the
            // handler's message names.
            host.act("click ORDER_ID_3");
            host.act("click RAISE");
            // the verify of the handler stops it before its update
            Assert.Equal("An amount over 10,000 cannot be raised", status());
            Assert.Equal("12000.75", dv.getCurrRec().getFieldValue(7));
            host.act("key f2");
            // F2 runs a key handler that sets PAID, field 4, to 1.
            Assert.Equal("1", dv.getCurrRec().getFieldValue(4));
        }

        [Fact]
        public void theVerifyHandlerOfAControlKeepsTheCursorOnIt()
        {
            host.act("key tab");
            host.act("type CUSTOMER_0 ");
            host.act("key tab");
            // A blank customer fails the control's verify handler, so the message is shown and the
            // cursor stays on CUSTOMER.
            Assert.Equal("The customer is required", status());
            Assert.Equal("CUSTOMER", parkedOn());
        }

        [Fact]
        public void theWheelMovesARowANotch()
        {
            // One notch is 120, so -240 moves two rows down, from 1001 to 1003, and 120 then moves
            // one row back up, to 1002.
            host.act("wheel ORDER_ID_0 -240");
            Assert.Equal(1003, dv.getCurrRec().getId());
            host.act("wheel AMOUNT_2 120");
            Assert.Equal(1002, dv.getCurrRec().getId());
        }

        [Fact]
        public void aPageWithoutControlsShowsItsText()
        {
            host.act("click HELPLINK");
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            // print writes to Console.Out, so the output is captured in a StringWriter and the
            // console is restored in finally, even if print throws.
            System.Console.SetOut(output);
            try
            {
                host.print();
            }
            finally
            {
                System.Console.SetOut(console);
            }
            Assert.Contains("page: Orders: help\n  Orders are kept by the order number.\n", output.ToString());
        }
    }
}
