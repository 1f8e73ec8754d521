// Stand-in for the browser's DOM (namespace mshtml): a window's document, parsed from HTML with
// HtmlAgilityPack, its element collections (all, forms, scripts, tags), the text selection and
// ranges, and the HTML parser and serializer the elements use for innerHTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using HtmlAgilityPack;

namespace mshtml
{
    public class Document : IHTMLDocument2, IHTMLDocument3, IHTMLDOMNode, IOleCommandTarget
    {
        public readonly Window window;
        public Element documentElement;                          // the HTML element
        /// <summary>
        /// readyState stays "complete" in this stub. In IE it passes through loading and
        /// interactive while a page loads.
        /// </summary>
        public string readyState { get; set; } = "complete";
        public Dictionary<string, object> expandos = new Dictionary<string, object>(); // document.all.X = ...
        public List<KeyValuePair<string, object>> handlers = new List<KeyValuePair<string, object>>();
        internal Element focused;
        string titleText = "", charsetName = "iso-8859-1", written;

        internal Document(Window w) { window = w; }

        // Replaces the content with the page parsed from html; HTML, HEAD and BODY are made when missing.
        internal void load(string html)
        {
            written = null;
            focused = null;
            List<object> nodes = Markup.parse(this, html ?? "");
            Element root = (Element)nodes.Find(n => n is Element && ((Element)n).tagName == "HTML");
            nodes.Remove(root);
            if (root == null)
                root = createElement("HTML") as Element;
            Element head = root.child("HEAD"), body = root.child("BODY") ?? root.child("FRAMESET");
            if (head == null)
                root.insert(0, head = (Element)createElement("HEAD"));
            if (body == null)
            {
                body = (Element)createElement("BODY");
                nodes.InsertRange(0, root.nodes.FindAll(n => n != head));
                root.clear();
                root.append(head);
                root.append(body);
            }
            foreach (object n in nodes)
            {
                Element e = n as Element;
                if (e != null && (e.tagName == "TITLE" || e.tagName == "META" || e.tagName == "LINK" || e.tagName == "BASE" || e.tagName == "STYLE"))
                    head.append(e);
                else if (e != null || ((string)n).Trim().Length > 0 && !((string)n).StartsWith("<!"))
                    body.append(n);
            }
            documentElement = root;
            List<Element> all = this.all.elements();
            Element title = all.Find(e => e.tagName == "TITLE");
            titleText = title == null ? "" : title.innerText;
            foreach (Element m in all.FindAll(e => e.tagName == "META"))
            {
                string cs = m.getAttribute("charset", 0) as string ?? m.getAttribute("content", 0) as string ?? "";
                int i = cs.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (m.getAttribute("charset", 0) is string)
                    charsetName = cs.Trim();
                else if (i >= 0)
                    charsetName = cs.Substring(i + 8).Trim();
            }
        }

        public ElementCollection all { get { return new ElementCollection(() => { List<Element> l = new List<Element>(); documentElement.collect(l); return l; }); } }
        IHTMLElementCollection IHTMLDocument2.all { get { return all; } }
        public IHTMLElement body { get { return documentElement.child("BODY") ?? documentElement.child("FRAMESET"); } }
        public IHTMLElement activeElement { get { return focused != null && focused.inDocument() ? focused : body; } }
        public IHTMLElementCollection forms { get { return all.tags("FORM") as IHTMLElementCollection; } }
        public IHTMLElementCollection scripts { get { return all.tags("SCRIPT") as IHTMLElementCollection; } }
        public IHTMLFramesCollection2 frames { get { return window.frames; } }
        public IHTMLSelectionObject selection { get { return new SelectionObject(this); } }
        public IHTMLWindow2 parentWindow { get { return window; } }
        public string title { get { return titleText; } set { titleText = value ?? ""; } }
        public string cookie { get { return window.browser.cookieString(); } set { window.browser.setCookie(value); } }
        public string charset { get { return charsetName; } }
        public string url { get { return window.url; } }

        public Element getElementById(string id)
        {
            return all.elements().Find(e => e.id == id);
        }

        // IE's document.write on a document that is not open for writing: the first write replaces the
        // page, later ones add to it until close().
        public void write(params object[] psarray)
        {
            string text = (written ?? "") + string.Concat(psarray);
            // Each write reparses all text written since the last close, so earlier writes'
            // elements become new objects, and scripts in the text are not run. IE parses the
            // written stream incrementally and runs its scripts.
            load(text);
            written = text;
        }

