// Stand-in for the browser's DOM (namespace mshtml): the elements of a document, one class per tag
// kind the program tests (INPUT, SELECT, OPTION, TEXTAREA, IMG, A, BODY, FORM, TABLE, TR, XML), with
// their attributes, and the inline and current styles. No layout: sizes and positions come from the
// inline style (or the width/height attributes).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace mshtml
{
    public class Element : IHTMLElement, IHTMLElement2, IHTMLElement3, IHTMLDOMNode
    {
        protected static readonly object NONE = new object();
        internal Document doc;
        internal Element parent;
        internal int selStart, selEnd;                         // caret and selection in the value
        public string originalTag;
        public List<object> nodes = new List<object>();        // child elements and raw text
        // Attributes: case-insensitive names, first spelling kept, values keep their .NET type.
        public OrderedDictionary attrs = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
        public List<KeyValuePair<string, object>> handlers = new List<KeyValuePair<string, object>>();
        readonly Style inline = new Style();

        internal void init(Document d, string tag)
        {
            doc = d;
            originalTag = tag;
            tagName = tag.ToUpperInvariant();
        }

        internal void parsedAttribute(string name, string value)
        {
            if (name.Equals("style", StringComparison.OrdinalIgnoreCase))
                inline.cssText = value;
            else if (!attrs.Contains(name))
                attrs.Add(name, value);
        }

        // ---- tree ----

        internal void append(object n) { insert(nodes.Count, n); }

        internal void insert(int index, object n)
        {
            Element e = n as Element;
            if (e != null)
            {
                if (e.parent != null)
                {
                    int i = e.parent.nodes.IndexOf(e);
                    if (i >= 0)
                        e.parent.nodes.RemoveAt(i);
                    if (e.parent == this && i >= 0 && i < index)
                        index--;
                }
                e.parent = this;
                e.doc = doc;
            }
            nodes.Insert(index, n);
        }

        public void remove()
        {
            if (parent != null)
                parent.nodes.Remove(this);
            parent = null;
        }

        internal void clear()
        {
            foreach (Element e in nodes.FindAll(n => n is Element))
                e.parent = null;
            nodes.Clear();
        }

        internal Element child(string tag)
        {
            return (Element)nodes.Find(n => n is Element && ((Element)n).tagName == tag);
        }

        internal void collect(List<Element> list)
        {
            list.Add(this);
            foreach (object n in nodes)
                if (n is Element)
                    ((Element)n).collect(list);
        }

        internal bool inDocument()
        {
            Element e = this;
            while (e.parent != null)
                e = e.parent;
            return e == doc.documentElement;
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            append(newChild);
            return newChild;
        }

        // ---- IHTMLElement ----

        public string tagName { get; private set; }
        public string id { get { return str("id") ?? ""; } set { attrs["id"] = value; } }
        public string className { get { return str("class") ?? ""; } set { attrs["class"] = value; } }
        public string title { get { return str("title") ?? ""; } set { attrs["title"] = value; } }
        public string dir { get { return str("dir") ?? ""; } }
        public bool disabled { get { return truthy("disabled"); } set { attrs["disabled"] = value; } }
        public IHTMLElement parentElement { get { return parent; } }
        public IHTMLStyle style { get { return inline; } }
        public IHTMLCurrentStyle currentStyle { get { return new CurrentStyle(inline); } }
        public object document { get { return doc; } }
        /// <summary>
        /// readyState stays "complete" in this stub. In IE an element such as an image reports
        /// loading states first.
        /// </summary>
        public object readyState { get; set; } = "complete";

        protected string str(string name)
        {
            object v = attrs[name];
            return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        // A present attribute counts as true (checked, disabled...), unless it holds the bool false.
        internal bool truthy(string name)
        {
            object v = attrs[name];
            return v is bool ? (bool)v : v != null;
        }

        internal static bool toBool(object v)
        {
            if (v == null || v is DBNull) return false;
            if (v is bool) return (bool)v;
            if (v is string) return !((string)v).Equals("false", StringComparison.OrdinalIgnoreCase);
            return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
        }

        public string innerHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (object n in nodes)
                    Markup.write(sb, n);
                return sb.ToString();
            }
            set
            {
                // This stub lets any element take new content. IE throws for elements such as
                // TABLE, TR, TITLE and STYLE, whose innerHTML it keeps read-only.
                clear();
                if (Markup.raw.Contains(tagName))
                    append(value ?? "");
                else
                    foreach (object n in Markup.parse(doc, value))
                        append(n);
            }
        }

        public string outerHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                Markup.write(sb, this);
                return sb.ToString();
            }
        }

        public string innerText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (object n in nodes)
                {
                    if (n is Element)
                        sb.Append(((Element)n).innerText);
                    else if (tagName == "XML" || tagName == "SCRIPT" || tagName == "STYLE")
                        sb.Append((string)n);
                    else if (!((string)n).StartsWith("<!"))
                        sb.Append(HtmlEntity.DeEntitize((string)n));
                }
                return sb.ToString();
            }
            set
            {
                clear();
                append(Markup.encode(value, false));
            }
        }

        public void insertAdjacentHTML(string where, string html)
        {
            List<object> list = Markup.parse(doc, html);
            Element target = this;
            int at;
            // An unrecognised where value inserts before the end here. IE throws an
            // invalid-argument error for it.
            switch ((where ?? "").ToLowerInvariant())
            {
                case "afterbegin": at = 0; break;
                case "beforebegin": target = parent; at = parent.nodes.IndexOf(this); break;
                case "afterend": target = parent; at = parent.nodes.IndexOf(this) + 1; break;
                default: at = nodes.Count; break;
            }
            foreach (object n in list)
                target.insert(at++, n);
        }

        // getAttribute(name, 0): names match without case; a missing attribute is DBNull.Value.
        public object getAttribute(string strAttributeName, int lFlags)
        {
            // lFlags is ignored: names always match without case and values keep their stored
            // type. In IE the flags ask for case-sensitive matching or a string value.
            object v = special(strAttributeName.ToLowerInvariant());
            if (v != NONE)
                return v;
            return attrs[strAttributeName] ?? DBNull.Value;
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            if (!setSpecial(strAttributeName.ToLowerInvariant(), AttributeValue))
                attrs[strAttributeName] = AttributeValue;
        }

        public bool removeAttribute(string name)
        {
            bool had = attrs.Contains(name);
            attrs.Remove(name);
            return had;
        }

        // Attributes backed by a property: the value to return, or NONE for a plain attribute.
        protected virtual object special(string name)
        {
            switch (name)
            {
                case "disabled": return disabled;
                case "classname": return attrs["class"] ?? DBNull.Value;
                case "style": return inline;
                default: return NONE;
            }
        }

        protected virtual bool setSpecial(string name, object value)
        {
            switch (name)
            {
                case "disabled": disabled = toBool(value); return true;
                case "classname": attrs["class"] = value; return true;
                case "style": inline.cssText = Convert.ToString(value, CultureInfo.InvariantCulture); return true;
                default: return false;
            }
        }

        // The text that text ranges work on.
        internal virtual string editValue { get { return innerText; } set { innerText = value; } }

        // ---- layout numbers ----

        internal static int px(object v)
        {
            Match m = Regex.Match(Convert.ToString(v, CultureInfo.InvariantCulture) ?? "", @"^\s*(-?\d+)");
            return m.Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Offsets come only from the inline left and top, and offsetParent is simply the parent
        /// element. IE measures the laid-out box against the nearest positioned ancestor.
        /// </summary>
        public int offsetLeft { get { return px(inline.left); } }
        public int offsetTop { get { return px(inline.top); } }
        /// <summary>
        /// Offset sizes equal the client sizes here, so borders add nothing. clientWidth is the
        /// style or attribute width, or 0 when neither is set, where IE gives the rendered size.
        /// </summary>
        public int offsetWidth { get { return clientWidth; } }
        public int offsetHeight { get { return clientHeight; } }
        public IHTMLElement offsetParent { get { return parent; } }
        public virtual int clientWidth { get { return px(inline.width ?? attrs["width"]); } }
        public virtual int clientHeight { get { return px(inline.height ?? attrs["height"]); } }

        // ---- focus and events ----

        // The browser's focus is in one window or frame at a time: the one of the element last focused.
        public void focus()
        {
            // No onfocus or onblur handlers run here, and disabled or hidden elements still take
            // focus. IE fires the events and throws when focusing a disabled or invisible element.
            doc.focused = this;
            doc.window.browser.focusedWindow = doc.window;
        }

        public bool attachEvent(string @event, object pdisp)
        {
            return Window.attach(handlers, @event, pdisp);
        }

        public void detachEvent(string @event, object pdisp)
        {
            handlers.RemoveAll(h => h.Key == @event && h.Value == pdisp);
        }
    }

    public class InputElement : Element, IHTMLInputElement, IHTMLOptionButtonElement, IHTMLImgElement
    {
        public string type
        {
            get { string t = str("type"); return string.IsNullOrEmpty(t) ? "text" : t.ToLowerInvariant(); }
            set { attrs["type"] = value; }
        }

        public string value
        {
            get { return str("value") ?? (type == "radio" || type == "checkbox" ? "on" : ""); }
            set { attrs["value"] = value; }
        }

        // Checking a radio unchecks the others of its group (same name, same form).
        public bool @checked
        {
            get { return truthy("checked"); }
            set
            {
                attrs["checked"] = value;
                if (!value || type != "radio")
                    return;
                Element scope = parent;
                while (scope != null && scope.tagName != "FORM" && scope.parent != null)
                    scope = scope.parent;
                List<Element> list = new List<Element>();
                if (scope != null)
                    scope.collect(list);
                foreach (Element e in list)
                    if (e != this && e is InputElement && ((InputElement)e).type == "radio"
                        && string.Equals(e.getAttribute("name", 0) as string, getAttribute("name", 0) as string, StringComparison.OrdinalIgnoreCase))
                        e.attrs["checked"] = false;
            }
        }

        public string src { get { return str("src") ?? ""; } set { attrs["src"] = value; } }

        public void select()
        {
            selStart = 0;
            selEnd = value.Length;
            focus();
        }

        public IHTMLTxtRange createTextRange() { return new TxtRange(this, 0, value.Length); }
        internal override string editValue { get { return value; } set { this.value = value; } }

        protected override object special(string name)
        {
            switch (name)
            {
                case "value": return value;
                case "checked": return @checked;
                case "readonly": return truthy("readonly");
                case "type": return type;
                default: return base.special(name);
            }
        }

        protected override bool setSpecial(string name, object v)
        {
            if (name != "checked")
                return base.setSpecial(name, v);
            @checked = toBool(v);
            return true;
        }
    }

    public class SelectElement : Element, IHTMLSelectElement
    {
        public List<OptionElement> options
        {
            get
            {
                List<Element> all = new List<Element>();
                collect(all);
                return all.FindAll(e => e is OptionElement).ConvertAll(e => (OptionElement)e);
            }
        }

        public int size { get { return px(attrs["size"]); } set { attrs["size"] = value; } }
        public string type { get { return truthy("multiple") ? "select-multiple" : "select-one"; } }

        public int length
        {
            get { return options.Count; }
            set
            {
                List<OptionElement> o = options;
                for (int i = o.Count - 1; i >= Math.Max(0, value); i--)
                    o[i].remove();
            }
        }

        // The first selected option; for select-one with none marked, the first option (as IE shows it).
        public int selectedIndex
        {
            get
            {
                List<OptionElement> o = options;
                int i = o.FindIndex(x => x.truthy("selected"));
                return i < 0 && type == "select-one" && o.Count > 0 ? 0 : i;
            }
            set
            {
                List<OptionElement> o = options;
                for (int i = 0; i < o.Count; i++)
                    o[i].attrs["selected"] = i == value;
            }
        }

        public string value
        {
            get { int i = selectedIndex; return i < 0 ? "" : options[i].value; }
            set { selectedIndex = options.FindIndex(o => o.value == value); }
        }

        public void add(IHTMLElement element, object before)
        {
            int at = before == null ? -1 : Markup.toInt(before);
            List<OptionElement> o = options;
            if (at >= 0 && at < o.Count)
                o[at].parent.insert(o[at].parent.nodes.IndexOf(o[at]), element);
            else
                append(element);
        }

        public object item(object name, object index)
        {
            List<OptionElement> o = options;
            if (name is string)
                o = o.FindAll(x => x.id == (string)name || (string)name == x.getAttribute("name", 0) as string);
            int i = name is string ? Markup.toInt(index) : Markup.toInt(name);
            return i >= 0 && i < o.Count ? o[i] : null;
        }

        protected override object special(string name)
        {
            if (name == "value") return value;
            if (name == "type") return type;
            return base.special(name);
        }

        protected override bool setSpecial(string name, object v)
        {
            if (name != "value")
                return base.setSpecial(name, v);
            value = Convert.ToString(v, CultureInfo.InvariantCulture);
            return true;
        }
    }

    public class OptionElement : Element, IHTMLOptionElement
    {
        SelectElement select
        {
            get
            {
                for (Element p = parent; p != null; p = p.parent)
                    if (p is SelectElement)
                        return (SelectElement)p;
                return null;
            }
        }

        public bool selected
        {
            get
            {
                SelectElement s = select;
                return s != null && s.type == "select-one" ? s.selectedIndex == s.options.IndexOf(this) : truthy("selected");
            }
            set
            {
                SelectElement s = select;
                if (s != null && s.type == "select-one" && value)
                    s.selectedIndex = s.options.IndexOf(this);
                else
                    attrs["selected"] = value;
            }
        }

        public string value { get { return str("value") ?? innerText; } set { attrs["value"] = value; } }
        public string text { get { return innerText; } set { innerText = value; } }

        protected override object special(string name)
        {
            if (name == "value") return value;
            if (name == "selected") return selected;
            return base.special(name);
        }
    }

    public class TextAreaElement : Element, IHTMLTextAreaElement
    {
        string current;                                          // the live value, once changed

        public string value { get { return current ?? innerText; } set { current = value; } }
        public IHTMLTxtRange createTextRange() { return new TxtRange(this, 0, value.Length); }
        internal override string editValue { get { return value; } set { this.value = value; } }

        protected override object special(string name)
        {
            switch (name)
            {
                case "value": return value;
                case "type": return "textarea";
                case "readonly": return truthy("readonly");
                default: return base.special(name);
            }
        }

        protected override bool setSpecial(string name, object v)
        {
            if (name != "value")
                return base.setSpecial(name, v);
            value = Convert.ToString(v, CultureInfo.InvariantCulture);
            return true;
        }
    }

    public class ImgElement : Element, IHTMLImgElement
    {
        public string src { get { return str("src") ?? ""; } set { attrs["src"] = value; } }
    }

    public class AnchorElement : Element, IHTMLAnchorElement
    {
        public string href { get { return str("href") ?? ""; } set { attrs["href"] = value; } }

        protected override object special(string name)
        {
            return name == "type" ? (object)(str("type") ?? "") : base.special(name);
        }
    }

    public class BodyElement : Element, IHTMLBodyElement
    {
        public string background { get { return str("background"); } set { attrs["background"] = value; } }
        public object bgColor { get { return attrs["bgColor"]; } set { attrs["bgColor"] = value; } }
        public override int clientWidth { get { return doc.window.innerWidth; } }
        public override int clientHeight { get { return doc.window.innerHeight; } }
    }

    public class FormElement : Element, IHTMLFormElement
    {
        // Sends the form's fields to its action (GET or POST) and loads the reply into its target window.
        public void submit()
        {
            // enctype is ignored: fields are always URL-encoded and file inputs are left out. IE
            // sends multipart form data when enctype asks for it.
            Window w = doc.window;
            Encoding enc;
            try { enc = Encoding.GetEncoding(doc.charset); }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException) { enc = Encoding.UTF8; }
            StringBuilder q = new StringBuilder();
            List<Element> all = new List<Element>();
            collect(all);
            foreach (Element e in all)
            {
                string n = e.getAttribute("name", 0) as string, v;
                InputElement i = e as InputElement;
                if (string.IsNullOrEmpty(n) || e.disabled)
                    continue;
                if (i != null)
                {
                    if (Array.IndexOf(new[] { "submit", "button", "reset", "image", "file" }, i.type) >= 0 || (i.type == "radio" || i.type == "checkbox") && !i.@checked)
                        continue;
                    v = i.value;
                }
                else if (e is SelectElement)
                    v = ((SelectElement)e).value;
                else if (e is TextAreaElement)
                    v = ((TextAreaElement)e).value;
                else
                    continue;
                q.Append(q.Length > 0 ? "&" : "").Append(Markup.urlEncode(n, enc)).Append('=').Append(Markup.urlEncode(v, enc));
            }
            string action = w.resolve(string.IsNullOrEmpty(str("action")) ? w.url : str("action"));
            string target = str("target");
            Window tw = string.IsNullOrEmpty(target) || target == "_self" ? w : (Window)w.open("", target, "", false);
            w.browser.log.Add("submit " + str("name") + " " + action);
            if ("get".Equals(str("method"), StringComparison.OrdinalIgnoreCase))
                tw.navigate(action.Split('?')[0] + "?" + q);
            else
                tw.navigate(action, q.ToString());
        }
    }

    public class TableElement : Element, IHTMLTable { }

    public class TableRowElement : Element, IHTMLTableRow { }

    // An XML data island: its content is the raw XML text, given by innerHTML and getAttribute("xml");
    // getAttribute("documentElement") is the parsed root, or null when the content is not XML.
    public class XmlIslandElement : Element
    {
        protected override object special(string name)
        {
            if (name == "xml")
                return innerHTML;
            if (name != "documentelement")
                return base.special(name);
            try
            {
                System.Xml.XmlDocument x = new System.Xml.XmlDocument();
                // The root returned here is a System.Xml XmlElement, not the MSXML node that IE's
                // data islands give.
                x.LoadXml(innerHTML);
                return x.DocumentElement;
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }
    }

    // An element's inline style: css names to values; unset ones read as null.
    public class Style : IHTMLStyle, IHTMLStyle2
    {
        public OrderedDictionary values = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

        static string css(string name)
        {
            return Regex.Replace(name, "[A-Z]", m => "-" + m.Value.ToLowerInvariant());
        }

        public string get(string name) { return values[css(name)] as string; }

        public void set(string name, object v)
        {
            string s = v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
            if (s.Length == 0)
                values.Remove(css(name));
            else
                values[css(name)] = s;
        }

        void setPx(string name, object v) { set(name, v is int ? v + "px" : v); }

        public object top { get { return get("top"); } set { setPx("top", value); } }
        public object left { get { return get("left"); } set { setPx("left", value); } }
        public object width { get { return get("width"); } set { setPx("width", value); } }
        public object height { get { return get("height"); } set { setPx("height", value); } }
        public int pixelTop { get { return Element.px(top); } set { top = value; } }
        public int pixelLeft { get { return Element.px(left); } set { left = value; } }
        public int pixelWidth { get { return Element.px(width); } set { width = value; } }
        public int pixelHeight { get { return Element.px(height); } set { height = value; } }
        public object color { get { return get("color"); } set { set("color", value); } }
        public object backgroundColor { get { return get("backgroundColor"); } set { set("backgroundColor", value); } }
        public string visibility { get { return get("visibility"); } set { set("visibility", value); } }
        public string display { get { return get("display"); } set { set("display", value); } }
        public string cursor { get { return get("cursor"); } set { set("cursor", value); } }
        public string position { get { return get("position"); } set { set("position", value); } }
        public string direction { get { return get("direction"); } set { set("direction", value); } }
        public string borderLeftStyle { get { return get("borderLeftStyle"); } set { set("borderLeftStyle", value); } }
        public object borderLeftWidth { get { return get("borderLeftWidth"); } set { set("borderLeftWidth", value); } }
        public object paddingLeft { get { return get("paddingLeft"); } set { set("paddingLeft", value); } }
        public object paddingRight { get { return get("paddingRight"); } set { set("paddingRight", value); } }
        public object paddingTop { get { return get("paddingTop"); } set { set("paddingTop", value); } }
        public object paddingBottom { get { return get("paddingBottom"); } set { set("paddingBottom", value); } }

        public string cssText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (System.Collections.DictionaryEntry e in values)
                    sb.Append(sb.Length > 0 ? "; " : "").Append(e.Key).Append(": ").Append(e.Value);
                return sb.ToString();
            }
            set
            {
                values.Clear();
                foreach (string part in (value ?? "").Split(';'))
                {
                    int c = part.IndexOf(':');
                    if (c > 0)
                        set(part.Substring(0, c).Trim().ToLowerInvariant(), part.Substring(c + 1).Trim());
                }
            }
        }

        // pixelLeft/pixelTop/pixelWidth/pixelHeight take a number of pixels; other names are css properties.
        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags)
        {
            string n = strAttributeName;
            if (n.StartsWith("pixel", StringComparison.OrdinalIgnoreCase) && n.Length > 5)
                setPx(n.Substring(5).ToLowerInvariant(), Convert.ToInt32(AttributeValue, CultureInfo.InvariantCulture));
            else
                set(n, AttributeValue);
        }

        public object getAttribute(string strAttributeName, int lFlags)
        {
            return get(strAttributeName);
        }
    }

    // The computed style: what the inline style says.
    public class CurrentStyle : IHTMLCurrentStyle
    {
        /// <summary>
        /// Only the inline style is read, with no stylesheets, inheritance or defaults, so unset
        /// properties read as null. IE's currentStyle gives computed values such as 0px or none.
        /// </summary>
        readonly Style s;
        internal CurrentStyle(Style s) { this.s = s; }
        public string borderLeftStyle { get { return s.borderLeftStyle; } }
        public object borderLeftWidth { get { return s.borderLeftWidth; } }
        public object paddingLeft { get { return s.paddingLeft; } }
        public object paddingRight { get { return s.paddingRight; } }
        public object paddingTop { get { return s.paddingTop; } }
        public object paddingBottom { get { return s.paddingBottom; } }
        public string visibility { get { return s.visibility; } }
        public string display { get { return s.display; } }
    }
}
