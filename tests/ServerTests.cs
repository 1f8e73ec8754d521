/*
 * Runs the client against the server program, started as a separate process, and checks the
 * requests the client builds, the replies it applies and the windows they open. ServerFixture
 * picks a free loopback port and starts the server under mono with the port, a log file and the
 * application folder. It waits for the server's first output line and kills the process in
 * Dispose. Tests read the log from a length remembered before an action, so they see only what
 * that action posted. ServerTests also takes ChangedSampleFixture, and each test opens a fresh
 * main window through the host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// The server stand-in, started on a free port of this machine for the tests of this class.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        internal readonly string url;
        /// <summary>
        /// A temporary file passed to the server; the tests read the requests it received from this
        /// file as text.
        /// </summary>
        internal readonly string log = Path.GetTempFileName();
        private readonly Process server;

        public ServerFixture() : this(Path.Combine(TestPaths.root, "stubs/server/app"))
        {
        }

        /// <summary>
        /// serves the sample application of the folder
        /// </summary>
        protected ServerFixture(string app)
        {
            // Binding port 0 picks a free port, whose number is kept once the probe is released.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(TestPaths.root, "stubs/server/bin/Debug/net48/AppServer.exe")
                + "\" " + port + " \"" + log + "\" \"" + app + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            server = Process.Start(start);
            // Reading one line blocks until the server writes it, so the constructor returns only
            // after the server has started writing output.
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Ends the server process once the class's tests are done.
            server.Kill();
        }
    }

    /// <summary>
    /// Requests to the server and its replies: built, applied in place, and the windows they open.
    /// </summary>
    public class ServerTests : IClassFixture<ServerFixture>, IClassFixture<ChangedSampleFixture>
    {
        private readonly ServerFixture server;
        private readonly ChangedSampleFixture changed;
        private readonly Browser browser = new Browser();
        private readonly Host.Host host;
        private readonly ClientManager client;
        private readonly Task orders;

        public ServerTests(ServerFixture server, ChangedSampleFixture changed)
        {
            this.server = server;
            this.changed = changed;
            host = new Host.Host(browser, browser.openUrl(server.url + "main.html"));
            client = host.getClient();
            orders = client.getMgDataTab().getTaskByID("1");
        }

        private string value(Window window, string name)
        {
            return ((IHTMLInputElement)window.document.all.item(name, 0)).value;
        }

        [Fact]
        public void aModalWindowOpensAndReturnsToItsCaller()
        {
            host.act("click CARD");
            // The card opens as the browser's second window and gets MgData entry 1, which is
            // modal.
            Window card = browser.windows[1];
            Assert.Equal("Customer card", card.document.title);
            Assert.Equal("5,000.00", value(card, "CREDIT"));
            Assert.True(client.getMgDataTab().getMGData(1).isModal());
            // the caller's timer does not wait for the caller's engine, which serves the card
            Assert.True(System.Threading.Tasks.Task.Run(() => client.getEventProcessor().callProcessEvent(
                ConstInterface.TIMER, "", "10", "", "1", "0", "", "", 0)).Wait(10000));

            // the server operation's reply refreshes the card's record and brings a message
            host.act("click CHECK");
            Assert.Equal("7,500.00", value(card, "CREDIT"));
            Assert.Contains("Credit checked: the limit is now 7,500.00", browser.alerts);
            // The log shows that the click's request reached the server with handler 21.
            Assert.Contains("handlerid=\"21\"", File.ReadAllText(server.log));

            host.act("click MG_EXIT");
            Assert.True(card.closed);
            Assert.True(client.getMgDataTab().getMGData(1).isAborting());
            host.act("key tab");
            // After the card closes, the orders window takes events again: a tab there parks on
            // CUSTOMER.
            Assert.Equal("CUSTOMER", orders.getLastParkedCtrl().getControlName());
        }

        [Fact]
        public void theEventsThatAPageQueuesRunWhenItsWindowStarts()
        {
            host.act("click CARD");
            Assert.Equal("Check credit asks the server for the current limit", browser.windows[1].status);
        }

        [Fact]
        public void eachServerAccessWritesTheCountIntoThePage()
        {
            // The variable is set only while this window and host are built and is cleared right
            // after. The count lives in a document expando: 1 after loading, 2 after a pagedown
            // that asks the server.
            System.Environment.SetEnvironmentVariable("BROWSER_CLIENT_SERVER_ACCESS", "1");
            Window counted = new Browser().openUrl(server.url + "main.html");
            Host.Host counting = new Host.Host(counted.browser, counted);
            System.Environment.SetEnvironmentVariable("BROWSER_CLIENT_SERVER_ACCESS", null);
            Assert.Equal(1, ((Document)counted.document).expandos["MG_SERVER_ACCESS"]);
            counting.act("key pagedown");
            Assert.Equal(2, ((Document)counted.document).expandos["MG_SERVER_ACCESS"]);
        }

        [Fact]
        public void theCursorWaitsWhileTheServerAnswers()
        {
            host.act("key pagedown");
            // A pagedown that reaches the server logs exec 2420 twice, True before the request and
            // False after it.
            Assert.Equal(new[] {"exec 2420 True", "exec 2420 False"}, browser.log.FindAll(l => l.StartsWith("exec 2420")));
        }

        [Fact]
        public void eachRequestPostsTheNextSessionCount()
        {
            // Only what the log gains after this length belongs to this test.
            int seen = File.ReadAllText(server.log).Length;
            host.act("click CARD");
            host.act("click CHECK");
            // the call that opens the card posts the page's count, the card's server operation the next
            MatchCollection posted = Regex.Matches(File.ReadAllText(server.log).Substring(seen), "SESSION=\\d+");
            Assert.Equal(new[] { "SESSION=1", "SESSION=2" }, posted.Cast<Match>().Select(m => m.Value));
            host.act("click MG_EXIT");
        }

        [Fact]
        public void theRequestPostsTheApplicationsNameAsItIs()
        {
            int seen = File.ReadAllText(changed.log).Length;
            Window shop = new Browser().openUrl(changed.url + "shop.html");
            // the card opens in a window that posts the call
            Host.Host shopping = new Host.Host(shop.browser, shop);
            shopping.act("click CARD");
            // The apostrophe in the name reaches the server as written.
            Assert.Contains("APPNAME=Ann's Shop\n", File.ReadAllText(changed.log).Substring(seen));
            shopping.act("click MG_EXIT");
        }

        [Fact]
        public void aViewRefreshOfATaskWithoutAFormAsksTheServer()
        {
            Window plain = new Browser().openUrl(changed.url + "noform.html");
            ClientManager alone = new Host.Host(plain.browser, plain).getClient();
            Task task = alone.getMgDataTab().getTaskByID("1");
            // This page's task 1 has no form.
            Assert.Null(task.getForm());
            int seen = File.ReadAllText(changed.log).Length;
            RunTimeEvent evt = new RunTimeEvent(task);
            evt.setInternal(295);
            alone.getEventsManager().addToTail(evt);
            alone.getEventsManager().handleEvents();
            // The internal event 295 reaches the server's log as magicevent 295.
            Assert.Contains("magicevent=\"295\"", File.ReadAllText(changed.log).Substring(seen));
        }

        [Fact]
        public void anEvaluationReturnsOnlyTheResultOfItsOwnReply()
        {
            host.act("click CARD");
            Task card = client.getMgDataTab().getTaskByID("2");
            // Expression 1 of the card task gives "5000" from the server's reply.
            Assert.Equal("5000", card.getExpById(1).evaluate(ConstInterface.DATA_TYPE_NUMERIC, 255));
            // the server could not compute the overdue amount: its reply holds no result
            Assert.Null(card.getExpById(2).evaluate(ConstInterface.DATA_TYPE_NUMERIC, 255));
            host.act("click MG_EXIT");
        }

        [Fact]
        public void aVerifyFromTheServerActsAsAHandlersVerify()
        {
            host.act("click CARD");
            client.getMgDataTab().getTaskByID("2").getExpById(2).evaluate(ConstInterface.DATA_TYPE_NUMERIC, 255);
            // an error, on the status line (shown when the handling ends): the execution stops
            client.getGUIManager().execJSqueue();
            Assert.Equal("The overdue amount is not known: the accounts are being closed", browser.windows[1].status);
            // The error goes only to the status line; no alert box is shown.
            Assert.Empty(browser.alerts);
            Assert.True(client.getEventsManager().stopExecution());
            host.act("click MG_EXIT");
        }

        [Fact]
        public void anAbortOfAnUnknownTaskIsAnErrorUnlessAnOverlayFailed()
        {
            TextWriter stderr = Console.Error;
            StringWriter errors = new StringWriter();
            // Console.Error is swapped for a StringWriter so the client's messages can be read,
            // and it is restored in finally.
            Console.SetError(errors);
            try
            {
                // the exit of task 5, which failed to overlay the orders: the server ends it, the client never had it
                client.getEventsManager().failTaskOverlay("5", orders.getMGData());
                Assert.DoesNotContain("unknown task: 5", errors.ToString());
                orders.getMGData().getServerCmdsTab().addCmd(Command.createNonReversibleExitCommand("5", client));
                client.getServer().callAppServer(false);
                Assert.Contains("abort of an unknown task: 5", errors.ToString());
            }
            finally
            {
                Console.SetError(stderr);
            }
        }

        [Fact]
        public void theRequestCarriesCommandsRecordsAndEvents()
        {
            orders.getMGData().getServerCmdsTab().addCmd(Command.createUnloadCommand(client));
            orders.getDataView().getCurrRec().setFieldValue(1, "A & B", false);
            orders.getDataView().addCurrToModified();
            RunTimeEvent evt = new RunTimeEvent(orders);
            evt.setInternal(1003);
            client.getEventsManager().addToTail(evt);

            // One request gathers the queued unload command, the modified current record and the
            // queued internal event of task 1.
            string request = client.buildXML(null);
            Assert.StartsWith("<xml id=\"MGDATA\">", request);
            Assert.Contains("<command type=\"U\"/>", request);
            Assert.Contains("<dataview taskid=\"1\">", request);
            // The record goes out in mode " " with its fields in order, and "&" is escaped as
            // "&amp;" inside val.
            Assert.Contains("<rec id=\"1001\" mode=\" \"><fld val=\"1001\"/><fld val=\"A &amp; B\"/>", request);
            Assert.Contains("<eventsqueue>", request);
            Assert.Contains("<event type=\"I\" internalevent=\"1003\" taskid=\"1\"/>", request);
            // what was sent is not sent again
            Assert.DoesNotContain("<command", client.buildXML(null));
        }

        [Fact]
        public void aReplyRefreshesItsTaskInPlace()
        {
            client.initData("<task taskid=\"1\"><dataview><rec id=\"7\"><fld val=\"7\"/><fld val=\"New\"/></rec></dataview></task>",
                0, true, true, null, null);
            // The same Task object is kept; only its data view is replaced, here by the single
            // record 7.
            Assert.Same(orders, client.getMgDataTab().getMGData(0).getFirstTask());
            Assert.Equal(1, client.getMgDataTab().getMGData(0).getTaskTab().getSize());
            Assert.Equal(1, orders.getDataView().getSize());
            Assert.Equal("New", orders.getDataView().getCurrRec().getFieldValue(1));
        }

        [Fact]
        public void recordsPastThoseHeldComeFromTheServer()
        {
            DataView dv = orders.getDataView();
            Assert.Equal(6, dv.getSize());
            // Indexes count from 0, so 1001 to 1006 sit at 0 to 5. Index 6 is past them and makes
            // the data view fetch more, reaching 9 records with 1007 current.
            dv.setCurrRecByIdx(6, false, true, true);
            Assert.Equal(9, dv.getSize());
            Assert.Equal(1007, dv.getCurrRec().getId());
            // the server said there are no more
            Assert.Throws<RecordOutOfDataViewException>(() => dv.setCurrRecByIdx(9, false, true, true));
            Assert.Equal(1007, dv.getCurrRec().getId());
            // Int32.MaxValue moves to the last record held, 1009.
            dv.setCurrRecByIdx(System.Int32.MaxValue, false, true, true);
            Assert.Equal(1009, dv.getCurrRec().getId());
        }

        [Fact]
        public void theServerIsAskedAboutARequest()
        {
            Server link = client.getServer();
            long reqId = link.generateReqId();
            // Each call gives a larger request id than the one before.
            Assert.True(link.generateReqId() > reqId);
            Assert.Equal(ConstInterface.REQ_NOT_RECIEVED, link.pingSrvr(null, reqId));
            new WebClient().UploadString(server.url + "requester", "REQID=" + reqId + "&DATA=" + WebUtility.UrlEncode("handlerid=\"21\""));
            Assert.Equal(ConstInterface.REQ_COMPLETE, link.pingSrvr(null, reqId));
            // Before anything is posted under the id the request is not received; after the post
            // to requester it is complete. An unreachable address on port 1 gives EXCEPTION.
            Assert.Equal(ConstInterface.EXCEPTION, link.pingSrvr("http://127.0.0.1:1/requester", reqId));
        }
    }
}
