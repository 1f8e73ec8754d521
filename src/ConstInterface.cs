/*
 * Holds the browser client's fixed values as one class of constants and static readonly strings,
 * with no methods and no instance state. The char and int constants are codes: control, data,
 * event and command types, task modes and levels, movement units, key codes, and numbered
 * client-script commands. The string fields hold XML tag and attribute names, HTML element names,
 * DOM event names, cursor and window-feature strings, cookie names and break-level labels. Letters
 * repeat across groups, so a code means something only when compared with its own group's
 * constants. Only the opening data tag is built from other fields, so it depends on the fields
 * declared above it.
 */
using System;
using System.Windows.Forms;

namespace browserClient
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly. It declares no
    /// constructor, so the compiler supplies a public parameterless one, but every member is static
    /// (const members are implicitly static) and is reached through the class name.
    /// </summary>
    class ConstInterface
    {
        /// <summary>
        /// The four conversion codes are the control characters 1 to 4 rather than letters, so none
        /// of them can equal a printable letter code defined below. They pair as opposite
        /// directions: 1 against 3 and 2 against 4.
        /// </summary>
        public const char STR_2_HTML = (char)1;
        public const char SEQ_2_HTML = (char)2;
        public const char HTML_2_STR = (char)3;
        public const char HTML_2_SEQ = (char)4;

        /// <summary>
        /// 'N' also stands for numeric data, event type none, table refresh none, open-window state
        /// none and unload state none, so a char read from elsewhere must be tested only against
        /// the constants of the group it belongs to.
        /// </summary>
        public const char CTRL_TYPE_NONE = 'N';
        /// <summary>
        /// 'L' belongs to the control-type group that continues with CTRL_TYPE_BUTTON further down.
        /// </summary>
        public const char CTRL_TYPE_STATIC = 'L'; //Label field ("Text" HTML object)

        /// <summary>
        /// These equal the Windows virtual-key codes for Ctrl (0x11) and Shift (0x10), the same
        /// numbering used by the KEY_ codes further down.
        /// </summary>
        public const int KEY_CTRL = 17;
        public const int KEY_SHIFT = 16;

        /// <summary>
        /// The int and the string must stay equal, since the string is the decimal text of the int;
        /// changing one alone makes the two forms of the timer id disagree.
        /// </summary>
        public const int OPENWIN_TIMER = 9876;
        public const string OPENWIN_TIMER_STR = "9876";
        public const int RIGHT_BUTTON_PRESSED = 2;  // 2 = right mouse button, 1 = left mouse button, 4 = center button of mouse

        /// <summary>
        /// The operation codes do not form a dense range. The ordinary ones lie between 2 and 14
        /// with gaps, while loop, else and server take 97, 98 and 99.
        /// </summary>
        public const int MG_OPER_VERIFY = 2;
        public const int MG_OPER_BLOCK = 5;
        public const int MG_OPER_LOOP = 97;
        public const int MG_OPER_ELSE = 98;
        /// <summary>
        /// End-block is 6, numerically between block (5) and call (7), even though it is declared
        /// after loop and else.
        /// </summary>
        public const int MG_OPER_ENDBLOCK = 6;
        public const int MG_OPER_CALL = 7;
        public const int MG_OPER_EVALUATE = 8;
        public const int MG_OPER_UPDATE = 9;
        public const int MG_OPER_RAISE_EVENT = 14;
        public const int MG_OPER_SERVER = 99;

        /// <summary>
        /// The first and last record markers are the extreme Int32 values, -2147483648 and
        /// 2147483647. A real position equal to either extreme cannot be told apart from the
        /// marker.
        /// </summary>
        public const int MG_DATAVIEW_FIRST_RECORD = Int32.MinValue;
        public const int MG_DATAVIEW_LAST_RECORD = Int32.MaxValue;

        /// <summary>
        /// The three record operations are lowercase letters. OP_NONE is a space, not '\0', so a
        /// blank char in data means no operation.
        /// </summary>
        public const char OP_UPDATE = 'u'; // Update
        public const char OP_INSERT = 'i'; // Insert
        public const char OP_DELETE = 'd'; // Delete
        public const char OP_NONE = ' ';

        /// <summary>
        /// Query mode is coded 'E', and TASK_MODE_NONE, like OP_NONE, is a space. Within the mode
        /// group each letter is unique.
        /// </summary>
        public const char TASK_MODE_QUERY = 'E'; // Display
        public const char TASK_MODE_MODIFY = 'M'; // Modify
        public const char TASK_MODE_CREATE = 'C'; // Create
        public const char TASK_MODE_DELETE = 'D'; // Delete
        public const char TASK_MODE_NONE = ' '; // Empty value

        /// <summary>
        /// 'B' and 'C' here equal CTRL_TYPE_BUTTON and CTRL_TYPE_CHECKBOX below. The rest of the
        /// transaction codes start at TRANS_NONE, further down.
        /// </summary>
        public const char TRANS_BEGIN = 'B';
        public const char TRANS_COMMIT = 'C';
        //-----------------------------------------------------------------
        // HTML control types
        //-----------------------------------------------------------------
        public const char CTRL_TYPE_BUTTON = 'B';
        /// <summary>
        /// Together with CTRL_TYPE_NONE and CTRL_TYPE_STATIC above, every letter in this
        /// control-type group is unique, which a switch using them as case labels requires.
        /// </summary>
        public const char CTRL_TYPE_CHECKBOX = 'C';
        public const char CTRL_TYPE_RADIO = 'R';
        public const char CTRL_TYPE_SELECT = 'S';
        public const char CTRL_TYPE_TEXT = 'T';     //Edit Type
        /// <summary>
        /// The table control is 'A', which is also DATA_TYPE_ALPHA, so a table code and an alpha
        /// data type compare equal as chars.
        /// </summary>
        public const char CTRL_TYPE_TABLE = 'A';
        public const char CTRL_TYPE_IMAGE = 'I';    //ImageBox
        public const char CTRL_TYPE_HYPERTEXT = 'H';
        public const char CTRL_TYPE_SUBFORM = 'F';
        /// <summary>
        /// The iframe control uses 'M', the same letter as DATA_TYPE_MEMO and TASK_MODE_MODIFY.
        /// </summary>
        public const char CTRL_TYPE_IFRAME = 'M';
        public const char CTRL_TYPE_OPAQUE = 'O';

        // Data types
        public const char DATA_TYPE_ALPHA = 'A';
        /// <summary>
        /// Within the data-type group, alpha on the line above included, each letter is unique.
        /// Logical is 'B', blob is 'O' and blob vector is 'V', so the letters do not all follow the
        /// type name's initial.
        /// </summary>
        public const char DATA_TYPE_NUMERIC = 'N';
        public const char DATA_TYPE_DATE = 'D';
        public const char DATA_TYPE_TIME = 'T';
        public const char DATA_TYPE_LOGICAL = 'B';
        public const char DATA_TYPE_MEMO = 'M';
        public const char DATA_TYPE_BLOB = 'O';
        public const char DATA_TYPE_BLOB_VECTOR = 'V';

        /// <summary>
        /// Each event-type letter is unique within its group. 'X' marks an event that is not yet
        /// initialized and is kept apart from EVENT_TYPE_NONE ('N').
        /// </summary>
        public const char EVENT_TYPE_SYSTEM = 'S';
        public const char EVENT_TYPE_INTERNAL = 'I';
        public const char EVENT_TYPE_TIMER = 'T';
        public const char EVENT_TYPE_EXPRESSION = 'E';
        public const char EVENT_TYPE_USER = 'U';
        public const char EVENT_TYPE_PUBLIC = 'P';
        public const char EVENT_TYPE_NONE = 'N';
        public const char EVENT_TYPE_NOTINITED = 'X';

        /// <summary>
        /// The twelve command-type letters are unique within the group. Result is 'S' and evaluate
        /// is 'L', so a command's letter cannot be guessed from its name.
        /// </summary>
        public const char CMD_TYPE_EVENT = 'E';
        public const char CMD_TYPE_TRANSACTION = 'T';
        public const char CMD_TYPE_UNLOAD = 'U';
        public const char CMD_TYPE_RECOMPUTE = 'R';
        public const char CMD_TYPE_EXECOPER = 'X';
        public const char CMD_TYPE_EVALUATE = 'L';
        public const char CMD_TYPE_I_AM_ALIVE = 'I';
        public const char CMD_TYPE_VERIFY = 'V';
        public const char CMD_TYPE_ABORT = 'A';
        public const char CMD_TYPE_RESULT = 'S';
        /// <summary>
        /// 'P' here is the same letter as MOVE_UNIT_PAGE, MOVE_DIRECTION_PREV and
        /// TRANS_RECORD_PREFIX in other groups.
        /// </summary>
        public const char CMD_TYPE_OPENURL = 'P'; // Used for Back and Forward navigation
        public const char CMD_TYPE_OPEN_WINDOW = 'O'; // Open window

        /// <summary>
        /// MODIFIER_NONE is a space, matching the none value of the operation and task-mode groups.
        /// </summary>
        public const char MODIFIER_ALT = 'A';
        public const char MODIFIER_CTRL = 'C';
        public const char MODIFIER_SHIFT = 'S';
        public const char MODIFIER_NONE = ' ';


        /// <summary>
        /// Task level 'C' (control) equals TRANS_COMMIT and CTRL_TYPE_CHECKBOX. As elsewhere, only
        /// the group gives it meaning.
        /// </summary>
        public const char TASK_LEVEL_NONE = ' ';
        public const char TASK_LEVEL_TASK = 'T';
        public const char TASK_LEVEL_RECORD = 'R';
        public const char TASK_LEVEL_CONTROL = 'C';

        /// <summary>
        /// Refresh scope narrows from the whole form 'F' to the table 'T' to the current record
        /// 'C'. 'N' means no refresh.
        /// </summary>
        public const char TASK_REFRESH_FORM = 'F';
        public const char TASK_REFRESH_TABLE = 'T';
        public const char TASK_REFRESH_CURR_REC = 'C';
        public const char TASK_REFRESH_NONE = 'N';

        /// <summary>
        /// The transaction none value is the letter 'O', not a space or 'N' as in most other
        /// groups. Record and task prefixes are 'P' and 'T'.
        /// </summary>
        public const char TRANS_NONE = 'O';
        public const char TRANS_RECORD_PREFIX = 'P';
        public const char TRANS_TASK_PREFIX = 'T';
        public const char TRANS_IGNORE = 'I';

        /// <summary>
        /// 'P' means page as a unit but previous as a direction, so a unit and a direction must be
        /// carried in separate values and never compared with each other.
        /// </summary>
        public const char MOVE_UNIT_TABLE = 'T';
        public const char MOVE_UNIT_PAGE = 'P';
        public const char MOVE_UNIT_ROW = 'R';

        /// <summary>
        /// Direction 'B' (begin) and 'E' (end) jump to the extremes, while 'P' and 'N' step by one
        /// unit of the chosen MOVE_UNIT.
        /// </summary>
        public const char MOVE_DIRECTION_BEGIN = 'B';
        public const char MOVE_DIRECTION_PREV = 'P';
        public const char MOVE_DIRECTION_NEXT = 'N';
        public const char MOVE_DIRECTION_END = 'E';

        /// <summary>
        /// Open-window states use 'N' before, 'I' during and 'O' after the open.
        /// </summary>
        public const char OPENWIN_STATE_NONE = 'N';
        public const char OPENWIN_STATE_INPROCESS = 'I';
        public const char OPENWIN_STATE_OVER = 'O';

        /// <summary>
        /// Argument kinds: a field, an expression or a literal value.
        /// </summary>
        public const char ARG_TYPE_FIELD = 'F';
        public const char ARG_TYPE_EXP = 'E';
        public const char ARG_TYPE_VALUE = 'V';

        // Current Client Version
        public const int CLIENT_VER = 9;
        public const int CLIENT_SUB_VER = 18;

        //---------------------------------------------------------------
        // Null value Arithmetic (Request and respond) values, 
        //---------------------------------------------------------------
        public const char NULL_ARITH_NULLIFY = 'N'; // Default
        public const char NULL_ARITH_USE_DEF = 'U';

        //---------------------------------------------------------------
        // Style properties
        //---------------------------------------------------------------
        public const int STYLE_PROP_TOP = 1;
        /// <summary>
        /// Style property ids run 1 to 4 (top, bottom, left, right) and none of them is 0.
        /// </summary>
        public const int STYLE_PROP_BOTTOM = 2;
        public const int STYLE_PROP_LEFT = 3;
        public const int STYLE_PROP_RIGHT = 4;

        //---------------------------------------------------------------
        // Default CSS style properties
        //---------------------------------------------------------------
        public const char STYLE_CSS_DEFAULT = 'D';
        /// <summary>
        /// 'D' is the default style, so mouse-down uses 'W' and mouse-over uses 'O'.
        /// </summary>
        public const char STYLE_CSS_MOUSE_OVER = 'O';
        public const char STYLE_CSS_MOUSE_DOWN = 'W';

        //---------------------------------------------------------------
        //  KEY Codes
        //---------------------------------------------------------------
        public const int KEY_DOWN = 40;
        public const int KEY_RIGHT = 39;
        public const int KEY_UP = 38;
        public const int KEY_LEFT = 37;
        public const int KEY_HOME = 36;
        public const int KEY_END = 35;
        public const int KEY_PG_DOWN = 34;
        public const int KEY_PG_UP = 33;
        public const int KEY_BACKSPACE = 32;
        /// <summary>
        /// F1 to F12 are consecutive. F12 is therefore 112 + 11 = 123, and a function key number is
        /// keyCode - KEY_F1 + 1; for example, 116 gives F5.
        /// </summary>
        public const int KEY_F12 = 123;
        public const int KEY_F1 = 112;  // F2 - 113, F3 - 114, F4 - 115, F5 - 116, F6 - 117, F7 - 118, F8 - 119, F9 - 120
        /// <summary>
        /// The digit keys run 48 to 57, the ASCII codes of '0' to '9', so KEY_0 &lt;= code &lt;=
        /// KEY_9 tests for a main-keyboard digit key.
        /// </summary>
        public const int KEY_9 = 57;
        public const int KEY_0 = 48;
        /// <summary>
        /// The letter keys run 65 to 90, the ASCII codes of 'A' to 'Z', for both cases, since
        /// virtual-key codes do not depend on Shift.
        /// </summary>
        public const int KEY_Z = 90;
        public const int KEY_A = 65;
        /// <summary>
        /// Delete is 46 and Insert is 45, adjacent like the navigation keys above.
        /// </summary>
        public const int KEY_DELETE = 46;
        public const int KEY_INSERT = 45;
        public const int KEY_BACK = 8;
        public const int KEY_TAB = 9;
        /// <summary>
        /// Return (13) and Esc (27) equal the ASCII carriage return and escape characters. Tab is
        /// 9, the ASCII horizontal tab.
        /// </summary>
        public const int KEY_RETURN = 13;
        public const int KEY_ESC = 27;
        public const int KEY_CAPS_LOCK = 20;
        /// <summary>
        /// Two codes stand for the decimal point: 190 is the main-keyboard period key and 110 is
        /// the numeric-keypad decimal key, so a point check has to accept both.
        /// </summary>
        public const int KEY_POINT1 = 190;
        public const int KEY_POINT2 = 110;
        /// <summary>
        /// 188 is the main-keyboard comma key. There is no keypad comma code here.
        /// </summary>
        public const int KEY_COMMA = 188;

        /// <summary>
        /// Unload goes from 'N' (none) to 'P' (pending) to 'I' (in process).
        /// </summary>
        public const char UNLOAD_STATE_NONE = 'N';
        public const char UNLOAD_STATE_PENDING = 'P';
        public const char UNLOAD_STATE_INPROCESS = 'I';

        // Array index of top level container: activeContainersArr 
        public const int TOP_LEVEL_CONTAINER = 0;

        //Blob meta data
        public const int BLOB_HEADER_LEN = 10;// 5 chars for each field
        /// <summary>
        /// The element count is fixed at 4 and is not derived from BLOB_HEADER_LEN, so a change to
        /// the blob header layout has to update both values together.
        /// </summary>
        public const int BLOB_PREFIX_ELEMENTS_COUNT = 4; // Number of blob meta data elements, currently : columunNum,rowNum,contantTypeLen,contentType, and prefix size = 10 ==> 5 for each field

        /// <summary>
        /// Client-script command numbers run 0 to 83 in declaration order with no gaps, giving 84
        /// commands. Each value is written by hand, so inserting one in the middle shifts nothing
        /// automatically, and a new command would take 84.
        /// </summary>
        public const int CS_CMD_SELECT_ROW = 0;
        public const int CS_CMD_FOCUS = 1;
        public const int CS_CMD_SELECT = 2;
        public const int CS_CMD_UN_SELECT = 3;
        public const int CS_CMD_SET_CURR_WND = 4;
        public const int CS_CMD_GET_CTRL_IDS = 5;
        public const int CS_CMD_CHANGE_CRTL_COLOR = 6;
        public const int CS_CMD_SET_CTRL_VISIBILITY = 7;
        public const int CS_CMD_SET_TABLE_VISIBILITY = 8;
        public const int CS_CMD_SET_RADIO_VISIBILITY = 9;
        public const int CS_CMD_SET_CTRL_DISABLE = 10;
        public const int CS_CMD_SET_BOOL_ATTR = 11;
        public const int CS_CMD_SET_POS_ATTR = 12;
        public const int CS_CMD_SET_CTRL_TOOLTIP = 13;
        public const int CS_CMD_SET_IFRAME_TOOLTIP = 14;
        public const int CS_CMD_SET_CTRL_STR_ATTR = 15;
        public const int CS_CMD_SET_SELECTION_ROWS = 16;
        public const int CS_CMD_SET_MAX_LENGTH = 17;
        public const int CS_CMD_SET_SELECT_DIR = 18;
        public const int CS_CMD_SET_HYPER_ATTR = 19;
        public const int CS_CMD_SET_DOCUMENT_TITLE = 20;
        public const int CS_CMD_WIN_LOCATION_FUNCS = 21;
        public const int CS_CMD_SET_DOC_WALLPAPER = 22;
        public const int CS_CMD_SET_BODY_DEFUALT_CLASS = 23;
        public const int CS_CMD_CHANGE_FORM_COLOR = 24;
        public const int CS_CMD_SET_DEFUALT_STYLE = 25;
        public const int CS_CMD_SET_CTRL_CLASS = 26;
        public const int CS_CMD_SET_OPTIONS_TO_SELECT = 27;
        public const int CS_CMD_SET_CTRL_VALUE = 28;
        public const int CS_CMD_SET_CTRL_INNER_HTML = 29;
        public const int CS_CMD_DISPLY_ROW = 30;
        public const int CS_CMD_SET_RADIO_CHECKED = 31;
        public const int CS_CMD_SET_DEBUG_MODE = 32;
        public const int CS_CMD_SET_RADIO_FOCUS = 33;
        public const int CS_CMD_WRITE_TO_STATUS = 34;
        public const int CS_CMD_SET_IMG = 35;
        public const int CS_CMD_SET_CURSOR = 36;
        public const int CS_CMD_EXEC_GENERAL_JS_CMD = 37;
        public const int CS_CMD_WRITE_TO_MESSAGEBOX = 38;
        public const int CS_CMD_WRITE_TO_CTRL = 39;
        public const int CS_CMD_MAGIC_TABLE_IDS = 40;
        public const int CS_CMD_DISPLY_HELP_URL = 41;
        public const int CS_CMD_DISPLY_CONFIRM_BOX = 42;
        public const int CS_CMD_GET_XML = 43;
        public const int CS_CMD_IS_RADIO_CHECKED = 44;
        public const int CS_CMD_SET_MINMAX_WIN = 45;
        public const int CS_CMD_GET_WIN_PROP = 46;
        public const int CS_CMD_GET_CTRL_PROP = 47;
        public const int CS_CMD_SET_CURSOR_IN_FIELD = 48;
        public const int CS_CMD_SET_CURSOR_IN_RADIO_FIELD = 49;
        public const int CS_CMD_GET_CTRL_VALUE = 50;
        public const int CS_CMD_GET_RADIO_FOCUSED_IDX = 51;
        public const int CS_CMD_GET_CTRL_CSS_CLASS = 52;
        public const int CS_CMD_GET_CTRL_CSS_STYLE = 53;
        public const int CS_CMD_GET_FORM_SIZE = 54;
        public const int CS_CMD_IS_PARKABLE = 55;
        public const int CS_CMD_OPEN_WIN = 56;
        public const int CS_CMD_IS_LOAD_COMPLETE = 57;
        public const int CS_CMD_INIT_NEW_WINDOW = 58;
        public const int CS_CMD_IS_ISLAND_LOAD_COMPLET = 59;
        public const int CS_CMD_ALL_ISLANDS_LOAD_COMPLET = 60;
        public const int CS_CMD_SET_NUMBER_TO_CTRL = 61;
        public const int CS_CMD_OPEN_NEW_BROWSER_WINDOW = 62;
        public const int CS_CMD_GET_PATH_TO_FRAME = 63;
        public const int CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL = 64;
        public const int CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL_CTRL = 65;
        public const int CS_CMD_FRAME_EXISTS = 66;
        public const int CS_CMD_OBTAIN_FOCUS = 67;
        public const int CS_CMD_GET_WIN_DATA_XML = 68;
        public const int CS_CMD_ADD_PROCESSING_TO_NON_MAGIC_CTRLS = 69;
        public const int CS_CMD_PUSH_CONTROL_TO_CLICK = 70;
        public const int CS_CMD_SET_CURSOR_NOW = 71;
        public const int CS_CMD_RUN_MAGIC_TIMER = 72;
        public const int CS_CMD_ABORT_URL = 73;
        public const int CS_CMD_ABORT_HTML = 74;
        public const int CS_CMD_ABORT_CLOSE = 75;
        public const int CS_CMD_GET_FRAME_NAME = 76;
        public const int CS_CMD_GET_BODY_DIRECTION = 77;
        public const int CS_CMD_CHANGE_KEY_PRESSED = 78;
        public const int CS_CMD_REPLACE_WIN_URL = 79;
        public const int CS_CMD_GET_COOKIES = 80;
        public const int CS_CMD_PROXY_SCREEN = 81;
        public const int CS_CMD_SET_COOKIES = 82;
        public const int CS_CMD_SERVER_SECURITY_SCREEN = 83;


        /// <summary>
        /// The values 1 to 4 line up by name with the DOM window methods moveTo, moveBy, resizeTo
        /// and resizeBy. 0 is not one of them.
        /// </summary>
        public const int CS_WND_LOC_MOVETO = 1;
        public const int CS_WND_LOC_MOVEBY = 2;
        public const int CS_WND_LOC_RESIZETO = 3;
        public const int CS_WND_LOC_RESIZEBY = 4;

        /// <summary>
        /// Ten is the cap on how many clicks are kept.
        /// </summary>
        public const int maxNumofstoredClicks = 10;

        /// <summary>
        /// These are CSS cursor keywords. 'hand' is the older Internet Explorer spelling of the
        /// standard 'pointer'.
        /// </summary>
        public const string CURSOR_TYPE_DEFAULT = "default";
        public const string CURSOR_TYPE_WAIT = "wait";
        public const string CURSOR_TYPE_AUTO = "auto";
        public const string CURSOR_TYPE_HAND = "hand";

        /// <summary>
        /// A four-part dotted version in the form System.Version parses, so it can be compared
        /// field by field. As plain text, "10.0" would sort before "7.0".
        /// </summary>
        public const string MIN_MSHTML_VER = "7.0.3300.0";
        /// <summary>
        /// Assembly name of the managed MSHTML wrapper, checked together with the minimum version
        /// above.
        /// </summary>
        public const string MSHTML_ASSEMBLY = "Microsoft.mshtml";
        /// <summary>
        /// Starts with a backslash so it can be appended directly to a directory path that has no
        /// trailing separator.
        /// </summary>
        public const string WINDOWS_INSTALLER = "\\msiexec.exe";
        public const int MIN_WINDOWS_INSTALLER_VER = 2; // since we have ver 3, we need ver 2 or above
        /// <summary>
        /// Both keys end in '=' so the setting's value sits directly after the key in a key=value
        /// pair.
        /// </summary>
        public const string MSHTML_INSTALL_URL = "installUrl=";
        public const string MSHTML_INSTALL_SILENT = "silent=";
        /// <summary>
        /// Starts with '/' so it joins a base URL that has no trailing slash.
        /// </summary>
        public const string MSHTML_SETUP = "/MshtmlSetUp.msi";
        /// <summary>
        /// The GUID is written without braces. Code that formats or parses GUIDs with braces must
        /// add or strip them before comparing.
        /// </summary>
        public const string IWEB_BROWSER_APP_GUID = "0002DF05-0000-0000-C000-000000000046";

        public const int MAX_RETRY_COUNT = 3;
        /// <summary>
        /// The request-state markers are HTML comments. Inside a page they render nothing, yet a
        /// plain string search still finds them, and they must be matched exactly as written.
        /// </summary>
        public const string REQ_NOT_RECIEVED = "<!--REQ_NOT_RECIEVED-->";
        public const string REQ_IN_PROCESS = "<!--REQ_IN_PROCESS-->";
        public const string REQ_COMPLETE = "<!--REQ_COMPLETE-->";
        public const string EXCEPTION = "EXCEPTION";

        /// <summary>
        /// The six cookie names differ only in their final digit: 1 to 3 for the proxy user,
        /// password and domain, and 4 to 6 for the server ones.
        /// </summary>
        public const string USER_PROXY_COOKIE = "mgbc_state_1";
        public const string PASSWORD_PROXY_COOKIE = "mgbc_state_2";
        public const string DOMAIN_PROXY_COOKIE = "mgbc_state_3";
        public const string USER_SERVER_COOKIE = "mgbc_state_4";
        public const string PASSWORD_SERVER_COOKIE = "mgbc_state_5";
        public const string DOMAIN_SERVER_COOKIE = "mgbc_state_6";
        public const string ENCRYPT_KEY = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        public const string ENCRYPT_IV = "REPLACE_16CH_IV!";

        /// <summary>
        /// From here on the strings are static readonly rather than const. They are set when the
        /// type initializer runs, cannot be used as case labels or attribute arguments, and are
        /// read from this class at run time instead of being copied into callers.
        /// </summary>
        public static readonly string TAG_TERM = "/>";
        public static readonly string TAG_OPEN = "<";
        public static readonly string TAG_CLOSE = ">";
        public static readonly string XML_ATTR_DELIM = "\"";
        /// <summary>
        /// A three-character separator. A name that itself contains this sequence would be split at
        /// that point.
        /// </summary>
        public static readonly string NAMES_SEPARATOR = "#+%";
        /// <summary>
        /// Each one writes the named character as an HTML decimal character reference: 92 is the
        /// backslash, 44 the comma and 45 the hyphen.
        /// </summary>
        public static readonly string HTML_BACKSLASH = "&#092;";
        public static readonly string HTML_COMMA = "&#044;";
        public static readonly string HTML_HYPHEN = "&#045;";

        /// <summary>
        /// XML element names are case-sensitive, so mixed-case names such as taskURL and
        /// cacheDelList must match the received XML exactly.
        /// </summary>
        public static readonly string MG_TAG_XML = "xml";
        public static readonly string MG_TAG_CONTEXT = "context";
        public static readonly string MG_TAG_HTTPREQ = "httpreq";
        public static readonly string MG_TAG_PROTOCOL = "protocol";
        public static readonly string MG_TAG_ENV = "env";
        public static readonly string MG_TAG_COMMAND = "command";
        public static readonly string MG_TAG_COLORTABLE = "colortable";
        public static readonly string MG_TAG_HELPTABLE = "helptable";
        public static readonly string MG_TAG_COMPMAINPRG = "compmainprg";
        public static readonly string MG_TAG_TASK = "task";
        public static readonly string MG_TAG_TASKURL = "taskURL";
        public static readonly string MG_TAG_PROP = "prop";
        public static readonly string MG_TAG_EXPTABLE = "exptable";
        public static readonly string MG_TAG_EXP = "exp";
        public static readonly string MG_TAG_DVHEADER = "dvheader";
        public static readonly string MG_TAG_FLDH = "fldh";
        public static readonly string MG_TAG_DATAVIEW = "dataview";
        public static readonly string MG_TAG_REC = "rec";
        public static readonly string MG_TAG_FLD = "fld";
        public static readonly string MG_TAG_RECOMPUTE = "recompute";
        public static readonly string MG_TAG_CONTROL = "control";
        public static readonly string MG_TAG_HANDLER = "handler";
        public static readonly string MG_TAG_FORM = "form";
        public static readonly string MG_TAG_EVENTHANDLERS = "eventhandlers";
        public static readonly string MG_TAG_EVENT = "event";
        public static readonly string MG_TAG_OPER = "oper";
        public static readonly string MG_TAG_HELPITEM = "helpitem";
        public static readonly string MG_TAG_KBDMAP = "kbdmap";
        public static readonly string MG_TAG_KBDITM = "kbditm";
        public static readonly string MG_TAG_USER_EVENTS = "userevents";
        public static readonly string MG_TAG_EVENTS_QUEUE = "eventsqueue";
        public static readonly string MG_TAG_DC_VALS = "dc_vals";
        public static readonly string MG_TAG_FLWMTR_CONFIG = "flwmtr_config";
        public static readonly string MG_TAG_FLWMTR_MSG = "flwmtr_msg";
        /// <summary>
        /// The flow-monitor action tag is the short name "act", unlike the two flwmtr_ tags above
        /// it.
        /// </summary>
        public static readonly string MG_TAG_FLWMTR_ACT = "act";

        public static readonly string MG_TAG_DEL_LIST = "cacheDelList";


        /*Attributes*/
        public static readonly string MG_ATTR_ID = "id";
        public static readonly string MG_ATTR_COUNTER = "counter";
        /// <summary>
        /// The value attribute is the short form "val", so searching for "value" will not find it.
        /// </summary>
        public static readonly string MG_ATTR_VALUE = "val";

        public static readonly string MG_ATTR_TYPE = "type";
        public static readonly string MG_ATTR_TASKID = "taskid";
        public static readonly string MG_ATTR_HANDLER = "handler";
        public static readonly string MG_ATTR_OBJECT = "object";
        public static readonly string MG_ATTR_RECOMPUTE = "recompute";
        public static readonly string MG_ATTR_MESSAGE = "message";
        public static readonly string MG_ATTR_HTML = "html";
        public static readonly string MG_ATTR_ARGLIST = "arglist";
        public static readonly string MG_ATTR_EXP = "exp";
        public static readonly string MG_ATTR_EXTRA = "extra";
        public static readonly string MG_ATTR_FIRSTPOS = "firstpos";
        public static readonly string MG_ATTR_LASTPOS = "lastpos";
        public static readonly string MG_ATTR_VIRTUAL = "virtual";
        public static readonly string MG_ATTR_PARAM = "param";
        public static readonly string MG_ATTR_PARAMS = "params";
        public static readonly string MG_ATTR_PAR_ATTRS = "attr";
        public static readonly string MG_ATTR_VIR_AS_REAL = "vir_as_real";
        public static readonly string MG_ATTR_LNK_CREATE = "link_create";
        public static readonly string MG_ATTR_LENGTH = "length";
        public static readonly string MG_ATTR_RANGE = "range";
        public static readonly string MG_ATTR_NULLVALUE = "nullvalue";
        public static readonly string MG_ATTR_NULLDISPLAY = "nulldisplay";
        public static readonly string MG_ATTR_NULLDEFAULT = "nulldefault";
        public static readonly string MG_ATTR_NULLALLOWED = "nullallowed";
        public static readonly string MG_ATTR_DB_MODIFIABLE = "db_modifiable";
        public static readonly string MG_ATTR_DEFAULTVALUE = "defaultvalue";
        public static readonly string MG_ATTR_INIT = "init";
        public static readonly string MG_ATTR_CURRPOS = "currpos";
        public static readonly string MG_ATTR_POS = "pos";
        public static readonly string MG_ATTR_OLDPOS = "oldpos";
        public static readonly string MG_ATTR_MODE = "mode";
        public static readonly string MG_ATTR_RECOMPUTEBY = "recompute_by";
        public static readonly string MG_ATTR_DITIDX = "ditidx";
        public static readonly string MG_ATTR_NAME = "name";
        public static readonly string MG_ATTR_HANDLEDBY = "handledby";
        /// <summary>
        /// MG_ATTR_TRANS_LEVEL, declared further down, has the same text "level", so on one element
        /// the two cannot be told apart.
        /// </summary>
        public static readonly string MG_ATTR_LEVEL = "level";
        public static readonly string MG_ATTR_SECONDS = "seconds";
        public static readonly string MG_ATTR_SCOPE = "scope";
        public static readonly string MG_ATTR_RETURN = "return";
        public static readonly string MG_ATTR_PROPAGATE = "propagate";
        public static readonly string MG_ATTR_ENABLED = "enabled";
        public static readonly string MG_ATTR_FLD = "fld";
        public static readonly string MG_ATTR_FIELDID = "fieldid";
        public static readonly string MG_ATTR_MAGICEVENT = "magicevent";
        public static readonly string MG_ATTR_FOCUSLIST = "focuslist";
        public static readonly string MG_ATTR_TEXT = "text";
        public static readonly string MG_ATTR_EVENTVALUE = "eventvalue";
        public static readonly string MG_ATTR_EVENTTYPE = "eventtype";
        public static readonly string MG_ATTR_HOW = "how";
        public static readonly string MG_ATTR_UNDO = "undo";
        public static readonly string MG_ATTR_CND = "cnd";
        public static readonly string MG_ATTR_ACTIONID = "actionid";
        public static readonly string MG_ATTR_KEYCODE = "keycode";
        public static readonly string MG_ATTR_MODIFIER = "modifier";
        public static readonly string MG_ATTR_STATES = "states";
        public static readonly string MG_ATTR_CURR_REC = "curr_rec";
        public static readonly string MG_ATTR_SIZE = "size";
        public static readonly string MG_ATTR_VEC_CELLS_SIZE = "vecCellsSize";
        public static readonly string MG_ATTR_PICTURE = "picture";
        public static readonly string MG_ATTR_REPEATABLE = "repeatable";
        public static readonly string MG_ATTR_FIELD = "field";
        public static readonly string MG_ATTR_IDX = "idx";
        public static readonly string MG_ATTR_URL = "url";
        public static readonly string MG_ATTR_DATEMODE = "datemode";
        public static readonly string MG_ATTR_THOUSANDS = "thousands";
        public static readonly string MG_ATTR_DECIMAL = "decimal";
        public static readonly string MG_ATTR_DATE = "date";
        public static readonly string MG_ATTR_TIME = "time";
        public static readonly string MG_ATTR_MODAL = "modal";
        public static readonly string MG_ATTR_TASK = "task";
        public static readonly string MG_ATTR_INTERNALEVENT = "internalevent";
        public static readonly string MG_ATTR_VARIABLE = "variable";
        public static readonly string MG_ATTR_HANDLERID = "handlerid";
        public static readonly string MG_ATTR_CENTURY = "century";
        public static readonly string MG_ATTR_DATATYPE = "datatype";
        public static readonly string MG_ATTR_INCLUDE_FIRST = "include_first";
        public static readonly string MG_ATTR_INCLUDE_LAST = "include_last";
        public static readonly string MG_ATTR_INSERT_AT = "insert_at";
        public static readonly string MG_ATTR_FRAME = "frame";
        public static readonly string MG_ATTR_FRAME_EXP = "frameexp";
        public static readonly string MG_ATTR_PICLEN = "piclen";
        public static readonly string MG_ATTR_SRCTASK = "srctask";
        public static readonly string MG_ATTR_INVALIDATE = "invalidate";
        public static readonly string MG_ATTR_RMPOS = "rmpos";
        public static readonly string MG_ATTR_DISPLAY = "display";
        public static readonly string MG_ATTR_SUBTYPE = "subtype";
        public static readonly string MG_ATTR_ADD_AFTER = "add_after";
        public static readonly string MG_ATTR_TOP_REC_ID = "top_rec_id";
        public static readonly string MG_ATTR_LOW_ID = "low_id";
        public static readonly string MG_ATTR_OWNER = "owner";
        public static readonly string MG_ATTR_UPD_IN_QUERY = "updateInQuery";
        public static readonly string MG_ATTR_CRE_IN_MODIFY = "createInModify";
        public static readonly string MG_ATTR_IDLETIME = "idletime";
        public static readonly string MG_ATTR_VER = "ver";
        public static readonly string MG_ATTR_SUBVER = "subver";
        public static readonly string MG_ATTR_WAIT = "wait";
        public static readonly string MG_ATTR_CTL_IDX = "ctl_idx";
        public static readonly string MG_ATTR_COMPONENT = "component";
        public static readonly string MG_ATTR_MAINPRG = "mainprg";
        public static readonly string MG_ATTR_USER = "user";
        public static readonly string MG_ATTR_FORCE_EXIT = "force_exit";
        public static readonly string MG_ATTR_PUBLIC = "public_name";
        public static readonly string MG_ATTR_VAR_NAME = "var_name";
        public static readonly string MG_ATTR_TABLE_NAME = "table_name";
        public static readonly string MG_ATTR_CALLINGTASK = "callingtask";
        public static readonly string MG_ATTR_FLAGS = "flags";
        public static readonly string MG_ATTR_LNKEXP = "link_exp";
        public static readonly string MG_ATTR_MODIFIED = "modi";
        public static readonly string MG_ATTR_OPER = "oper";
        public static readonly string MG_ATTR_REFRESHON = "refreshon";
        public static readonly string MG_ATTR_TASKMODE = "taskmode";
        public static readonly string MG_ATTR_TASKLEVEL = "tasklevel";
        public static readonly string MG_ATTR_TRANS_CLEARED = "trans_cleared";
        public static readonly string MG_ATTR_TRANS_STAT = "trans_stat";
        public static readonly string MG_ATTR_ACK = "ack";
        public static readonly string MG_ATTR_COMPUTE_BY = "compute_by";
        public static readonly string MG_ATTR_CHUNK_SIZE = "chunk_size";
        public static readonly string MG_ATTR_HAS_MAIN_TBL = "has_main_tbl";
        public static readonly string MG_ATTR_SERVER_ID = "serverid";
        public static readonly string MG_ATTR_OPER_IDX = "operidx";
        public static readonly string MG_ATTR_EXP_IDX = "expidx";
        public static readonly string MG_ATTR_EXP_TYPE = "exptype";
        public static readonly string MG_ATTR_NULL = "null";
        public static readonly string MG_ATTR_NULLS = "nulls";
        public static readonly string MG_ATTR_DATA_CTRL = "data_ctrl";
        public static readonly string MG_ATTR_TEXTAREA = "text_area";
        public static readonly string MG_ATTR_DC_REFS = "dc_refs";
        public static readonly string MG_ATTR_LINKED = "linked";
        public static readonly string MG_ATTR_DISP = "disp";
        public static readonly string MG_ATTR_REMOVE = "remove";
        public static readonly string MG_ATTR_DVPOS = "dvpos";
        public static readonly string MG_ATTR_SIGNIFICANT_NUM_SIZE = "significant_num_size";
        public static readonly string MG_ATTR_POINT_TRANSLATION = "changePoint";
        public static readonly string MG_ATTR_SPECIAL_EXITCTRL = "specialExitCtrl";
        /// <summary>
        /// Mixed-case attribute names such as this one, DvPosDec and nextOperIdx must keep their
        /// exact case, since XML attribute names are case-sensitive.
        /// </summary>
        public static readonly string MG_ATTR_BROWSERCLIENT_RECOVERY_TIME = "BrowserClientRecoveryTime";
        public static readonly string MG_ATTR_DEBUG_MODE = "debug";
        public static readonly string MG_ATTR_ENCODING = "encoding";
        public static readonly string MG_ATTR_SYSTEM = "system";
        public static readonly string MG_ATTR_RECOVERY = "recovery";
        public static readonly string MG_ATTR_REVERSIBLE = "reversible";
        public static readonly string MG_ATTR_OLDID = "oldid";
        public static readonly string MG_ATTR_NEWID = "newid";
        public static readonly string MG_ATTR_NULL_ARITHMETIC = "nullArithmetic";
        public static readonly string MG_ATTR_MPRG_SOURCE = "mprg_source";
        public static readonly string MG_ATTR_INVOKER_ID = "invokerid";
        /// <summary>
        /// Same text as MG_ATTR_LEVEL above. The attribute's meaning comes from the element it
        /// appears on.
        /// </summary>
        public static readonly string MG_ATTR_TRANS_LEVEL = "level";
        public static readonly string MG_ATTR_TOP = "top";
        public static readonly string MG_ATTR_LEFT = "left";
        public static readonly string MG_ATTR_HEIGHT = "height";
        public static readonly string MG_ATTR_WIDTH = "width";
        public static readonly string MG_ATTR_LEN = "len";
        public static readonly string MG_ATTR_SCAN = "scan";
        public static readonly string MG_ATTR_ENCRYPT = "encrypt";
        public static readonly string MG_ATTR_STANDALONE = "standalone";
        public static readonly string MG_ATTR_DESC = "desc";
        public static readonly string MG_ATTR_OVERLAY = "overlayid";
        public static readonly string MG_ATTR_TASKFLW = "taskflw";
        public static readonly string MG_ATTR_DATAVIEW = "dataview";
        public static readonly string MG_ATTR_RECOMP = "recomp";
        public static readonly string MG_ATTR_FLWOP = "flwop";
        public static readonly string MG_ATTR_START = "start";
        public static readonly string MG_ATTR_END = "end";
        public static readonly string MG_ATTR_INFO = "info";
        public static readonly string MG_ATTR_SUBFORM_TASK = "subform_task";
        public static readonly string MG_ATTR_TO_HTML = "to_html";
        public static readonly string MG_ATTR_KEY = "key";
        public static readonly string MG_ATTR_NULL_FLAGS = "nullFlags";
        public static readonly string MG_ATTR_NEXTOPERIDX = "nextOperIdx";
        public static readonly string MG_ATTR_DVPOS_VALUE = "dvPosValue";
        public static readonly string MG_ATTR_DVPOS_DEC = "DvPosDec";
        public static readonly string MG_ATTR_TRANS_ID = "transId";
        public static readonly string MG_ATTR_REALREFRESH = "realRefresh";
        public static readonly string MG_ATTR_SUB_FORM_RCMP = "sub_form_recomp";
        public static readonly string MG_ATTR_LOCATE_FIRST_ID = "locateFirstRec";
        public static readonly string MG_ATTR_HAS_LOCATE = "hasLocate";
        public static readonly string MG_ATTR_VEC_CELLS_ATTR = "vec_cells_attr";
        public static readonly string MG_ATTR_TRANS_OWNER = "newTransOwner";
        public static readonly string MG_ATTR_CLOSE = "close";
        public static readonly string MG_ATTR_LOOP_COUNTER = "loop_counter";


        /// <summary>
        /// Built by concatenation in the type initializer, it evaluates to &lt;xml id="MGDATA"&gt;.
        /// Static initializers run in declaration order, so TAG_OPEN, MG_TAG_XML and MG_ATTR_ID
        /// must stay declared above this line; otherwise they would still be null here and be
        /// concatenated as empty strings. The closing '&gt;' is a literal, not TAG_CLOSE.
        /// </summary>
        public static readonly string MG_TAG_OPEN = TAG_OPEN + MG_TAG_XML + " " + MG_ATTR_ID + "=\"MGDATA\"" + ">";

        /// <summary>
        /// A newline and three spaces before '&lt;', so each tag written with it starts on its own
        /// indented line.
        /// </summary>
        public static readonly string START_TAG = "\n   <";

        /// <summary>
        /// Wraps content in an XML comment inside an empty element. XML forbids "--" inside a
        /// comment, so content containing it would end the comment early or be rejected by a
        /// parser.
        /// </summary>
        public static readonly string XML_ISLAND_ENCRY_OPEN = "<empty><!--";
        public static readonly string XML_ISLAND_ENCRY_CLOSE = "--></empty>";

        public static readonly string COM_DELIMITER = ";";
        //-------------------------------------------------------
        // HTML Controls types
        //-------------------------------------------------------
        public static readonly string CTRL_HTMLTYPE_INPUT = "INPUT";
        public static readonly string CTRL_HTMLTYPE_CHECKBOX = "CHECKBOX";
        public static readonly string CTRL_HTMLTYPE_SELECT = "SELECT";
        public static readonly string CTRL_HTMLTYPE_BUTTON = "BUTTON";
        public static readonly string CTRL_HTMLTYPE_PASSWORD = "PASSWORD";
        public static readonly string CTRL_HTMLTYPE_TEXTAREA = "TEXTAREA";
        public static readonly string CTRL_HTMLTYPE_RADIO = "RADIO";
        public static readonly string CTRL_HTMLTYPE_TEXT = "TEXT";


        //=====================================================
        public static readonly string CTRL_HTMLTYPE_SELECT_MULT = "SELECT-MULTIPLE";
        public static readonly string CTRL_HTMLTYPE_SELECT_ONE = "SELECT-ONE";

        public static readonly string CTRL_HTMLTYPE_OPTION = "OPTION";
        //=====================================================
        public static readonly string CTRL_HTMLTYPE_IMG = "IMG";
        public static readonly string CTRL_HTMLTYPE_IMAGE = "IMAGE";
        public static readonly string CTRL_HTMLTYPE_TABLE = "TABLE";
        public static readonly string CTRL_HTMLTYPE_HTML = "HTML";
        public static readonly string CTRL_HTMLTYPE_BODY = "BODY";
        public static readonly string CTRL_HTMLTYPE_TR = "TR";
        public static readonly string CTRL_HTMLTYPE_IFRAME = "IFRAME";
        /// <summary>
        /// The anchor tag name is the single letter "A".
        /// </summary>
        public static readonly string CTRL_HTMLTYPE_ANCHOR = "A";
        public static readonly string CTRL_HTMLTYPE_DIV = "DIV";

        public static readonly string EXPLORER_HELP = "EXPLORER_HELP";
        public static readonly string MAGIC_HELP = "MAGIC_HELP";

        /// <summary>
        /// selectstart is an Internet Explorer DOM event raised before a text selection begins.
        /// SELECT is the select event name.
        /// </summary>
        public static readonly string SELECTSTART = "selectstart";
        public static readonly string SELECT = "select";

        /// <summary>
        /// String.Empty is not a compile-time constant, so this field can only be static readonly.
        /// </summary>
        public static readonly string EMPTY_STR = String.Empty;

        /// <summary>
        /// window.open feature strings. The two differ only in toolbar, directories and menubar (0
        /// versus 1). Both keep the status bar, resizing and scrollbars on and the location bar
        /// off.
        /// </summary>
        public static readonly string WND_FEATURES = "toolbar=0, directories=0, menubar=0, status=1, resizable=yes, location=0, scrollbars=yes";
        public static readonly string WND_FEATURES_FULL = "toolbar=1, directories=1, menubar=1, status=1, resizable=yes, location=0, scrollbars=yes";

        /// <summary>
        /// Event names are written without the "on" prefix that HTML attribute handlers use.
        /// </summary>
        public static readonly string MOUSEMOVE = "mousemove";
        public static readonly string MOUSEOVER = "mouseover";
        public static readonly string MOUSEOUT = "mouseout";
        public static readonly string MOUSEDOWN = "mousedown";
        public static readonly string MOUSEUP = "mouseup";
        public static readonly string BLUR = "blur";
        public static readonly string KEYDOWN = "keydown";
        public static readonly string KEYUP = "keyup";
        public static readonly string FOCUS = "focus";
        public static readonly string LOAD = "load";
        public static readonly string UNLOAD = "unload";
        public static readonly string CLICK = "click";
        public static readonly string DBLCLICK = "dblclick";
        public static readonly string CHANGE = "change";
        public static readonly string HELP = "help";
        public static readonly string MOUSEWHEEL = "mousewheel";
        public static readonly string TIMER = "timer";
        public static readonly string RESIZE = "resize";
        public static readonly string MOVE = "move";

        public static readonly string MG_VCR = "MG_VCR";
        public static readonly string MG_EDIT = "MG_EDIT";
        public static readonly string MG_CANCEL = "MG_CANCEL";
        public static readonly string MG_EXIT = "MG_EXIT";
        public static readonly string MG_QUIT = "MG_QUIT";
        public static readonly string MG_BROWSER_WINDOW = "MG_BROWSER_WINDOW";


        /// <summary>
        /// One-letter strings, not chars, so they are compared by string equality with a returned
        /// string.
        /// </summary>
        public static readonly string PROCESS_EVENT_OK = "K";
        public static readonly string PROCESS_EVENT_EXIT = "E";
        public static readonly string PROCESS_EVENT_RETRY = "R";
        public static readonly string PROCESS_EVENT_UNLOAD_DELAYED = "D";
        public static readonly string PROCESS_EVENT_BUSY_EXIT = "B";
        //---------------------------------------------------------------
        // Breaks level
        //---------------------------------------------------------------
        public static readonly string BRK_LEVEL_TASK_PREFIX = "TP";
        public static readonly string BRK_LEVEL_TASK_SUFFIX = "TS";
        public static readonly string BRK_LEVEL_REC_PREFIX = "RP";
        public static readonly string BRK_LEVEL_REC_MAIN = "RM";
        public static readonly string BRK_LEVEL_REC_SUFFIX = "RS";
        public static readonly string BRK_LEVEL_CTRL_PREFIX = "CP";
        public static readonly string BRK_LEVEL_CTRL_SUFFIX = "CS";
        public static readonly string BRK_LEVEL_CTRL_VERIFICATION = "CV";
        public static readonly string BRK_LEVEL_HANDLER_INTERNAL = "HI";
        public static readonly string BRK_LEVEL_HANDLER_SYSTEM = "HS";
        public static readonly string BRK_LEVEL_HANDLER_TIMER = "HT";
        public static readonly string BRK_LEVEL_HANDLER_EXPRESSION = "HE";
        public static readonly string BRK_LEVEL_HANDLER_ERROR = "HR";
        public static readonly string BRK_LEVEL_HANDLER_USER = "HU";
        //---------------------------------------------------------------
        // Breaks level fullname (used in request information)
        //---------------------------------------------------------------
        public static readonly string BRK_LEVEL_TASK_PREFIX_FM = "Task Prefix ";
        public static readonly string BRK_LEVEL_TASK_SUFFIX_FM = "Task Suffix ";
        public static readonly string BRK_LEVEL_REC_PREFIX_FM = "Record Prefix ";
        public static readonly string BRK_LEVEL_REC_SUFFIX_FM = "Record Suffix ";
        public static readonly string BRK_LEVEL_CTRL_PREFIX_FM = "Control Prefix ";
        public static readonly string BRK_LEVEL_CTRL_SUFFIX_FM = "Control Suffix ";
        public static readonly string BRK_LEVEL_CTRL_VERIFICATION_FM = "Control Verification ";
        public static readonly string BRK_LEVEL_HANDLER_INTERNAL_FM = "Handler Internal ";
        public static readonly string BRK_LEVEL_HANDLER_SYSTEM_FM = "Handler System ";
        public static readonly string BRK_LEVEL_HANDLER_TIMER_FM = "Handler Timer ";
        public static readonly string BRK_LEVEL_HANDLER_EXPRESSION_FM = "Handler Expression ";
        public static readonly string BRK_LEVEL_HANDLER_ERROR_FM = "Handler Error ";
        public static readonly string BRK_LEVEL_HANDLER_USER_FM = "Handler User ";

        /// <summary>
        /// End-condition evaluation timing is coded as the one-letter strings B, A and I.
        /// </summary>
        public static readonly string END_COND_EVAL_BEFORE = "B";
        public static readonly string END_COND_EVAL_AFTER = "A";
        public static readonly string END_COND_EVAL_IMMIDIATE = "I";

        /// <summary>
        /// Ends with an underscore so a suffix can be appended to form a thread name.
        /// </summary>
        public static readonly string MG_THREAD = "MG_THREAD_";

        public static readonly string MG_HYPER_ARGS = "MG_HYPER_ARGS";

    }

}
