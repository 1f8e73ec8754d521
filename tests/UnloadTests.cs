/*
 * Drives the sample program through a host bound to a test browser, then checks the orders' task
 * state and what the server logged. Each test instance builds its own Browser and opens main.html
 * against the shared ServerFixture. open records the log's current length, so logged returns only
 * what this test caused and not what earlier tests wrote. The tests type into CUSTOMER_0, move off
 * the record, call the card, exit or fire the page's unload. They then look for the commit command
 * (type T) and the unload command (type U) in the log.
 */
using System.IO;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// What the user changed reaches the server when a task ends and when the page unloads.
    /// </summary>
    public class UnloadTests : IClassFixture<ServerFixture>, IClassFixture<ChangedSampleFixture>
    {
        private readonly ServerFixture server;
        /// <summary>
        /// Its commit reply carries ack="0", which is how it refuses a commit.
        /// </summary>
        private readonly ChangedSampleFixture refusing;
        private readonly Browser browser = new Browser();
        private Host.Host host;
        private ClientManager client;
        private Task orders;
        /// <summary>
        /// logged cuts the log at this offset, and the offset belongs to the last open, so logged
        /// must be given the fixture opened last.
        /// </summary>
        private int logShown;

        public UnloadTests(ServerFixture server, ChangedSampleFixture refusing)
        {
            this.server = server;
            this.refusing = refusing;
            open(server);
        }

        private void open(ServerFixture at)
        {
            // The same browser is reused when open is called again, and host, client, orders and
            // logShown are all replaced.
            host = new Host.Host(browser, browser.openUrl(at.url + "main.html"));
            client = host.getClient();
            orders = client.getMgDataTab().getTaskByID("1");
            logShown = File.ReadAllText(at.log).Length;
        }

        /// <summary>
        /// what the server's log got since the test's page was opened
        /// </summary>
        private string logged(ServerFixture at)
        {
            return File.ReadAllText(at.log).Substring(logShown);
        }

        private string value(string name)
        {
            // Reads the first element with that name in the first window, which must be an input
            // element or the cast throws.
            return ((IHTMLInputElement)browser.windows[0].document.all.item(name, 0)).value;
        }

        [Fact]
        public void aTaskLevelTransactionCommitsWhenTheTaskEnds()
        {
            host.act("type CUSTOMER_0 Kite Partners");
            host.act("key down");
            // Moving off the record does not yet send the change; the task-level transaction holds
            // it until the task ends.
            Assert.DoesNotContain("Kite Partners", logged(server));
            host.act("click MG_EXIT");
            Assert.True(orders.isAborting());
            Assert.Contains("<command type=\"T\" taskid=\"1\"/>", logged(server));
            Assert.Contains("<fld val=\"Kite Partners\"/>", logged(server));

            // a server that refuses the commit keeps the task
            open(refusing);
            host.act("type CUSTOMER_0 Kite Partners");
            host.act("key down");
            host.act("click MG_EXIT");
            Assert.Contains("<command type=\"T\" taskid=\"1\"/>", logged(refusing));
            // With ack="0" in the reply, the task stays open after the commit is sent.
            Assert.False(orders.isAborting());
        }

        [Fact]
        public void aTaskLevelTransactionCommitsTheChangesAnEarlierRequestTook()
        {
            host.act("type CUSTOMER_0 Kite Partners");
            host.act("key down");
            // the call of the card takes the changed record to the server
            host.act("click CARD");
            host.act("click MG_EXIT");
            Assert.Contains("<fld val=\"Kite Partners\"/>", logged(server));
            // Two exits are needed before the orders abort, so the commit is looked for only in
            // what the log got after the first.
            int called = logged(server).Length;
            host.act("click MG_EXIT");
            Assert.True(orders.isAborting());
            Assert.Contains("<command type=\"T\" taskid=\"1\"/>", logged(server).Substring(called));
        }

        [Fact]
        public void theUnloadOfThePageEndsTheProgramAndTellsTheServer()
        {
            host.act("type CUSTOMER_0 Kite Partners");
            host.act("key down");
            host.act("click CARD");
            Task card = client.getMgDataTab().getTaskByID("2");
            // The unload reaches both the open card and the orders, and the pending change is
            // still sent before command U.
            browser.windows[0].fireEvent("unload", null);
            Assert.True(card.isAborting());
            Assert.True(orders.isAborting());
            Assert.Contains("<fld val=\"Kite Partners\"/>", logged(server));
            Assert.Contains("<command type=\"U\"/>", logged(server));
        }

        [Fact]
        public void theUnloadOfAModalWindowsCallerEndsBoth()
        {
            host.act("click CARD");
            Task card = client.getMgDataTab().getTaskByID("2");
            // as the page hands it, while the card's window stays open
            Assert.True(client.getEventProcessor().callProcessEvent(ConstInterface.UNLOAD, null, "", null, null, "0", null, null, 0));
            Assert.True(card.isAborting());
            Assert.True(orders.isAborting());
            // nothing changed, nothing to commit
            Assert.DoesNotContain("<command type=\"T\"", logged(server));
            Assert.Contains("<command type=\"U\"/>", logged(server));
        }

        [Fact]
        public void aRecordTheServerTookIsNotCancelled()
        {
            host.act("type CUSTOMER_0 Kite Partners");
            host.act("key down");
            // Going back up returns to the changed record, so the card is called from it.
            host.act("key up");
            // the call of the card takes the changed record to the server
            host.act("click CARD");
            host.act("click MG_EXIT");
            host.act("type CUSTOMER_0 Other");
            host.act("click MG_CANCEL");
            // Cancel leaves the field showing the newly typed text rather than restoring the value
            // the server already took.
            Assert.Equal("Other", value("CUSTOMER_0"));
        }
    }
}
