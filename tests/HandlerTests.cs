/*
 * Runs event handlers of a task built from an inline page and checks what their operations leave
 * in its record. Task 1 has two fields, N and T. A table of expressions supplies the operations'
 * values and conditions. There are handlers for user events 0, 1 and 2 and for internal event
 * 1004, and a sub-task 2 with only a form. raise queues a user event on a task and has the events
 * manager handle the queue at once; raiseInternal does the same for an internal event. Each test
 * then reads the record's fields or the manager's stop flag.
 */
using System.IO;
using System.Threading;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// Handlers and their operations, on a task with a sub-task.
    /// </summary>
    public class HandlerTests
    {
        // N counts, T traces what ran; user event 0 of task 1 runs the operations
        private const string PAGE =
            "<html><body><object id=MGBC_ASSEMBLY></object><xml id=MGDATA>" +
            "<task taskid=\"1\"><exptable>" +
            "<exp id=\"1\" type=\"N\" compute_by=\"C\" val=\"N + 1\"/><exp id=\"2\" type=\"B\" compute_by=\"C\" val=\"N &lt; 3\"/>" +
            "<exp id=\"3\" type=\"B\" compute_by=\"C\" val=\"N &gt; 100\"/><exp id=\"4\" type=\"A\" compute_by=\"C\" val=\"T + 'b'\"/>" +
            "<exp id=\"5\" type=\"A\" compute_by=\"C\" val=\"T + 'e'\"/><exp id=\"6\" type=\"A\" compute_by=\"C\" val=\"T + 'u'\"/>" +
            "<exp id=\"7\" type=\"B\" compute_by=\"C\" val=\"true\"/><exp id=\"8\" type=\"B\" compute_by=\"C\" val=\"N = 3\"/></exptable>" +
            "<prop id=\"197\" val=\"M\"/>" +
            "<dvheader><fldh name=\"N\" datatype=\"N\" picture=\"N6\"/><fldh name=\"T\" datatype=\"A\" picture=\"A20\"/></dvheader>" +
            "<form name=\"F\"></form><dataview><rec id=\"1\"><fld val=\"0\"/><fld val=\"\"/></rec></dataview>" +
            "<userevents><event type=\"N\"/><event type=\"N\"/><event type=\"N\"/></userevents>" +
            "<eventhandlers><handler id=\"1\"><event type=\"U\" user=\"0\"/>" +
            "<oper type=\"97\" cnd=\"2\"/><oper type=\"9\" fld=\"0\" exp=\"1\"/><oper type=\"6\"/>" +
            "<oper type=\"5\" cnd=\"3\"/><oper type=\"9\" fld=\"1\" exp=\"4\"/><oper type=\"98\" cnd=\"7\"/><oper type=\"9\" fld=\"1\" exp=\"5\"/><oper type=\"6\"/>" +
            "<oper type=\"8\" exp=\"1\"/><oper type=\"14\" eventtype=\"U\" eventvalue=\"1\" wait=\"1\"/>" +
            "<oper type=\"2\" mode=\"W\" text=\"warned\"/><oper type=\"14\" eventtype=\"U\" eventvalue=\"1\"/>" +
            "</handler><handler id=\"2\"><event type=\"U\" user=\"1\"/><oper type=\"9\" fld=\"1\" exp=\"6\"/></handler>" +
            "<handler id=\"3\"><event type=\"U\" user=\"2\"/><oper type=\"2\" cnd=\"7\" mode=\"E\" text=\"stopped\"/>" +
            "<oper type=\"9\" fld=\"0\" exp=\"1\"/></handler><handler id=\"4\"><event type=\"I\" internalevent=\"1004\"/>" +
            "<oper type=\"2\" cnd=\"8\" mode=\"E\" text=\"kept\"/></handler></eventhandlers>" +
            "<task taskid=\"2\"><form name=\"G\"></form></task>" +
            "</task></xml></body></html>";

        /// <summary>
        /// Task 1 of the page; its current record holds N in field 0 and T in field 1.
        /// </summary>
        private readonly Task parent;
        private readonly EventsManager eventsManager;

        public HandlerTests()
        {
            // Each test builds its own client from the page, so every test starts with N at 0 and
            // T empty.
            ClientManager client = PageTests.load(new Browser().openHtml(PAGE));
            parent = client.getMgDataTab().getTaskByID("1");
            eventsManager = client.getEventsManager();
        }

        private void raise(Task task, string userEvent)
        {
            RunTimeEvent evt = new RunTimeEvent(task);
            // The value is the index of the user event in the task's userevents list, given as
            // text.
            evt.raise("U", userEvent);
            eventsManager.addToTail(evt);
            // Handling runs right after queuing, so each raise has finished its handlers when it
            // returns.
            eventsManager.handleEvents();
        }

        [Fact]
        public void theOperationsRunInOrder()
        {
            raise(parent, "0");
            Record rec = parent.getDataView().getCurrRec();
            // the loop counted N up to 3, the block took its else, the raise that waited ran its
            // handler at once and the queued one after the handler
            Assert.Equal("3", rec.getFieldValue(0));
            // T ends as "euu": the 'e' from the else branch, then one 'u' from each raise of user
            // event 1. There is no 'b', since N > 100 is false.
            Assert.Equal("euu", rec.getFieldValue(1));
        }

        [Fact]
        public void aVerifyErrorStopsTheHandler()
        {
            raise(parent, "2");
            // Handler 3 opens with an error whose condition, expression 7, is always true, so its
            // update of N never runs and N stays 0.
            Assert.Equal("0", parent.getDataView().getCurrRec().getFieldValue(0));
            Assert.True(eventsManager.stopExecution());
        }

        private void raiseInternal(int code)
        {
            RunTimeEvent evt = new RunTimeEvent(parent);
            evt.setInternal(code);
            eventsManager.addToTail(evt);
            eventsManager.handleEvents();
        }

        [Fact]
        public void aTaskWithoutControlsEndsAndAStoppedRecordSuffixKeepsIt()
        {
            // the record suffix stops when N is 3
            raise(parent, "0");
            // Before this event, user event 0 has brought N to 3. That is the value at which
            // expression 8, the error condition of handler 4, holds.
            raiseInternal(14);
            Assert.False(parent.isAborting());
            Assert.True(eventsManager.stopExecution());

            // a quit cancels the record and ends the task
            raiseInternal(393);
            Assert.True(parent.isAborting());
        }

        [Fact]
        public void aRecordPrefixThatStopsRunsItsHandlerOnce()
        {
            // Puts a handler 6 for internal event 1003 in front of the sample's handler 3. Its
            // only operation is an error with the text "Prefix stopped".
            string page = File.ReadAllText(Path.Combine(TestPaths.root, "stubs/server/app/main.html")).Replace("<handler id=\"3\">",
                "<handler id=\"6\"><event type=\"I\" internalevent=\"1003\"/><oper type=\"2\" mode=\"E\" text=\"Prefix stopped\"/></handler><handler id=\"3\">");
            Window window = new Browser().openHtml(page);
            // Loading runs on a background thread joined with a 30 s limit, so a handler that kept
            // firing fails the test instead of hanging it.
            Thread start = new Thread(() => PageTests.load(window));
            start.IsBackground = true;
            start.Start();
            Assert.True(start.Join(30000));
            // The error's text ends up on the window's status line.
            Assert.Equal("Prefix stopped", window.status);
        }

        [Fact]
        public void anEventOfASubTaskFindsItsHandlerInTheParent()
        {
            // Task 2, the parent's first sub-task, has no handlers of its own, so the event is
            // handled by the parent's handler 2.
            Task child = parent.getSubTasks()[0] as Task;
            raise(child, "1,1");
            // Handler 2 appends 'u' to T, which started empty.
            Assert.Equal("u", parent.getDataView().getCurrRec().getFieldValue(1));
        }
    }
}
