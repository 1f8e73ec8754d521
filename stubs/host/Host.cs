// Stand-in for the browser that hosts the client (the example of how the page runs it): it loads
// the page from a URL into the in-memory DOM, creates ClientManager as the page's hosted object,
// fires the page's load event, runs the window's timers when due, then reads the user's actions
// from standard input, one a line, fires the DOM events each stands for and prints the page.
//
//   mono Host.exe URL
//
// Actions:
//   click NAME [X]      mouse down, focus, mouse up and click on the control, X pixels from its
//                       left edge (a check box or a radio button is checked as a click checks it)
//   type NAME TEXT      focus the control and put TEXT in it (for a selection list: choose the
//                       option of that text, which fires its change)
//   key [MODS+]KEY      key down on the focused control: KEY is a name (tab, enter, esc, up, down,
//                       left, right, pageup, pagedown, home, end, f1 ... f12) or a key code, MODS
//                       any of shift, ctrl, alt joined with '+'
//   wheel NAME DELTA    turn the mouse wheel over the control: DELTA as the browser reports it,
//                       120 a notch away from the user, -120 a notch towards the user
//   show                print the page
//   close               close the window the user works in (not the main one)
//   window N            work in the Nth window the browser opened (0 the main one), until another opens
//   confirm yes|no      what the page's confirmations answer from now on (yes at the start)
//   login USER PASSWORD while the client's credentials dialog is open: enter them and press OK
//   login cancel        while the dialog is open: press Cancel
//   reload              unload the page and load it again in the same browser, whose cookies stay
//   quit                unload the page and end
// NAME may end in #N for the Nth control of that name (a table's rows, a radio's buttons). The controls
// of the window's frames count with its own, after them, and print marked with the frame's name.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using browserClient;
using mshtml;

namespace Host
{
    public class Host
    {
        private static readonly Dictionary<string, int> KEYS = new Dictionary<string, int>
        {
            {"tab", 9}, {"enter", 13}, {"esc", 27}, {"pageup", 33}, {"pagedown", 34}, {"end", 35},
            {"home", 36}, {"left", 37}, {"up", 38}, {"right", 39}, {"down", 40}, {"delete", 46}
        };
        // the events that the page's own script hands to the hosted object
        private static readonly string[] SCRIPT_EVENTS = {"onload", "onunload", "onkeydown", "onfocus", "onblur", "onchange"};
        private const int F1 = 112;
        // the program's timer that runs while a window opens
        private const int OPEN_WINDOW_TIMER = 9876;
        // the longest the host waits for a window to open
        private const int SETTLE_SECONDS = 10;
        private static readonly Regex RUN_TIMER = new Regex(@"runTimer\(\s*(\d+)\s*,\s*(true|false)\s*,\s*(\d+)\s*\)");

        private readonly Browser browser;
        private ClientManager client;
        private readonly Queue<Window> loads = new Queue<Window>();
        private readonly Dictionary<int, DateTime> timersDue = new Dictionary<int, DateTime>();
        private Window main;
        private int alertsShown, confirmsShown, logShown;
        private readonly Queue<string> lines = new Queue<string>();
        // the credentials dialog holds this thread in its own loop while it is open: a timer
        // started in that loop answers it from the user's login line
        private System.Windows.Forms.Timer dialogTimer;
        private System.Windows.Forms.Form prompted;
        // the window the user switched to, while no other has opened since
        private Window chosen;
        private int windowsWhenChosen;

        /// <summary>
        /// hosts the client in the page of the window, as the page's object, and fires the page's
        /// load
        /// </summary>
        public Host(Browser browser, Window main)
        {
            this.browser = browser;
            browser.scriptHandler = runScript;
            browser.loaded = w => loads.Enqueue(w);
            host(main);
        }

        /// <summary>
        /// hosts a new client in the page of the window, the main one from now on
        /// </summary>
        private void host(Window page)
        {
            main = page;
            client = new ClientManager();
            client.setContainer(main.document);
            attachScriptEvents(main);
            main.fireEvent("load", null);
        }

        public ClientManager getClient()
        {
            return client;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Host.exe URL");
                return 2;
            }
            Thread.CurrentThread.Name = "GUI";
            Browser browser = new Browser();
            new Host(browser, browser.openUrl(args[0])).run();
            return 0;
        }

