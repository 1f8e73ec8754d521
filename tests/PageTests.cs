/*
 * Loads the client on small pages parsed by the test Browser and checks the calls the page side
 * makes: window numbering, control ids, GUI commands, the error window and reading the data
 * island. load is the shared entry that other test classes also use. It creates a ClientManager,
 * hands it the document, attaches it to the window's onload and fires load, so the program starts
 * as a browser starts it. The inline page has an island with env and context elements and two
 * inputs of task 1, numbered 1 and 2.
 */
using System.IO;
using System.Reflection;
using mshtml;
using Xunit;

namespace browserClient
{
    /// <summary>
    /// The program on a page that the DOM stand-in parsed, loaded the way the browser loads it.
    /// </summary>
    public class PageTests
    {
        private const string PAGE =
            "<html><head><title>T</title><script id=MGscript></script></head><body>" +
            "<object id=MGBC_ASSEMBLY></object>" +
            "<xml id=MGDATA><env system=\"Test\" decimal=\",\"/><context id=\"CTX1\" counter=\"7\"/></xml>" +
            "<form name=f><input type=text name=CUST number=1 tsk=1 value=\"old\">" +
            "<input type=checkbox name=C1 number=2 tsk=1></form></body></html>";

        internal static ClientManager load(Window window)
        {
            ClientManager client = new ClientManager();
            client.setContainer(window.document);
            window.attachEvent("onload", client);
            // The asserts that follow read the started client as soon as load returns, so firing
            // load runs the handler before returning.
            window.fireEvent("load", null);
            return client;
        }

        [Fact]
        public void loadNumbersTheWindowAndGivesTheControlsIds()
        {
            Window window = new Browser().openHtml(PAGE);
            ClientManager client = load(window);

            // Reflection reads numberWnd as a public field and number as a property; the first
            // window gets 0 in both.
            Assert.Equal(0, window.GetType().GetField("numberWnd").GetValue(window));
            Assert.Equal(0, window.GetType().InvokeMember("number", BindingFlags.GetProperty, null, window, new object[0]));
            Assert.Same(window, client.getWindowsArrayElement(0));
            // Semicolon-separated names map, in order and in the same form, to the inputs' number
            // attributes, so "CUST;C1" gives "1;2;".
            Assert.Equal("1;2;", client.getGUIManager().getCtrlIds("CUST;C1", 0));
        }

        [Fact]
        public void guiCommandsSetAndReadAControl()
        {
            Window window = new Browser().openHtml(PAGE);
            GUIManager gui = load(window).getGUIManager();
            // The commands below address controls by the numbers this call maps: 1 for CUST, 2 for
            // C1.
            gui.getCtrlIds("CUST;C1", 0);
            IHTMLElement cust = (IHTMLElement)window.document.all.item("CUST", 0);

            // The first argument is control id 1, that is CUST, and the second is its new value.
            gui.callCSCommand(ConstInterface.CS_CMD_SET_CTRL_VALUE, new object[] { 1, "new", false }, 0);
            Assert.Equal("new", ((IHTMLInputElement)cust).value);
            Assert.Equal("new", gui.callCSCommand(ConstInterface.CS_CMD_GET_CTRL_VALUE, new object[] { 1 }, 0));

            gui.callCSCommand(ConstInterface.CS_CMD_SET_CTRL_VISIBILITY, new object[] { 1, false }, 0);
            Assert.Equal("hidden", cust.style.visibility);
            // A hidden control is not parkable; visibility is turned back on before the focus
            // step.
            Assert.False((bool)gui.callCSCommand(ConstInterface.CS_CMD_IS_PARKABLE, new object[] { 1 }, 0));
            gui.callCSCommand(ConstInterface.CS_CMD_SET_CTRL_VISIBILITY, new object[] { 1, true }, 0);

            gui.callCSCommand(ConstInterface.CS_CMD_FOCUS, new object[] { 2 }, 0);
            Assert.Same(window.document.all.item("C1", 0), window.document.activeElement);
        }

        [Fact]
        public void errorsOfThePageGoToTheErrorWindow()
        {
            Browser browser = new Browser();
            // A MG_ERRORS div holds the page's error items. Loading copies them into a window
            // named __MG_Errors, which is found by name on the same browser.
            load(browser.openHtml(PAGE.Replace("<form name=f>", "<div id=MG_ERRORS><li>Order 7 is locked</li></div><form name=f>")));
            Assert.Contains("Order 7 is locked", browser.findWindow("__MG_Errors").document.body.innerHTML);
        }

        [Fact]
        public void getXMLReadsTheIslandAndSwitchesToScrambledReplies()
        {
            Window window = new Browser().openHtml(PAGE);
            ClientManager client = load(window);
            // Plain XML in the island is returned as written, and the client stays unscrambled.
            Assert.Equal("<env system=\"Test\" decimal=\",\"/><context id=\"CTX1\" counter=\"7\"/>", client.getGUIManager().getXML());
            Assert.False(client.isScrambled());

            IHTMLElement island = (IHTMLElement)window.document.all.item("MGDATA", 0);
            // Base64 in the island switches the client to scrambled replies, and getXML returns
            // the decoded XML.
            island.innerHTML = Base64.encode("<env system=\"S\"/>");
            Assert.Equal("<env system=\"S\"/>", client.getGUIManager().getXML());
            Assert.True(client.isScrambled());
        }

        [Fact]
        public void loadOfTheSampleMainPageStartsTheProgram()
        {
            string page = File.ReadAllText(Path.Combine(TestPaths.root, "stubs/server/app/main.html"));
            ClientManager client = load(new Browser().openHtml(page));

            Assert.NotNull(client.getMgDataTab().getMGData(0));
            Assert.Equal("Sample", client.getEnvironment().getSystem());
            Assert.True(client.getEventsManager().getEndOfWork());
            // processEvent answered OK: only that answer takes the GUI thread out of its loop
            Assert.False(client.getInJsLoop());
        }
    }
}
