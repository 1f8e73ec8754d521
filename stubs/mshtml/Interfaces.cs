// Stand-in for the browser's DOM interop (namespace mshtml), which can't be had here: the
// interfaces, with the members and accessors that DOMWndData.cs, EventProcessor.cs and
// GUIManager.cs use.
using System;

namespace mshtml
{
    /// <summary>
    /// Unlike the interfaces of the mshtml interop assembly, these carry no ComImport or Guid
    /// attribute, so a COM object from the browser cannot be cast to them; each also declares only
    /// some of the real interface's members.
    /// </summary>
    public interface IHTMLWindow2
    {
        IHTMLDocument2 document { get; }
        IHTMLFramesCollection2 frames { get; }
        string name { get; }
        IHTMLWindow2 self { get; }                       // (win.self != win.self.top)
        IHTMLWindow2 top { get; }
        IHTMLWindow2 parent { get; }
        object opener { get; }                           // (only compared with null)
        bool closed { get; }
        /// <summary>
        /// The real IHTMLWindow2.status can be read as well as set; this stub declares only the
        /// setter.
        /// </summary>
        string status { set; }
        IHTMLLocation location { get; }                  // (.replace)
        IHTMLScreen screen { get; }
        IHTMLOptionElementFactory Option { get; }
        IHTMLEventObj @event { get; }
        object execScript(string code, string language);
        int setInterval(string expression, int msec, ref object language);
        int setTimeout(string expression, int msec, ref object language);   // (result ignored)
        void clearInterval(int timerID);
        void alert(string message);
        bool confirm(string message);
        void moveTo(int x, int y);
        void moveBy(int x, int y);
        void resizeTo(int x, int y);
        void resizeBy(int x, int y);
        void showHelp(string helpURL, object helpArg, string features); // (called with 3 strings)
        IHTMLWindow2 open(string url, string name, string features, bool replace);
        void focus();
        void blur();
        void close();
    }
    public interface IHTMLWindow3
    {
        int screenLeft { get; }
        int screenTop { get; }
    }
    public interface IHTMLWindow4
    {
        object frameElement { get; }                     // (real PIA: IHTMLFrameBase; used "as IHTMLElement")
    }
    public interface IHTMLFramesCollection2
    {
        object item(ref object pvarIndex);               // (boxed int index)
        int length { get; }
    }
    public interface IHTMLScreen
    {
        int availWidth { get; }
        int availHeight { get; }
    }
    public interface IHTMLLocation
    {
        void replace(string bstr);
    }
    public interface IHTMLDocument2
    {
        IHTMLElementCollection all { get; }
        IHTMLElement body { get; }
        IHTMLElement activeElement { get; }
        IHTMLElementCollection forms { get; }
        IHTMLElementCollection scripts { get; }
        IHTMLFramesCollection2 frames { get; }
        IHTMLSelectionObject selection { get; }
        IHTMLWindow2 parentWindow { get; }
        string title { get; set; }
        string readyState { get; }
        string cookie { get; set; }
        string charset { get; }
        string url { get; }                              // ClientManager.setContainer
        void write(params object[] psarray);             // (one string)
        IHTMLElement createElement(string eTag);
    }
    public interface IHTMLDocument3
    {
        bool attachEvent(string @event, object pdisp);
    }
    public interface IHTMLElementCollection
    {
        int length { get; }
        object item(object name, object index);
        object tags(object tagName);                     // (cast to IHTMLElementCollection)
    }
    public interface IHTMLElement
    {
        string id { get; }
        string tagName { get; }
        string className { get; set; }
        /// <summary>
        /// The real IHTMLElement.title has a getter as well; only the setter is declared here.
        /// </summary>
        string title { set; }
        string innerHTML { get; set; }
        string innerText { get; }
        IHTMLElement parentElement { get; }
        IHTMLStyle style { get; }
        object document { get; }                         // (cast to IHTMLDocument2)
        int offsetLeft { get; }
        int offsetTop { get; }
        int offsetWidth { get; }
        int offsetHeight { get; }
        IHTMLElement offsetParent { get; }
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags);
        object getAttribute(string strAttributeName, int lFlags);
        void insertAdjacentHTML(string where, string html);
    }
    public interface IHTMLElement2
    {
        IHTMLCurrentStyle currentStyle { get; }
        string dir { get; }
        int clientWidth { get; }
        int clientHeight { get; }
        object readyState { get; }                       // (.Equals("complete"); object in real PIA)
        void focus();
        bool attachEvent(string @event, object pdisp);
        void detachEvent(string @event, object pdisp);
    }
    public interface IHTMLElement3
    {
        bool disabled { get; set; }
    }
    public interface IHTMLDOMNode
    {
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild); // (receiver is the DOCUMENT cast to IHTMLDOMNode)
    }
    public interface IHTMLStyle
    {
        object top { set; }                              // (object in real PIA)
        object left { set; }
        object width { set; }
        object height { set; }
        object color { set; }
        object backgroundColor { set; }
        string visibility { get; set; }
        /// <summary>
        /// The real IHTMLStyle.display can also be set; this stub gives only the getter.
        /// </summary>
        string display { get; }
        string cursor { set; }
        string cssText { get; set; }
        string position { get; }
        string borderLeftStyle { get; }
        object borderLeftWidth { get; }                  // (as String)
        object paddingLeft { get; }                      // ((String) cast)
        object paddingRight { get; }
        object paddingTop { get; }
        object paddingBottom { get; }
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags); // ("pixelLeft"/"pixelTop"/"pixelWidth"/"pixelHeight", boxed int)
    }
    public interface IHTMLStyle2
    {
        string direction { get; }
        /// <summary>
        /// The real IHTMLStyle2.position can also be read; only the setter is declared here.
        /// </summary>
        string position { set; }
    }
    public interface IHTMLCurrentStyle
    {
        string borderLeftStyle { get; }
        object borderLeftWidth { get; }                  // (as String)
        object paddingLeft { get; }
        object paddingRight { get; }
        object paddingTop { get; }
        object paddingBottom { get; }
    }
    public interface IHTMLInputElement
    {
        string type { get; }                             // (lower case: "radio", "checkbox", "text", ...)
        string value { get; set; }
        bool @checked { get; set; }
        void select();
        IHTMLTxtRange createTextRange();
    }
    public interface IHTMLOptionButtonElement
    {
        /// <summary>
        /// The real IHTMLOptionButtonElement.checked has a getter too; this stub declares only the
        /// setter.
        /// </summary>
        bool @checked { set; }
    }
    public interface IHTMLSelectElement
    {
        int size { set; }
        int length { get; set; }
        string type { get; }                             // ("select-one"/"select-multiple")
        string value { get; set; }
        bool disabled { get; set; }
        void add(IHTMLElement element, object before);   // (before = null)
        object item(object name, object index);         // (item(i, 0) as IHTMLOptionElement)
    }
    public interface IHTMLOptionElement
    {
        bool selected { get; }
        string value { get; }
    }
    public interface IHTMLOptionElementFactory
    {
        IHTMLOptionElement create(object text, object value, object defaultselected, object selected); // (string, string, false, false)
    }
    public interface IHTMLTextAreaElement
    {
        string value { get; }
        IHTMLTxtRange createTextRange();
    }
    public interface IHTMLImgElement
    {
        string src { get; set; }
    }
    public interface IHTMLAnchorElement
    {
        string href { get; }
    }
    public interface IHTMLBodyElement
    {
        /// <summary>
        /// The real IHTMLBodyElement.background and bgColor can also be read; the stub gives only
        /// setters.
        /// </summary>
        string background { set; }
        object bgColor { set; }                          // (object in real PIA)
    }
    public interface IHTMLFormElement
    {
        void submit();
    }
    public interface IHTMLTable { }                      // type test only
    public interface IHTMLTableRow { }                   // type test only
    public interface IHTMLTxtRange
    {
        string text { get; set; }
        IHTMLElement parentElement();                    // (compared by reference with the control)
        void select();
        int move(string Unit, int Count);                // ("character", pos)
        int moveStart(string Unit, int Count);
        int moveEnd(string Unit, int Count);
    }
    public interface IHTMLTextRangeMetrics2
    {
        IHTMLRect getBoundingClientRect();
    }
    public interface IHTMLRect
    {
        int top { get; }
        int left { get; }
    }
    public interface IHTMLSelectionObject
    {
        object createRange();                            // (cast to IHTMLTxtRange)
    }
    public interface IHTMLEventObj
    {
        string type { get; }
        IHTMLElement srcElement { get; }
        int keyCode { get; set; }
        bool cancelBubble { set; }
        bool returnValue { set; }                        // ClientManager.onEvent
        bool altKey { get; }
        bool ctrlKey { get; }
        bool shiftKey { get; }
        int button { get; }
        int clientX { get; }
        int clientY { get; }
        int offsetX { get; }
        int offsetY { get; }
    }
    public interface IHTMLEventObj2
    {
        object getAttribute(string strAttributeName, int lFlags); // ("mySrc")
    }
    public interface IHTMLEventObj4
    {
        int wheelDelta { get; }
    }
    public interface IOleCommandTarget
    {
        void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut); // (int also compiles)
    }
}