        private void run()
        {
            print();

            System.Windows.Forms.Application.Idle += (sender, e) =>
            {
                if (dialogTimer != null)
                    return;
                dialogTimer = new System.Windows.Forms.Timer();
                dialogTimer.Interval = 100;
                dialogTimer.Tick += (s, args) => answerDialog();
                dialogTimer.Start();
            };
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lock (lines) lines.Enqueue(line);
                lock (lines) lines.Enqueue("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            while (true)
            {
                string line = null;
                lock (lines)
                    if (lines.Count > 0)
                        line = lines.Dequeue();
                if (line == null)
                {
                    runDue();
                    Thread.Sleep(20);
                    continue;
                }
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                if (line.Equals("quit"))
                {
                    main.fireEvent("unload", null);
                    return;
                }
                try
                {
                    act(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                print();
            }
        }

        /// <summary>
        /// answers the open dialog from the user's next line when that is a login line
        /// </summary>
        private void answerDialog()
        {
            if (System.Windows.Forms.Application.OpenForms.Count == 0)
                return;
            System.Windows.Forms.Form form = System.Windows.Forms.Application.OpenForms[0];
            if (form != prompted)
            {
                prompted = form;
                Console.WriteLine("dialog: " + form.Text + " (login USER PASSWORD, or login cancel)");
            }
            string line = null;
            lock (lines)
                if (lines.Count > 0 && lines.Peek().Trim().StartsWith("login"))
                    line = lines.Dequeue().Trim();
            if (line == null)
                return;
            Console.WriteLine("> " + line);
            string[] words = line.Split(new[] {' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[1].Equals("cancel"))
            {
                ((System.Windows.Forms.IButtonControl)form.CancelButton).PerformClick();
                return;
            }
            int box = 0;
            foreach (System.Windows.Forms.Control c in form.Controls)
                if (c is System.Windows.Forms.TextBox)
                    c.Text = box++ == 0 ? (words.Length > 1 ? words[1] : "") : (words.Length > 2 ? words[2] : "");
            ((System.Windows.Forms.IButtonControl)form.AcceptButton).PerformClick();
        }

        private void attachScriptEvents(Window win)
        {
            foreach (string evt in SCRIPT_EVENTS)
                win.attachEvent(evt, client);
        }

        /// <summary>
        /// the page's script: the timers call back the hosted object
        /// </summary>
        private object runScript(Window win, string code)
        {
            Match m = RUN_TIMER.Match(code);
            if (m.Success)
                client.runTimer(int.Parse(m.Groups[1].Value), m.Groups[2].Value.Equals("true"), int.Parse(m.Groups[3].Value));
            return null;
        }

        /// <summary>
        /// lets the page finish what the action started: while a window opens (the program's
        /// open-window timer runs), the loads and timers run as they come due, for some seconds
        /// at most
        /// </summary>
        private void settle()
        {
            DateTime deadline = DateTime.Now.AddSeconds(SETTLE_SECONDS);
            do
            {
                runDue();
                Thread.Sleep(20);
            }
            while (DateTime.Now < deadline
                && (loads.Count > 0 || browser.timers.Exists(t => t.script.Contains("runTimer(" + OPEN_WINDOW_TIMER))));
        }

        /// <summary>
        /// fires the load of the windows that were loaded and the timers that are due
        /// </summary>
        private void runDue()
        {
            while (loads.Count > 0)
            {
                Window w = loads.Dequeue();
                attachScriptEvents(w);
                w.fireEvent("load", null);
            }
            foreach (WindowTimer timer in browser.timers.ToArray())
            {
                DateTime due;
                if (!timersDue.TryGetValue(timer.id, out due))
                    timersDue[timer.id] = due = DateTime.Now.AddMilliseconds(timer.delay);
                if (DateTime.Now >= due)
                {
                    timersDue.Remove(timer.id);
                    browser.fireTimer(timer.id);
                }
            }
        }

        /// <summary>
        /// the user's action of the line (quit aside), with the events it fires
        /// </summary>
        public void act(string line)
        {
            try
            {
                perform(line);
            }
            finally
            {
                settle();
            }
        }

        private void perform(string line)
        {
            string[] words = line.Split(new[] {' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "click":
                    click(find(words[1]), words.Length > 2 ? int.Parse(words[2]) : 0);
                    break;
                case "type":
                    type(find(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "key":
                    key(words[1]);
                    break;
                case "wheel":
                    Element wheeled = find(words[1]);
                    windowOf(wheeled).fireEvent("mousewheel", wheeled, e => e.wheelDelta = int.Parse(words[2]));
                    break;
                case "confirm":
                    browser.confirmAnswer = words[1].Equals("yes");
                    break;
                case "show":
                    break;
                case "login":
                    throw new ArgumentException("no credentials dialog is open");
                case "reload":
                    main.close();
                    host(browser.openHtml(browser.fetch(main.url, null), main.url));
                    break;
                case "close":
                    Window win = current();
                    if (win == main)
                        throw new ArgumentException("the main window closes with quit");
                    win.close();
                    break;
                case "window":
                    chosen = browser.windows[int.Parse(words[1])];
                    windowsWhenChosen = browser.windows.Count;
                    if (chosen.closed)
                        throw new ArgumentException("window " + words[1] + " is closed");
                    break;
                default:
                    throw new ArgumentException("unknown action " + words[0]);
            }
        }

        /// <summary>
        /// the window the user works in: the one switched to, else the last one opened that is
        /// still open
        /// </summary>
        private Window current()
        {
            if (chosen != null && !chosen.closed && browser.windows.Count == windowsWhenChosen)
                return chosen;
            return browser.windows.FindLast(w => !w.closed) ?? main;
        }

        /// <summary>
        /// the window and its frames, in the order of the page
        /// </summary>
        private static List<Window> withFrames(Window win)
        {
            List<Window> all = new List<Window> {win};
            foreach (Window frame in win.frameList)
                all.AddRange(withFrames(frame));
            return all;
        }

        /// <summary>
        /// the window or frame of the window the user works in that holds the focus
        /// </summary>
        private Window focused()
        {
            Window win = browser.focusedWindow;
            return win != null && !win.closed && win.top == current() ? win : current();
        }

        private static Window windowOf(Element el)
        {
            return (Window)((IHTMLDocument2)el.document).parentWindow;
        }

        private Element find(string name)
        {
            int nth = 1;
            int hash = name.IndexOf('#');
            if (hash > 0)
            {
                nth = int.Parse(name.Substring(hash + 1));
                name = name.Substring(0, hash);
            }
            foreach (Window win in withFrames(current()))
            {
                Element el;
                for (int i = 0; (el = win.document.all.item(name, i) as Element) != null; i++)
                    if (--nth == 0)
                        return el;
            }
            throw new ArgumentException("no control " + name);
        }

        private void focus(Element el)
        {
            IHTMLElement previous = focused().document.activeElement;
            if (previous == el)
                return;
            if (previous != focused().document.body)
                focused().fireEvent("blur", previous);
            el.focus();
            windowOf(el).fireEvent("focus", el);
        }

        private void click(Element el, int offsetX)
        {
            Window win = windowOf(el);
            win.fireEvent("mousedown", el, e => e.button = 1);
            focus(el);
            InputElement input = el as InputElement;
            if (input != null && input.type.Equals("checkbox"))
                input.@checked = !input.@checked;
            else if (input != null && input.type.Equals("radio"))
                input.@checked = true;
            win.fireEvent("mouseup", el, e => { e.button = 1; e.offsetX = offsetX; });
            win.fireEvent("click", el, e => e.offsetX = offsetX);
        }

        private void type(Element el, string text)
        {
            focus(el);
            SelectElement select = el as SelectElement;
            if (select != null)
            {
                int option = select.options.FindIndex(o => o.innerText.Equals(text));
                if (option < 0)
                    throw new ArgumentException("no option " + text);
                select.selectedIndex = option;
                windowOf(el).fireEvent("change", el);
            }
            else if (el is TextAreaElement)
                ((TextAreaElement)el).value = text;
            else
                ((IHTMLInputElement)el).value = text;
        }

        private void key(string keys)
        {
            bool shift = false, ctrl = false, alt = false;
            string[] parts = keys.ToLowerInvariant().Split('+');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                shift |= parts[i].Equals("shift");
                ctrl |= parts[i].Equals("ctrl");
                alt |= parts[i].Equals("alt");
            }
            string name = parts[parts.Length - 1];
            int code;
            if (KEYS.ContainsKey(name))
                code = KEYS[name];
            else if (name.Length > 1 && name[0] == 'f' && int.TryParse(name.Substring(1), out code))
                code += 111;
            else
                code = int.Parse(name);
            Window win = focused();
            win.fireEvent("keydown", win.document.activeElement, e =>
            {
                e.keyCode = code;
                e.shiftKey = shift;
                e.ctrlKey = ctrl;
                e.altKey = alt;
            });
            // F1 also asks the page for help, as the browser does
            if (code == F1)
                win.fireEvent("help", win.document.activeElement);
        }

        /// <summary>
        /// the page's controls with their values (a page without controls: its text), then the
        /// server accesses that the program wrote into the main page, what it wrote to the status
        /// line and in alerts, and the cursors it set
        /// </summary>
        public void print()
        {
            Console.WriteLine("page: " + current().document.title);
            bool shown = false;
            foreach (Window win in withFrames(current()))
            foreach (Element el in ((ElementCollection)win.document.all).elements())
            {
                string name = el.getAttribute("name", 0) as string;
                if (name == null || el.getAttribute("number", 0) is DBNull)
                    continue;
                string line = "  " + (win == current() ? "" : "[" + win.name + "] ") + name + " = " + valueOf(el);
                if (isHidden(el))
                    line += " (hidden)";
                if (((IHTMLElement3)el).disabled)
                    line += " (disabled)";
                if (true.Equals(el.getAttribute("readOnly", 0)))
                    line += " (read only)";
                if (focused().document.activeElement == el)
                    line += " <- focus";
                Console.WriteLine(line);
                shown = true;
            }
            // a page without controls (the errors, a help page) shows its text
            if (!shown)
            {
                foreach (string text in current().document.body.innerText.Split('\n'))
                {
                    if (text.Trim().Length > 0)
                        Console.WriteLine("  " + text.Trim());
                }
            }
            object accesses;
            if (((Document)main.document).expandos.TryGetValue("MG_SERVER_ACCESS", out accesses))
                Console.WriteLine("server accesses: " + accesses);
            foreach (Window win in withFrames(current()))
                if (!string.IsNullOrEmpty(win.status) && !win.status.Trim().Equals(""))
                    Console.WriteLine("status: " + (win == current() ? "" : "[" + win.name + "] ") + win.status);
            for (; alertsShown < browser.alerts.Count; alertsShown++)
                Console.WriteLine("alert: " + browser.alerts[alertsShown]);
            for (; confirmsShown < browser.confirms.Count; confirmsShown++)
                Console.WriteLine("confirm: " + browser.confirms[confirmsShown]);
            for (; logShown < browser.log.Count; logShown++)
            {
                if (browser.log[logShown].StartsWith("help "))
                    Console.WriteLine("help: " + browser.log[logShown].Substring(5));
                // the program sets the cursor with the document's command 2420: the wait cursor
                // with True, the one before it with False
                else if (browser.log[logShown].StartsWith("exec 2420 "))
                    Console.WriteLine("cursor: " + (browser.log[logShown].EndsWith("True") ? "wait" : "default"));
            }
        }

        /// <summary>
        /// whether the element, or one it is in, is hidden
        /// </summary>
        private static bool isHidden(IHTMLElement el)
        {
            for (; el != null; el = el.parentElement)
            {
                if ("hidden".Equals(el.style.visibility) || "none".Equals(el.style.display))
                    return true;
            }
            return false;
        }

        private static string valueOf(Element el)
        {
            InputElement input = el as InputElement;
            if (input != null && input.type.Equals("checkbox"))
                return input.@checked ? "[x]" : "[ ]";
            if (input != null && input.type.Equals("radio"))
                return (input.@checked ? "(*) " : "( ) ") + input.value;
            if (input != null)
                return "\"" + input.value + "\"";
            SelectElement select = el as SelectElement;
            if (select != null)
                return select.selectedIndex < 0 ? "(none)" : "\"" + select.options[select.selectedIndex].innerText + "\"";
            if (el is TextAreaElement)
                return "\"" + ((TextAreaElement)el).value + "\"";
            return "\"" + el.innerText + "\"";
        }
    }
}
