using System.IO;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// The sample with its files changed as a user changes them: the card in a window that is not
    /// modal, (frame.html) a main page whose CARD handler calls the card into its frame, a server
    /// that refuses commits, (noform.html) the orders' task without its form and (shop.html) an
    /// application whose name has an apostrophe.
    /// </summary>
    public sealed class ChangedSampleFixture : ServerFixture
    {
        public ChangedSampleFixture() : base(changedSample())
        {
        }

        private static string changedSample()
        {
            string app = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(app);
            foreach (string file in Directory.GetFiles(Path.Combine(TestPaths.root, "stubs/server/app")))
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            string card = Path.Combine(app, "card.html");
            File.WriteAllText(card, File.ReadAllText(card).Replace("<modal>1</modal>", "<modal>0</modal>"));
            string main = File.ReadAllText(Path.Combine(app, "main.html")).Replace("<oper type=\"7\"/>", "<oper type=\"7\" frame=\"detail\"/>");
            File.WriteAllText(Path.Combine(app, "frame.html"), main.Replace("</body>", "<iframe name=\"detail\" src=\"help.html\"></iframe></body>"));
            File.WriteAllText(Path.Combine(app, "commit.xml"), "<command type=\"T\" taskid=\"1\" ack=\"0\"/>");
            // a task without a form, whose view refresh the server answers with nothing
            string orders = File.ReadAllText(Path.Combine(app, "main.html"));
            File.WriteAllText(Path.Combine(app, "noform.html"), orders.Remove(orders.IndexOf("<form name=\"Orders\">"), orders.IndexOf("<dataview") - orders.IndexOf("<form name=\"Orders\">")));
            File.AppendAllText(Path.Combine(app, "replies.txt"), "magicevent=\"295\"\tnone.xml\n");
            File.WriteAllText(Path.Combine(app, "none.xml"), "");
            File.WriteAllText(Path.Combine(app, "shop.html"), orders.Replace("system=\"Sample\"", "system=\"Ann's Shop\""));
            return app;
        }
    }

    /// <summary>
    /// Programs called into windows that are not modal and into frames.
    /// </summary>
    public class WindowTests : IClassFixture<ChangedSampleFixture>
    {
        private readonly ChangedSampleFixture server;
        private readonly Browser browser = new Browser();

        public WindowTests(ChangedSampleFixture server)
        {
            this.server = server;
        }

        private static string value(Window window, string name)
        {
            return ((IHTMLInputElement)window.document.all.item(name, 0)).value;
        }

        [Fact]
        public void aWindowThatIsNotModalWorksBesideItsCaller()
        {
            Host.Host host = new Host.Host(browser, browser.openUrl(server.url + "main.html"));
            ClientManager client = host.getClient();
            Task orders = client.getMgDataTab().getTaskByID("1");
            host.act("click CARD");
            Window card = browser.windows[1];
            Assert.False(client.getMgDataTab().getMGData(1).isModal());
            Assert.Equal("5,000.00", value(card, "CREDIT"));

            // the user goes back to the orders and on to the card again
            host.act("window 0");
            host.act("key tab");
            Assert.Equal("CUSTOMER", orders.getLastParkedCtrl().getControlName());
            host.act("window 1");
            host.act("click CHECK");
            Assert.Equal("7,500.00", value(card, "CREDIT"));
            Assert.Contains("Credit checked: the limit is now 7,500.00", browser.alerts);

            host.act("close");
            Assert.True(client.getMgDataTab().getMGData(1).getFirstTask().isAborting());
            // the card closed: with the user's next key in the orders the program gives them the focus
            host.act("key f2");
            Assert.Same(browser.windows[0], browser.focusedWindow);
            host.act("key down");
            Assert.Equal(1002, orders.getDataView().getCurrRec().getId());
        }

        [Fact]
        public void aProgramCalledIntoAFrameRunsInIt()
        {
            Host.Host host = new Host.Host(browser, browser.openUrl(server.url + "frame.html"));
            ClientManager client = host.getClient();
            host.act("click CARD");
            Window detail = browser.findWindow("detail");
            Assert.Equal("Customer card", detail.document.title);
            Assert.Equal("5,000.00", value(detail, "CREDIT"));
            Assert.Same(detail.document.all.item("NAME", 0), detail.document.activeElement);

            host.act("click CHECK");
            Assert.Equal("7,500.00", value(detail, "CREDIT"));
            Assert.Contains("Credit checked: the limit is now 7,500.00", browser.alerts);
            // the frame's exit button comes after the page's
            host.act("click MG_EXIT#2");
            Assert.True(client.getMgDataTab().getMGData(1).isAborting());
            Assert.Null(detail.document.all.item("NAME", 0));
        }
    }
}
