// Stand-in for the browser's DOM interop (namespace mshtml), which can't be had here: the
// interfaces, with the members and accessors that DOMWndData.cs (D), EventProcessor.cs (E) and
// GUIManager.cs (G) use. Comments name the call sites.
using System;

namespace mshtml
{
    public interface IHTMLWindow2
    {
        IHTMLDocument2 document { get; }                 // D:119 D:1344 D:2575 ... E:111 G:70
        IHTMLFramesCollection2 frames { get; }           // D:2400 D:2423 D:2471 D:2505 D:2993 D:3548 D:3569 D:3596 D:3910 D:4390
        string name { get; }                             // D:2435 D:2509 D:3555
        IHTMLWindow2 self { get; }                       // D:2826  (win.self != win.self.top)
        IHTMLWindow2 top { get; }                        // D:3050 D:3569 D:4861 D:4879-4904 E:504 E:1150 E:1168 E:1190
        IHTMLWindow2 parent { get; }                     // D:2993 D:3547 D:4390 D:4398 D:4402
        object opener { get; }                           // D:4435 E:213   (only compared with null)
        bool closed { get; }                             // D:1313 D:1390 D:1896 D:2649 D:3696 ... E:197 E:206 E:1297
        string status { set; }                           // D:1315 E:447
        IHTMLLocation location { get; }                  // D:3983 D:4319 D:4343 D:4369 D:4393 D:4768 (.replace)
        IHTMLScreen screen { get; }                      // D:1716 D:1717 D:4354
        IHTMLOptionElementFactory Option { get; }        // D:1138
        IHTMLEventObj @event { get; }                    // E:267 E:1220
        object execScript(string code, string language); // D:1362 D:1366 D:2576 D:2577 D:2985 D:3044 D:3058 D:3968 D:4386 D:4405 D:4412 E:439
        int setInterval(string expression, int msec, ref object language);  // D:2362 D:4234
        int setTimeout(string expression, int msec, ref object language);   // D:2768 D:2864 (result ignored)
        void clearInterval(int timerID);                 // D:4248 D:4827
        void alert(string message);                      // D:1392 D:3501
        bool confirm(string message);                    // D:1654 D:2730 D:3266 D:3334
        void moveTo(int x, int y);                       // D:1017 D:1712 D:2689 D:2727 D:2941 D:3263 D:3331
        void moveBy(int x, int y);                       // D:1021
        void resizeTo(int x, int y);                     // D:1028 D:1716-1718 D:2929
        void resizeBy(int x, int y);                     // D:1032
        void showHelp(string helpURL, object helpArg, string features); // D:1644 (called with 3 strings)
        IHTMLWindow2 open(string url, string name, string features, bool replace); // D:3109 D:3735 D:3981 D:3988 D:4365 D:4806
        void focus();                                    // D:3124 D:3984 D:4323 E:1312
        void blur();                                     // D:3982 D:4316
        void close();                                    // D:2714 D:4450 E:199 E:214
    }
    public interface IHTMLWindow3
    {
        int screenLeft { get; }                          // D:1735 D:2938 D:4351 D:4357
        int screenTop { get; }                           // D:1736 D:2934 D:4352 D:4358
    }
    public interface IHTMLWindow4
    {
        object frameElement { get; }                     // D:924 (real PIA: IHTMLFrameBase; used "as IHTMLElement")
    }
    public interface IHTMLFramesCollection2
    {
        object item(ref object pvarIndex);               // D:920 D:2433 D:2469 D:2505 D:3552 D:3592 (boxed int index)
        int length { get; }                              // D:917 D:2428 D:2466 D:2471 D:2995 D:3549 D:3589 D:3596 D:4390
    }
    public interface IHTMLScreen
    {
        int availWidth { get; }                          // D:1716 D:1717 D:4354
        int availHeight { get; }                         // D:1716 D:1717 D:4354
    }
    public interface IHTMLLocation
    {
        void replace(string bstr);                       // D:3983 D:4319 D:4343 D:4369 D:4393 D:4768
    }
    public interface IHTMLDocument2
    {
        IHTMLElementCollection all { get; }              // D:119 D:1509 D:1671 D:2575 D:2611 D:2698 D:3121 D:3344 D:3763 E:443
        IHTMLElement body { get; }                       // D:1043 D:1052 D:1063 D:1344 D:1737 D:2166 D:2598-2608 D:4445 D:4492
        IHTMLElement activeElement { get; }              // E:111 E:113 E:1305 E:1307
        IHTMLElementCollection forms { get; }            // D:3041 E:433
        IHTMLElementCollection scripts { get; }          // D:2742-2744 E:937-938
        IHTMLFramesCollection2 frames { get; }           // D:915
        IHTMLSelectionObject selection { get; }          // D:1933 D:4709
        IHTMLWindow2 parentWindow { get; }               // D:3124 E:382 E:1054
        string title { get; set; }                       // get D:2685 D:2696 D:4861; set D:999
        string readyState { get; }                       // D:2587 D:2762
        string cookie { get; set; }                      // get D:4511-4513 D:4528 D:4541-4543; set D:4564-4569 D:4596-4601
        string charset { get; }                          // G:70
        string url { get; }                              // ClientManager.setContainer
        void write(params object[] psarray);             // D:3114 (one string)
        IHTMLElement createElement(string eTag);         // D:2604
    }
    public interface IHTMLDocument3
    {
        bool attachEvent(string @event, object pdisp);   // D:3030-3038 E:424-432
    }
    public interface IHTMLElementCollection
    {
        int length { get; }                              // D:1336 D:3042 D:3346 E:434
        object item(object name, object index);          // D:183 D:203 D:210 D:650 D:1338 D:1519 D:1671 D:2575 D:2611 D:2698 D:2743 ... E:435 E:443 E:938
        object tags(object tagName);                     // D:3344 (cast to IHTMLElementCollection)
    }
    public interface IHTMLElement
    {
        string id { get; }                               // D:165 D:278 D:613 D:674 D:804 D:928 D:1533-1536 E:580 E:629
        string tagName { get; }                          // D:1438 D:1551 D:1587 D:1588 D:3632 E:239 E:376 E:611 E:695 E:784 E:852 E:860
        string className { get; set; }                   // get D:2132; set D:1054 D:1102
        string title { set; }                            // D:903 D:931 E:310-347
        string innerHTML { get; set; }                   // get D:1675 D:2702 D:2751 D:2878 D:2898 D:2949 D:3066 D:3530 E:624 E:627; set D:1174 D:2581 D:2607 D:2608 D:4445
        string innerText { get; }                        // E:582 E:631
        IHTMLElement parentElement { get; }              // D:505 D:539 D:662 D:687 D:1541 D:1588-1605 D:2210 D:3629-3631
        IHTMLStyle style { get; }                        // D:209 D:223 D:438 D:558 D:620-641 D:1338 D:1344 D:1787 D:1877 D:1910 D:2141 D:2204
        object document { get; }                         // D:1932 D:4709 E:382 (cast to IHTMLDocument2)
        int offsetLeft { get; }                          // D:1870
        int offsetTop { get; }                           // D:397 D:1874
        int offsetWidth { get; }                         // D:393 D:399
        int offsetHeight { get; }                        // D:398
        IHTMLElement offsetParent { get; }               // D:1879
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags); // D:865 D:950 D:975 D:988 D:989 D:1157 D:1160 D:3401
        object getAttribute(string strAttributeName, int lFlags); // D:271 D:403 D:929 D:1263 D:3279-3289 D:3355 D:3366 D:3638 D:3938 E:59 E:115 ...
        void insertAdjacentHTML(string where, string html); // D:3122
    }
    public interface IHTMLElement2
    {
        IHTMLCurrentStyle currentStyle { get; }          // D:414 D:1788
        string dir { get; }                              // D:581 D:4494
        int clientWidth { get; }                         // D:1738 D:1794 D:2166 D:2927 D:4357 E:281
        int clientHeight { get; }                        // D:1737 D:1808 D:2169 D:2923 D:4356
        object readyState { get; }                       // D:1673 D:2744 D:3278 D:3361 (.Equals("complete"); object in real PIA)
        void focus();                                    // D:702 D:1299 D:1966 E:1308
        bool attachEvent(string @event, object pdisp);   // D:3087 D:3088 D:3406 D:4697
        void detachEvent(string @event, object pdisp);   // D:4757
    }
    public interface IHTMLElement3
    {
        bool disabled { get; set; }                      // get D:1909 D:2204; set D:851
    }
    public interface IHTMLDOMNode
    {
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild); // D:2604 (receiver is the DOCUMENT cast to IHTMLDOMNode)
    }
    public interface IHTMLStyle
    {
        object top { set; }                              // D:461 D:462 D:463 D:470  (object in real PIA)
        object left { set; }                             // D:472 D:474-476
        object width { set; }                            // D:464 D:465
        object height { set; }                           // D:466 D:467
        object color { set; }                            // D:753
        object backgroundColor { set; }                  // D:754
        string visibility { get; set; }                  // set D:794 D:808-811 D:831; get D:1910 D:2204
        string display { get; }                          // D:1911 D:2204
        string cursor { set; }                           // D:1341 D:1344
        string cssText { get; set; }                     // set D:1082; get D:2145
        string position { get; }                         // D:1877
        string borderLeftStyle { get; }                  // D:441
        object borderLeftWidth { get; }                  // D:443 (as String)
        object paddingLeft { get; }                      // D:1798 ((String) cast)
        object paddingRight { get; }                     // D:1802
        object paddingTop { get; }                       // D:1812
        object paddingBottom { get; }                    // D:1816
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags); // D:886 ("pixelLeft"/"pixelTop"/"pixelWidth"/"pixelHeight", boxed int)
    }
    public interface IHTMLStyle2
    {
        string direction { get; }                        // D:562
        string position { set; }                         // D:879
    }
    public interface IHTMLCurrentStyle
    {
        string borderLeftStyle { get; }                  // D:416 D:417
        object borderLeftWidth { get; }                  // D:419 (as String)
        object paddingLeft { get; }                      // D:1799
        object paddingRight { get; }                     // D:1803
        object paddingTop { get; }                       // D:1813
        object paddingBottom { get; }                    // D:1817
    }
    public interface IHTMLInputElement
    {
        string type { get; }                             // D:193 D:1448-1468 (lower case: "radio", "checkbox", "text", ...)
        string value { get; set; }                       // get D:734 D:2013 D:2054; set D:735 D:736
        bool @checked { get; set; }                      // get D:1694 D:1980 D:2033 D:2117 E:659; set D:1408
        void select();                                   // D:716
        IHTMLTxtRange createTextRange();                 // D:4968
    }
    public interface IHTMLOptionButtonElement
    {
        bool @checked { set; }                           // D:1231 D:1244
    }
    public interface IHTMLSelectElement
    {
        int size { set; }                                // D:963
        int length { get; set; }                         // set D:1123 (=0 clears); get D:2080
        string type { get; }                             // D:2022 ("select-one"/"select-multiple")
        string value { get; set; }                       // get D:2024; set E:541
        bool disabled { get; set; }                      // E:552-554
        void add(IHTMLElement element, object before);   // D:1140 (before = null)
        object item(object name, object index);         // D:2082 (item(i, 0) as IHTMLOptionElement)
    }
    public interface IHTMLOptionElement
    {
        bool selected { get; }                           // D:2084
        string value { get; }                            // D:2086
    }
    public interface IHTMLOptionElementFactory
    {
        IHTMLOptionElement create(object text, object value, object defaultselected, object selected); // D:1138 (string, string, false, false)
    }
    public interface IHTMLTextAreaElement
    {
        string value { get; }                            // D:2017
        IHTMLTxtRange createTextRange();                 // D:4964
    }
    public interface IHTMLImgElement
    {
        string src { get; set; }                         // set D:1327; get D:2044
    }
    public interface IHTMLAnchorElement
    {
        string href { get; }                             // E:787
    }
    public interface IHTMLBodyElement
    {
        string background { set; }                       // D:1044
        object bgColor { set; }                          // D:1063 (object in real PIA)
    }
    public interface IHTMLFormElement
    {
        void submit();                                   // D:2611
    }
    public interface IHTMLTable { }                      // type test only: D:511 D:1590 D:1594
    public interface IHTMLTableRow { }                   // type test only: D:666
    public interface IHTMLTxtRange
    {
        string text { get; set; }                        // get D:1919 D:4713 D:4723; set D:1937
        IHTMLElement parentElement();                    // D:1935 D:4714 (compared by reference with the control)
        void select();                                   // D:1938 D:4746
        int move(string Unit, int Count);                // D:4745 ("character", pos)
        int moveStart(string Unit, int Count);           // D:4722
        int moveEnd(string Unit, int Count);             // D:4725
    }
    public interface IHTMLTextRangeMetrics2
    {
        IHTMLRect getBoundingClientRect();               // D:4716 D:4717 D:4727
    }
    public interface IHTMLRect
    {
        int top { get; }                                 // D:4720
        int left { get; }                                // D:4720
    }
    public interface IHTMLSelectionObject
    {
        object createRange();                            // D:1933 D:4709 (cast to IHTMLTxtRange)
    }
    public interface IHTMLEventObj
    {
        string type { get; }                             // E:235 E:269 E:368 E:1220
        IHTMLElement srcElement { get; }                 // E:237 E:239 E:268 E:369 E:695 E:784 E:786
        int keyCode { get; set; }                        // get E:243 E:666 E:768 E:774; set E:253 (=35) E:750 (=0)
        bool cancelBubble { set; }                       // E:512 E:518 E:649
        bool returnValue { set; }                        // ClientManager.onEvent
        bool altKey { get; }                             // E:677
        bool ctrlKey { get; }                            // E:679
        bool shiftKey { get; }                           // E:681
        int button { get; }                              // E:690
        int clientX { get; }                             // E:702
        int clientY { get; }                             // E:702
        int offsetX { get; }                             // E:281 E:702
        int offsetY { get; }                             // E:702
    }
    public interface IHTMLEventObj2
    {
        object getAttribute(string strAttributeName, int lFlags); // E:373 ("mySrc")
    }
    public interface IHTMLEventObj4
    {
        int wheelDelta { get; }                          // E:707
    }
    public interface IOleCommandTarget
    {
        void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut); // D:4209 (int also compiles)
    }
}