        public void close() { written = null; }

        public IHTMLElement createElement(string eTag)
        {
            return Markup.create(this, eTag);
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            return documentElement.appendChild(newChild);
        }

        public bool attachEvent(string @event, object pdisp)
        {
            return Window.attach(handlers, @event, pdisp);
        }

        public void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            // In this stub Exec only logs the command id and input. IE carries out the command.
            window.browser.log.Add("exec " + nCmdID + " " + pvaIn);
        }
    }

    // A live collection: the source is read again on every call.
    public class ElementCollection : IHTMLElementCollection
    {
        readonly Func<List<Element>> source;
        public ElementCollection(Func<List<Element>> source) { this.source = source; }
        public List<Element> elements() { return source(); }
        public int length { get { return source().Count; } }

        // item(i, _) is the i-th element; item("x", i) the i-th element whose id or name is "x"; null if none.
        public object item(object name, object index)
        {
            List<Element> list = source();
            if (name is string)
            {
                int i = Markup.toInt(index);
                list = list.FindAll(e => ((string)name).Equals(e.id, StringComparison.OrdinalIgnoreCase)
                                         || ((string)name).Equals(e.getAttribute("name", 0) as string, StringComparison.OrdinalIgnoreCase));
                return i >= 0 && i < list.Count ? list[i] : null;
            }
            int n = Markup.toInt(name);
            return n >= 0 && n < list.Count ? list[n] : null;
        }

        public object tags(object tagName)
        {
            string t = Convert.ToString(tagName).ToUpperInvariant();
            return new ElementCollection(() => source().FindAll(e => e.tagName == t));
        }
    }

    public class SelectionObject : IHTMLSelectionObject
    {
        readonly Document doc;
        internal SelectionObject(Document d) { doc = d; }

        // A range at the caret of the focused input or textarea, else an empty range on the body.
        public object createRange()
        {
            Element a = doc.activeElement as Element;
            if (a is InputElement || a is TextAreaElement)
                return new TxtRange(a, a.selStart, a.selEnd);
            return new TxtRange((Element)doc.body, 0, 0);
        }
    }

    // A range of characters of an element's value (inputs, textareas) or text.
    public class TxtRange : IHTMLTxtRange, IHTMLTextRangeMetrics2
    {
        readonly Element el;
        public int start, end;

        public TxtRange(Element e, int start, int end)
        {
            el = e;
            int len = e.editValue.Length;
            this.start = Math.Max(0, Math.Min(start, len));
            this.end = Math.Max(this.start, Math.Min(end, len));
        }

        public string text
        {
            get { return el.editValue.Substring(start, end - start); }
            set
            {
                string v = el.editValue;
                el.editValue = v.Substring(0, start) + value + v.Substring(end);
                start = end = start + (value ?? "").Length;
            }
        }

        public IHTMLElement parentElement() { return el; }

        public void select()
        {
            el.selStart = start;
            el.selEnd = end;
            el.focus();
        }

        int clamp(int p, int min) { return Math.Max(min, Math.Min(p, el.editValue.Length)); }

        /// <summary>
        /// Unit is ignored here, as it is in moveStart and moveEnd: Count always counts characters.
        /// IE also moves by word, sentence or the whole text.
        /// </summary>
        public int move(string Unit, int Count)
        {
            int old = start;
            start = end = clamp(start + Count, 0);
            return start - old;
        }

        public int moveStart(string Unit, int Count)
        {
            int old = start;
            start = Math.Min(clamp(start + Count, 0), end);
            return start - old;
        }

        public int moveEnd(string Unit, int Count)
        {
            int old = end;
            end = clamp(end + Count, start);
            return end - old;
        }

        /// <summary>
        /// There is no layout here. Top is always 0 and left is the character offset of the start,
        /// not pixel coordinates as in IE.
        /// </summary>
        public IHTMLRect getBoundingClientRect() { return new Rect { top = 0, left = start }; }
    }

    public class Rect : IHTMLRect
    {
        public int top { get; set; }
        public int left { get; set; }
    }

    // HTML to elements (HtmlAgilityPack) and back. Text is kept as the raw source text; the content of
    // XML, SCRIPT, STYLE, TEXTAREA and TITLE is kept verbatim.
    internal static class Markup
    {
        static readonly HashSet<string> voids = new HashSet<string> { "INPUT", "IMG", "BR", "HR", "META", "LINK", "AREA", "BASE", "BASEFONT", "COL", "PARAM", "FRAME", "EMBED", "WBR", "SOURCE", "ISINDEX", "KEYGEN", "BGSOUND", "SPACER" };
        internal static readonly HashSet<string> raw = new HashSet<string> { "XML", "SCRIPT", "STYLE", "TEXTAREA", "TITLE" };

        static Markup()
        {
            HtmlNode.ElementsFlags["xml"] = HtmlElementFlag.CData;
        }

        internal static List<object> parse(Document doc, string html)
        {
            HtmlAgilityPack.HtmlDocument hd = new HtmlAgilityPack.HtmlDocument();
            hd.LoadHtml(html ?? "");
            return convert(doc, hd.DocumentNode);
        }

        static List<object> convert(Document doc, HtmlNode parent)
        {
            List<object> list = new List<object>();
            foreach (HtmlNode n in parent.ChildNodes)
            {
                if (n.NodeType == HtmlNodeType.Text)
                    list.Add(((HtmlTextNode)n).Text);
                else if (n.NodeType == HtmlNodeType.Comment)
                    list.Add(((HtmlCommentNode)n).Comment);
                else if (n.NodeType == HtmlNodeType.Element)
                {
                    Element e = create(doc, n.OriginalName);
                    foreach (HtmlAttribute a in n.Attributes)
                        e.parsedAttribute(a.OriginalName, HtmlEntity.DeEntitize(a.Value));
                    foreach (object c in convert(doc, n))
                        e.append(c);
                    list.Add(e);
                }
            }
            return list;
        }

        internal static Element create(Document doc, string tag)
        {
            Element e;
            switch (tag.ToUpperInvariant())
            {
                case "INPUT": e = new InputElement(); break;
                case "SELECT": e = new SelectElement(); break;
                case "OPTION": e = new OptionElement(); break;
                case "TEXTAREA": e = new TextAreaElement(); break;
                case "IMG": e = new ImgElement(); break;
                case "A": e = new AnchorElement(); break;
                case "BODY": e = new BodyElement(); break;
                case "FORM": e = new FormElement(); break;
                case "TABLE": e = new TableElement(); break;
                case "TR": e = new TableRowElement(); break;
                case "XML": e = new XmlIslandElement(); break;
                default: e = new Element(); break;
            }
            e.init(doc, tag);
            return e;
        }

        internal static void write(StringBuilder sb, object node)
        {
            Element e = node as Element;
            if (e == null)
            {
                sb.Append((string)node);
                return;
            }
            sb.Append('<').Append(e.originalTag);
            foreach (DictionaryEntry a in e.attrs)
            {
                if (a.Value is bool)
                {
                    if ((bool)a.Value)
                        sb.Append(' ').Append(a.Key);
                }
                else if (a.Value != null)
                    sb.Append(' ').Append(a.Key).Append("=\"").Append(encode(Convert.ToString(a.Value, CultureInfo.InvariantCulture), true)).Append('"');
            }
            string css = e.style.cssText;
            if (css.Length > 0)
                sb.Append(" style=\"").Append(encode(css, true)).Append('"');
            sb.Append('>');
            if (voids.Contains(e.tagName))
                return;
            foreach (object c in e.nodes)
                write(sb, c);
            sb.Append("</").Append(e.originalTag).Append('>');
        }

        internal static string encode(string s, bool quotes)
        {
            s = (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            return quotes ? s.Replace("\"", "&quot;") : s;
        }

        // Form encoding of a name or value in the page's charset.
        internal static string urlEncode(string s, Encoding enc)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in enc.GetBytes(s ?? ""))
            {
                char c = (char)b;
                if (c < 128 && (char.IsLetterOrDigit(c) || "-_.*".IndexOf(c) >= 0))
                    sb.Append(c);
                else if (c == ' ')
                    sb.Append('+');
                else
                    sb.Append('%').Append(((int)b).ToString("X2"));
            }
            return sb.ToString();
        }

        internal static int toInt(object v)
        {
            try { return v == null || v is DBNull ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return -1; }
        }
    }
}
