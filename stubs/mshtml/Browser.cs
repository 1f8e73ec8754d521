// Stand-in for the browser's DOM (namespace mshtml): the browser itself (Browser: the open windows,
// what was shown to the user, timers, scripts, cookies, page fetching), its windows (Window) with
// the page variables the program reads by reflection, and the event objects.
// No JavaScript engine: execScript applies plain assignments and records everything it is given.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace mshtml
{
    // A script as a window was given it.
    public class ScriptCall
    {
        public Window window;
        public string code;
        public string language;
    }

    // A setTimeout / setInterval waiting for the host to fire it.
    public class WindowTimer
    {
        public int id;
        public Window window;
        public string script;
        public int delay;
        public bool repeat;
    }

    public class Browser
    {
        public const string BLANK = "<HTML><HEAD></HEAD><BODY></BODY></HTML>";
        public List<Window> windows = new List<Window>();       // top-level windows, in order of opening
        public List<string> alerts = new List<string>();
        public List<string> confirms = new List<string>();
        public bool confirmAnswer = true;                        // what confirm() answers
        public List<ScriptCall> scripts = new List<ScriptCall>();
        public List<WindowTimer> timers = new List<WindowTimer>();
        public List<string> log = new List<string>();            // navigation, focus, help, commands...
        public OrderedDictionary cookies = new OrderedDictionary();
        public Window focusedWindow;                             // the window or frame of the element last focused
        // Statements execScript/callJs/eval cannot apply themselves (function calls, mainWnd.runTimer(...)).
        public Func<Window, string, object> scriptHandler;
        // Called after a window loaded a page by navigation (open with a URL, location.replace, form submit).
        public Action<Window> loaded;
        // Gets a page: (absolute url, form-encoded POST body or null) -> page text.
        public Func<string, string, string> fetch;
        int lastTimerId;

        public Browser() { fetch = httpFetch; }

        public Window openUrl(string url, string name = "")
        {
            Window w = newTop(name, null);
            w.navigate(url);
            return w;
        }

        public Window openHtml(string html, string url = null, string name = "")
        {
            Window w = newTop(name, null);
            w.loadHtml(html, url ?? "about:blank");
            return w;
        }

        internal Window newTop(string name, Window opener)
        {
            Window w = new Window(this, name, null);
            w.opener = opener;
            windows.Add(w);
            return w;
        }

        // An open window or frame of that name, or null.
        public Window findWindow(string name)
        {
            foreach (Window w in windows)
            {
                Window f = w.find(name);
                if (f != null)
                    return f;
            }
            return null;
        }

        internal int addTimer(Window w, string script, int delay, bool repeat)
        {
            timers.Add(new WindowTimer { id = ++lastTimerId, window = w, script = script, delay = delay, repeat = repeat });
            return lastTimerId;
        }

        // Runs a timer's script in its window (a timeout is removed first). False if there is no such timer.
        public bool fireTimer(int id)
        {
            WindowTimer t = timers.Find(x => x.id == id);
            if (t == null)
                return false;
            if (!t.repeat)
                timers.Remove(t);
            t.window.execScript(t.script, "JScript");
            return true;
        }

        internal string cookieString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Collections.DictionaryEntry e in cookies)
                sb.Append(sb.Length > 0 ? "; " : "").Append(e.Key).Append('=').Append(e.Value);
            return sb.ToString();
        }

        internal void setCookie(string value)
        {
            if (value == null)
                return;
            string pair = value.Split(';')[0];
            int eq = pair.IndexOf('=');
            string name = (eq < 0 ? pair : pair.Substring(0, eq)).Trim();
            if (name.Length > 0)
                cookies[name] = eq < 0 ? "" : pair.Substring(eq + 1);
        }

        // The default fetch: HTTP (or file:) GET, or POST of a form body, sending the cookies.
        public string httpFetch(string url, string post)
        {
            using (WebClient wc = new WebClient())
            {
                if (cookies.Count > 0)
                    wc.Headers[HttpRequestHeader.Cookie] = cookieString();
                byte[] data;
                if (post == null)
                    data = wc.DownloadData(url);
                else
                {
                    wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    data = wc.UploadData(url, "POST", Encoding.ASCII.GetBytes(post));
                }
                string ct = wc.ResponseHeaders == null ? null : wc.ResponseHeaders[HttpResponseHeader.ContentType];
                Match m = Regex.Match(ct ?? "", @"charset\s*=\s*[""']?([\w.:-]+)", RegexOptions.IgnoreCase);
                if (!m.Success)
                    m = Regex.Match(Encoding.GetEncoding(28591).GetString(data), @"<meta[^>]*charset\s*=\s*[""']?([\w.:-]+)", RegexOptions.IgnoreCase);
                Encoding enc = Encoding.UTF8;
                try { if (m.Success) enc = Encoding.GetEncoding(m.Groups[1].Value); } catch (Exception e) when (e is ArgumentException || e is NotSupportedException) { }
                return enc.GetString(data);
            }
        }
    }

    // Public fields the program reads and writes with BindingFlags.GetField / SetField.
    public class WindowScriptFields
    {
        public object numberWnd;
        public object number;
        public object tsk;
        public object mainWnd;
        public object newWinRef;
        public object tmpWinRef;
    }

    public class Window : WindowScriptFields, IHTMLWindow2, IHTMLWindow3, IHTMLWindow4
    {
        // The same page variables as properties, for BindingFlags.GetProperty.
        public new object numberWnd { get { return base.numberWnd; } set { base.numberWnd = value; } }
        public new object number { get { return base.number; } set { base.number = value; } }
        public new object tsk { get { return base.tsk; } set { base.tsk = value; } }
        public new object mainWnd { get { return base.mainWnd; } set { base.mainWnd = value; } }
        public new object newWinRef { get { return base.newWinRef; } set { base.newWinRef = value; } }
        public new object tmpWinRef { get { return base.tmpWinRef; } set { base.tmpWinRef = value; } }
        // Properties only: GetField on them fails as on an undefined page variable.
        public object ownerIsModal { get; set; }
        public object MG_LANG_VAR_ { get; set; }
        public object ASTRA { get; set; }
        // Other page variables set by scripts (appletDestroyed, displayMagicHelp, onunload...).
        public Dictionary<string, object> expandos = new Dictionary<string, object>();

        public readonly Browser browser;
        public string url = "about:blank";
        public int innerWidth = 800, innerHeight = 600;
        public List<Window> frameList = new List<Window>();
        public List<KeyValuePair<string, object>> handlers = new List<KeyValuePair<string, object>>();
        Document doc;
        Window parentWin;
        bool closing;
        Location loc;
        ScreenInfo scr = new ScreenInfo();
        OptionFactory options;

        internal Window(Browser browser, string name, Window parent)
        {
            this.browser = browser;
            this.name = name ?? "";
            parentWin = parent;
            loc = new Location(this);
            doc = new Document(this);
            doc.load(Browser.BLANK);
        }

        public IHTMLDocument2 document { get { return doc; } }
        public IHTMLFramesCollection2 frames { get { return new FramesCollection(frameList); } }
        public string name { get; set; }
        public IHTMLWindow2 self { get { return this; } }
        public IHTMLWindow2 top { get { return parentWin == null ? this : parentWin.top; } }
        public IHTMLWindow2 parent { get { return parentWin ?? this; } }
        public object opener { get; set; }
        public bool closed { get; set; }
        public string status { get; set; }
        public IHTMLLocation location { get { return loc; } }
        public IHTMLScreen screen { get { return scr; } }
        public IHTMLOptionElementFactory Option { get { return options ?? (options = new OptionFactory(this)); } }
        public IHTMLEventObj @event { get; set; }
        public int screenLeft { get; set; }
        public int screenTop { get; set; }
        public object frameElement { get; set; }

        internal Window find(string n)
        {
            if (!closed && name == n)
                return this;
            foreach (Window f in frameList)
            {
                Window w = f.find(n);
                if (w != null)
                    return w;
            }
            return null;
        }

        // ---- pages ----

        internal string resolve(string u)
        {
            Uri abs, baseUri;
            if (Regex.IsMatch(u, @"^[A-Za-z][\w+.-]*:"))
                return u;
            string b = url;                              // a blank window resolves against its parent's or opener's page
            Window w = this;
            for (int i = 0; i < 10 && b == "about:blank" && (w = w.parentWin ?? w.opener as Window) != null; i++)
                b = w.url;
            if (b != "about:blank" && Uri.TryCreate(b, UriKind.Absolute, out baseUri) && Uri.TryCreate(baseUri, u, out abs))
                return abs.ToString();
            return u;
        }

        // Loads the page at url ("about:<html>" and "javascript:<code>" too; post = form body for a POST).
        public void navigate(string u, string post = null)
        {
            browser.log.Add("navigate " + (name.Length > 0 ? name + " " : "") + u);
            if (u == null || u == "" || u.Equals("about:blank", StringComparison.OrdinalIgnoreCase))
                loadHtml(Browser.BLANK, "about:blank");
            else if (u.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
                loadHtml(u.Substring(6), "about:blank");
            else if (u.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                execScript(u.Substring(11), "JScript");
                return;
            }
            else
            {
                string full = resolve(u), html;
                try { html = browser.fetch(full, post); }
                catch (Exception e)
                {
                    browser.log.Add("error " + full + ": " + e.Message);
                    html = Browser.BLANK;
                }
                loadHtml(html, full);
            }
            if (browser.loaded != null)
                browser.loaded(this);
        }

        // Puts a new document, parsed from html, in this window; its FRAMEs and IFRAMEs become child windows.
        public void loadHtml(string html, string pageUrl)
        {
            url = pageUrl ?? "about:blank";
            foreach (Window f in frameList)
                f.close();
            frameList.Clear();
            doc = new Document(this);
            doc.load(html);
            int depth = 0;
            for (Window w = parentWin; w != null; w = w.parentWin)
                depth++;
            foreach (Element e in doc.all.elements())
            {
                if (e.tagName == "XML" && e.innerHTML.Trim() == "" && e.getAttribute("src", 0) is string)
                {
                    try { e.innerHTML = browser.fetch(resolve((string)e.getAttribute("src", 0)), null); }
                    catch (Exception ex) { browser.log.Add("error " + e.getAttribute("src", 0) + ": " + ex.Message); }
                }
                if (e.tagName != "FRAME" && e.tagName != "IFRAME")
                    continue;
                string n = e.getAttribute("name", 0) as string ?? e.id;
                Window fw = new Window(browser, n, this) { frameElement = e };
                frameList.Add(fw);
                string src = e.getAttribute("src", 0) as string;
                if (!string.IsNullOrEmpty(src) && depth < 4)
                    fw.navigate(resolve(src));
            }
        }

        // ---- scripts ----

        public object execScript(string code, string language)
        {
            // Unlike IE, which runs the code in its script engine, this stub only applies a
            // statement that assigns a literal to a name. Every other statement goes to
            // browser.scriptHandler, or is dropped when none is set. The language argument is only
            // recorded.
            browser.scripts.Add(new ScriptCall { window = this, code = code, language = language });
            foreach (string st in statements(code))
                runStatement(st);
            return null;
        }

        static readonly Regex assignment = new Regex(@"^(?:(?:self|window)\.)?(document\.all\.)?([A-Za-z_$][\w$]*)\s*=(?!=)\s*(.+)$", RegexOptions.Singleline);

        void runStatement(string st)
        {
            Match m = assignment.Match(st);
            object v;
            if (m.Success && literal(m.Groups[3].Value.Trim(), out v))
            {
                if (m.Groups[1].Success)
                    doc.expandos[m.Groups[2].Value] = v;
                else
                    setVariable(m.Groups[2].Value, v);
            }
            else if (browser.scriptHandler != null)
                browser.scriptHandler(this, st);
        }

        // Sets a page variable: a public property or field of the window, else an expando.
        public void setVariable(string n, object v)
        {
            if (n == "ownerIsModal" && ownerIsModal != null)
                return; // in IE the variable exists from then on, and the program never assigns it again
            PropertyInfo p = GetType().GetProperty(n, BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0 && fits(p.PropertyType, v))
                p.SetValue(this, v, null);
            else
                expandos[n] = v;
        }

        static bool fits(Type t, object v)
        {
            return v == null ? !t.IsValueType : t.IsInstanceOfType(v);
        }

        // Splits a script into statements at the ';' that are outside quotes and brackets.
        static List<string> statements(string code)
        {
            List<string> list = new List<string>();
            int depth = 0, start = 0;
            char quote = '\0';
            code = code ?? "";
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                if (quote != '\0')
                {
                    if (c == '\\') i++;
                    else if (c == quote) quote = '\0';
                }
                else if (c == '"' || c == '\'') quote = c;
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == ';' && depth <= 0)
                {
                    list.Add(code.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            list.Add(code.Substring(Math.Min(start, code.Length)).Trim());
            list.RemoveAll(x => x.Length == 0);
            return list;
        }

        // A JavaScript literal (number, string, true/false/null, self/window/top/parent) as a .NET value.
        bool literal(string s, out object v)
        {
            int i; long l; double d;
            v = null;
            if (s == "null" || s == "undefined") return true;
            if (s == "true" || s == "false") { v = s == "true"; return true; }
            if (s == "self" || s == "window" || s == "self.self") { v = this; return true; }
            if (s == "top" || s == "self.top") { v = top; return true; }
            if (s == "parent" || s == "self.parent") { v = parent; return true; }
            if (int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) { v = i; return true; }
            if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) { v = l; return true; }
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { v = d; return true; }
            if (s.Length >= 2 && (s[0] == '"' || s[0] == '\'') && s[s.Length - 1] == s[0])
            {
                v = Regex.Replace(s.Substring(1, s.Length - 2), @"\\(u[0-9a-fA-F]{4}|x[0-9a-fA-F]{2}|.)", me =>
                {
                    string e = me.Groups[1].Value;
                    switch (e[0])
                    {
                        case 'n': return e.Length == 1 ? "\n" : e;
                        case 'r': return "\r";
                        case 't': return "\t";
                        case 'u': case 'x': return e.Length > 1 ? ((char)Convert.ToInt32(e.Substring(1), 16)).ToString() : e;
                        default: return e;
                    }
                });
                return true;
            }
            return false;
        }

        static readonly Regex newWinCall = new Regex(@"^\s*newWin\(\s*(['""])(.*?)\1\s*,\s*(['""])(.*?)\3\s*\)\s*;?\s*$", RegexOptions.Singleline);

        // The page's callJs(cmd): newWin("name","features") opens a window; anything else goes to the script handler.
        public object callJs(string cmd)
        {
            browser.scripts.Add(new ScriptCall { window = this, code = cmd, language = "callJs" });
            Match m = newWinCall.Match(cmd ?? "");
            if (m.Success)
                return open("", m.Groups[2].Value, m.Groups[4].Value, false);
            return browser.scriptHandler == null ? null : browser.scriptHandler(this, cmd);
        }

        public object eval(string code)
        {
            // IE evaluates any expression. Here only a leading self == self.top test is answered;
            // anything else goes to browser.scriptHandler, or gives null when none is set.
            browser.scripts.Add(new ScriptCall { window = this, code = code, language = "eval" });
            if (Regex.IsMatch(code ?? "", @"^\(?\s*self\s*==\s*self\.top\b"))
                return this == top;
            return browser.scriptHandler == null ? null : browser.scriptHandler(this, code);
        }

        // The page's function that shows or hides a table row with all it holds.
        public void changeSubtreeVisibility(object row, bool visible)
        {
            IHTMLElement element = row as IHTMLElement;
            browser.scripts.Add(new ScriptCall { window = this, code = "changeSubtreeVisibility(" + (element == null ? "null" : element.id) + ", " + (visible ? "true" : "false") + ")", language = "call" });
            if (element != null)
                element.style.visibility = visible ? "visible" : "hidden";
        }

        public int setInterval(string expression, int msec, ref object language)
        {
            return browser.addTimer(this, expression, msec, true);
        }

        /// <summary>
        /// Unlike IE, which runs the expression by itself after msec milliseconds, this stub only
        /// queues it until Browser.fireTimer is called. The delay is stored but never waited on,
        /// and language is ignored, as it is in setInterval.
        /// </summary>
        public int setTimeout(string expression, int msec, ref object language)
        {
            return browser.addTimer(this, expression, msec, false);
        }

        public void clearInterval(int timerID)
        {
            browser.timers.RemoveAll(t => t.id == timerID);
        }

        // ---- the user and the screen ----

        public void alert(string message) { browser.alerts.Add(message); }

        /// <summary>
        /// No dialog is shown, unlike IE. confirm only records the message and answers
        /// browser.confirmAnswer instead of the user's choice, and alert just above only records
        /// its message.
        /// </summary>
        public bool confirm(string message)
        {
            browser.confirms.Add(message);
            return browser.confirmAnswer;
        }

        /// <summary>
        /// The move and resize methods only change these stored numbers; no real window moves or
        /// changes size as it would in IE.
        /// </summary>
        public void moveTo(int x, int y) { screenLeft = x; screenTop = y; }
        public void moveBy(int x, int y) { screenLeft += x; screenTop += y; }
        public void resizeTo(int x, int y) { innerWidth = x; innerHeight = y; }
        public void resizeBy(int x, int y) { innerWidth += x; innerHeight += y; }
        /// <summary>
        /// showHelp, focus and blur only write a line to browser.log, where IE would open the help
        /// or move the input focus.
        /// </summary>
        public void showHelp(string helpURL, object helpArg, string features) { browser.log.Add("help " + helpURL); }
        public void focus() { browser.log.Add("focus " + name); }
        public void blur() { browser.log.Add("blur " + name); }

        // As a browser does, a window that closes unloads its page first (once).
        public void close()
        {
            if (closing)
                return;
            closing = true;
            fireEvent("unload", null);
            closed = true;
            browser.timers.RemoveAll(t => t.window == this); // a closed window's timers stop
            foreach (Window f in frameList)
                f.close();
        }

        // A window of that name if one is open (navigated when url is given), else a new top-level window.
        public IHTMLWindow2 open(string url, string name, string features, bool replace)
        {
            Window w = string.IsNullOrEmpty(name) || name == "_blank" ? null : browser.findWindow(name);
            if (w == null)
            {
                w = browser.newTop(name, this);
                // Only left, top, width and height are read from features, where IE also honours
                // others such as toolbar or resizable. The replace argument, which IE uses for the
                // history entry, is ignored.
                foreach (Match m in Regex.Matches(features ?? "", @"(left|top|width|height)\s*=\s*(-?\d+)", RegexOptions.IgnoreCase))
                {
                    int v = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                    switch (m.Groups[1].Value.ToLowerInvariant())
                    {
                        case "left": w.screenLeft = v; break;
                        case "top": w.screenTop = v; break;
                        case "width": w.innerWidth = v; break;
                        default: w.innerHeight = v; break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(url))
                w.navigate(resolve(url));
            return w;
        }

        // ---- events ----

        // Keeps a window-level handler (e.g. for "onload"), as IE's window.attachEvent.
        public bool attachEvent(string @event, object pdisp)
        {
            return Window.attach(handlers, @event, pdisp);
        }

        // Keeps the handler of the event; one already kept for the event is not kept twice.
        internal static bool attach(List<KeyValuePair<string, object>> handlers, string evt, object sink)
        {
            KeyValuePair<string, object> handler = new KeyValuePair<string, object>(evt, sink);
            if (!handlers.Contains(handler))
                handlers.Add(handler);
            return true;
        }

        // Fires an event of the given type ("click" or "onclick") on an element, on the document
        // (srcElement = body) or, for null or this window, on the window (srcElement null, mySrc = window).
        // The handlers kept by attachEvent on the element, its ancestors, the document and the window are
        // called in that order, until one sets cancelBubble; window.event is the event object meanwhile.
        public EventObj fireEvent(string type, object target, Action<EventObj> setup = null)
        {
            if (type.StartsWith("on", StringComparison.OrdinalIgnoreCase))
                type = type.Substring(2);
            Element src = target is Document ? (Element)((Document)target).body : target as Element;
            EventObj e = new EventObj { type = type.ToLowerInvariant(), srcElement = src };
            e.setAttribute("mySrc", this, 0);
            if (setup != null)
                setup(e);
            List<List<KeyValuePair<string, object>>> chain = new List<List<KeyValuePair<string, object>>>();
            for (Element el = src; el != null; el = el.parent)
                chain.Add(el.handlers);
            if (src != null)
                chain.Add(((Document)src.document).handlers);
            chain.Add(handlers);
            IHTMLEventObj previous = @event;
            @event = e;
            try
            {
                foreach (List<KeyValuePair<string, object>> level in chain)
                {
                    foreach (KeyValuePair<string, object> h in level.ToArray())
                        if (h.Key.Equals("on" + e.type, StringComparison.OrdinalIgnoreCase))
                            invokeSink(h.Value, e);
                    if (e.cancelBubble)
                        break;
                }
            }
            finally
            {
                @event = previous;
            }
            return e;
        }

        // Calls a handler: a delegate, or the object's method marked [DispId(0)], with the event object.
        public static void invokeSink(object sink, EventObj e)
        {
            try
            {
                if (sink is Delegate)
                {
                    ((Delegate)sink).DynamicInvoke(e);
                    return;
                }
                foreach (MethodInfo mi in sink.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    DispIdAttribute d = (DispIdAttribute)Attribute.GetCustomAttribute(mi, typeof(DispIdAttribute));
                    if (d != null && d.Value == 0)
                    {
                        mi.Invoke(sink, mi.GetParameters().Length == 0 ? new object[0] : new object[] { e });
                        return;
                    }
                }
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            throw new MissingMethodException(sink.GetType().FullName, "[DispId(0)]");
        }
    }

    public class Location : IHTMLLocation
    {
        readonly Window window;
        internal Location(Window w) { window = w; }
        public string href { get { return window.url; } set { window.navigate(value); } }
        /// <summary>
        /// In IE, replace also takes the place of the current history entry. This stub keeps no
        /// history, so it does the same as setting href.
        /// </summary>
        public void replace(string bstr) { window.navigate(bstr); }
    }

    public class ScreenInfo : IHTMLScreen
    {
        /// <summary>
        /// These are fixed sizes, where IE reports the working area of the real screen.
        /// </summary>
        public int availWidth { get; set; } = 1024;
        public int availHeight { get; set; } = 768;
    }

    public class FramesCollection : IHTMLFramesCollection2
    {
        readonly List<Window> list;
        internal FramesCollection(List<Window> l) { list = l; }
        public int length { get { return list.Count; } }

        public object item(ref object pvarIndex)
        {
            string n = pvarIndex as string;
            if (n != null)
                return list.Find(w => w.name == n);
            int i = Markup.toInt(pvarIndex);
            return i >= 0 && i < list.Count ? list[i] : null;
        }
    }

    public class OptionFactory : IHTMLOptionElementFactory
    {
        readonly Window window;
        internal OptionFactory(Window w) { window = w; }

        public IHTMLOptionElement create(object text, object value, object defaultselected, object selected)
        {
            OptionElement o = (OptionElement)((Document)window.document).createElement("OPTION");
            o.innerText = text == null ? "" : text.ToString();
            if (value != null)
                o.setAttribute("value", value.ToString(), 0);
            if (Convert.ToBoolean(selected ?? false) || Convert.ToBoolean(defaultselected ?? false))
                o.setAttribute("selected", true, 0);
            return o;
        }
    }

    public class EventObj : IHTMLEventObj, IHTMLEventObj2, IHTMLEventObj4
    {
        public string type { get; set; }
        public IHTMLElement srcElement { get; set; }
        public int keyCode { get; set; }
        public bool cancelBubble { get; set; }
        public bool returnValue { get; set; } = true;
        public bool altKey { get; set; }
        public bool ctrlKey { get; set; }
        public bool shiftKey { get; set; }
        public int button { get; set; }
        public int clientX { get; set; }
        public int clientY { get; set; }
        public int offsetX { get; set; }
        public int offsetY { get; set; }
        public int wheelDelta { get; set; }
        public Dictionary<string, object> expandos = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object getAttribute(string strAttributeName, int lFlags)
        {
            object v;
            return expandos.TryGetValue(strAttributeName, out v) ? v : null;
        }

        public void setAttribute(string strAttributeName, object value, int lFlags)
        {
            expandos[strAttributeName] = value;
        }
    }
}
