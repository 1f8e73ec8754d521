using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using mshtml;

namespace browserClient
{
	/// <summary>
	/// The object that the page hosts: it starts the program, owns its parts and runs the events of
	/// the page. The page's events arrive on the GUI thread; the tasks of each window run on the
	/// window's engine thread ("MG_THREAD_" + window number), which reaches the page only through
	/// GUIManager.callCmd. While an engine thread works, the GUI thread stays in processEvent and
	/// runs the GUI commands it sends, until the end of work is signalled.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class ClientManager
	{
		// the settings, read from the environment of the process
		private const string LOG_SETTING = "BROWSER_CLIENT_LOG";
		private const string LOG_GUI_SETTING = "BROWSER_CLIENT_LOG_GUI";
		private const string SERVER_ACCESS_SETTING = "BROWSER_CLIENT_SERVER_ACCESS";
		private const string SPAWN_IE_SETTING = "BROWSER_CLIENT_SPAWN_IE";

		// the time the GUI thread waits at once for the engine's GUI commands or its end of work
		private const int JS_LOOP_SLICE = 100;
		// GUIManager's open-window state while it waits for the page of a window that opens
		private const char OPENING_WINDOW = ConstInterface.OPENWIN_STATE_INPROCESS;

		// the ids of the runtime messages that the files ask for, and their rows in ErrorMsg's table
		private const int MSG_REF_TABLE_NOT_OPENED = 8;
		private const int MSG_UPDATE_NO_CHANGE = 10;
		private const int MSG_CANT_PARK = 11;
		private const int MSG_UPDATE_IN_QUERY_MODE = 12;
		private static readonly int[][] ERROR_MSG_ROWS = {new int[]{MSG_REF_TABLE_NOT_OPENED, 8}, new int[]{MSG_UPDATE_NO_CHANGE, 5}, new int[]{MSG_CANT_PARK, 9}, new int[]{MSG_UPDATE_IN_QUERY_MODE, 7}};
		// the confirmations 13 (delete), 14 (cancel) and 15 (update), English then Japanese
		private static readonly string[][] CONFIRM_MSGS = {
			new string[]{"Delete the record?", "レコードを削除しますか?"},
			new string[]{"Cancel the changes to the record?", "レコードの変更を取り消しますか?"},
			new string[]{"Update the record?", "レコードを更新しますか?"}};
		private const int FIRST_CONFIRM_MSG = 13;

		// the internal events that the page's events raise
		private const int EXIT = 14;
		private const int CANCEL_RECORD = 33;
		private const int HELP_REQUEST = 156;
		private const int BUTTON_CLICK = 242;
		private const int ZOOM = 301;
		private const int HYPERLINK_CLICK = 302;
		private const int TASK_ABORT = 393;
		private const int RECORD_PREFIX = 1003;
		private const int DELETE_RECORD = 36;
		private const int ADD_RECORD = 37;
		private const int PREV_ROW = 64;
		private const int NEXT_ROW = 65;
		private const int PREV_PAGE = 66;
		private const int NEXT_PAGE = 67;
		private const int TOP = 72;
		private const int END = 73;
		// the wheel delta of a notch, as the browser reports it
		private const int WHEEL_NOTCH = 120;
		// the six parts of the VCR image: begin table, previous screen, previous row, next row,
		// next screen, end table; and the three of the EDIT image: create, delete, cancel
		private static readonly int[] VCR_EVENTS = {TOP, PREV_PAGE, PREV_ROW, NEXT_ROW, NEXT_PAGE, END};
		private static readonly int[] EDIT_EVENTS = {ADD_RECORD, DELETE_RECORD, CANCEL_RECORD};

		private readonly XMLparser xmlParser;
		private readonly DisplayConvertor displayConvertor;
		private readonly Environment environment;
		private readonly Server server;
		private readonly GUIManager guiManager;
		private readonly EventsManager eventsManager;
		private readonly EventProcessor eventProcessor;
		private readonly MGDataTable mgDataTab;
		private readonly UtilStrByteMode utilStrByteMode = new UtilStrByteMode();
		private readonly ErrorMsg errorMsg;
		private readonly DcValues emptyChoice;

		private object container;
		private string pageUrl;
		private TextWriter log;
		private bool logGui;
		private bool serverAccess;
		private bool spawnIE;
		private bool astra;

		// end of work: the engine threads signal it when they finish or send a GUI command
		private readonly WaitEvent eow = new WaitEvent();
		private volatile bool inJsLoop;
		private bool scrambled;

		private int currWindow = -1;
		private IHTMLWindow2 eventWindow;
		private Control lastFocusedCtrl;
		private Control nextParkedCtrl;
		private Control returnToCtrl;
		private Control currClickedRadio;
		private KeyboardItem currKbdItm;
		// the keys that raise events, from the server's keyboard map
		private ArrayList kbdMap = new ArrayList();
		private JSeventDetails mouseDownJsed;
		private bool isSystemEvent;

		// per window: the WaitEvent that wakes its engine thread, and the GUI commands kept until
		// its form is first shown
		private readonly Hashtable engineWakeUps = new Hashtable();
		private readonly Hashtable lateCmds = new Hashtable();
		// the windows that initData created and startProg has not started yet
		private readonly ArrayList newMgds = new ArrayList();
		// the windows that startProg was asked to start: one engine works at a time, so each starts
		// on the GUI thread when the work in progress has ended
		private readonly ArrayList readyMgds = new ArrayList();
		// the windows whose engine thread serves their modal son, with the son
		private readonly Hashtable sonsCallers = new Hashtable();
		private readonly Stack modalWins = new Stack();

		/// <summary>
		/// the constructor that the page's host calls; the parts are created in the order their
		/// constructors need
		/// </summary>
		public ClientManager()
		{
			string logFile = setting(LOG_SETTING);
			// shared with the other clients of the browser's process, a page loaded again among them
			if (logFile != null)
				log = TextWriter.Synchronized(new StreamWriter(new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite),
					new UTF8Encoding(false)));
			logGui = setting(LOG_GUI_SETTING) != null;
			serverAccess = setting(SERVER_ACCESS_SETTING) != null;
			spawnIE = setting(SPAWN_IE_SETTING) != null;

			errorMsg = new ErrorMsg(utilStrByteMode);
			xmlParser = new XMLparser();
			displayConvertor = new DisplayConvertor(this);
			environment = new Environment(this);
			server = new Server(this);
			guiManager = new GUIManager(this);
			eventsManager = new EventsManager(this);
			eventProcessor = new EventProcessor(this, guiManager);
			mgDataTab = new MGDataTable(this);
			emptyChoice = new DcValues(this);
		}

		private static string setting(string name)
		{
			string val = System.Environment.GetEnvironmentVariable(name);
			return (val == null || val.Length == 0) ? null : val;
		}

		/// <summary>
		/// hands the object the document that contains it; called on the GUI thread before the
		/// page's load event
		/// </summary>
		public void setContainer(object document)
		{
			container = document;
			pageUrl = ((IHTMLDocument2)container).url;
			guiManager.init(((IHTMLDocument2)container).parentWindow);
			astra = guiManager.getAstraRecord();
			eventsManager.init();
			// no engine works yet
			eventsManager.setEndOfWork(true);
		}

		internal Object getContainer()
		{
			return container;
		}

		/// <summary>
		/// the URL of the page that hosts the client
		/// </summary>
		internal string getPageUrl()
		{
			return pageUrl;
		}

		/* ------------------------------ the page's entry points ------------------------------ */

		/// <summary>
		/// the sink that attachEvent is given: the browser calls it with the event object. The
		/// browser's default action is cancelled when the event's processing says so.
		/// </summary>
		[DispId(0)]
		public void onEvent(object evt)
		{
			IHTMLEventObj eventObj = evt as IHTMLEventObj;
			if (!eventProcessor.MGEventProcessing(eventObj) && eventObj != null)
				eventObj.returnValue = false;
		}

		/// <summary>
		/// the page's script hands its events here
		/// </summary>
		public bool MGEventProcessing(object evt)
		{
			return eventProcessor.MGEventProcessing(evt as IHTMLEventObj);
		}

		/// <summary>
		/// the page's timers call it
		/// </summary>
		public void runTimer(int seconds, bool isIdle, int winNum)
		{
			eventProcessor.runTimer(seconds, isIdle, winNum);
		}

		/* ------------------------------ logging ------------------------------ */

		private void writeToLog(string level, string msg)
		{
			if (log == null)
				return;
			try
			{
				log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " [" + Thread.CurrentThread.Name + "] " + level + ": " + msg);
				log.Flush();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// errors go to the log and to the standard error; it never throws
		/// </summary>
		internal void writeErrorToLog(string msg)
		{
			writeToLog("ERROR", msg);
			try
			{
				Console.Error.WriteLine("ERROR: " + msg);
			}
			catch (Exception)
			{
			}
		}

		internal void writeErrorToLog(string msg, Exception ex)
		{
			writeErrorToLog(ex == null ? msg : msg + ": " + ex);
		}

		internal void writeQcToLog(string msg)
		{
			writeToLog("QC", msg);
		}

		internal void writeDevToLog(string msg)
		{
			writeToLog("DEV", msg);
		}

		internal void writePerfToLog(string msg)
		{
			writeToLog("PERF", msg);
		}

		internal void writeGuiToLog(string msg)
		{
			writeToLog("GUI", msg);
		}

		internal void logit(string msg)
		{
			writeToLog("LOG", msg);
		}

		internal void printConsole(string msg)
		{
			writeToLog("GUI", msg);
		}

		internal bool logGuiMsgs()
		{
			return logGui && log != null;
		}

		/* ------------------------------ the parts ------------------------------ */

		internal XMLparser getXMLParser()
		{
			return xmlParser;
		}

		internal GUIManager getGUIManager()
		{
			return guiManager;
		}

		internal EventsManager getEventsManager()
		{
			return eventsManager;
		}

		internal EventProcessor getEventProcessor()
		{
			return eventProcessor;
		}

		internal Server getServer()
		{
			return server;
		}

		internal MGDataTable getMgDataTab()
		{
			return mgDataTab;
		}

		internal Environment getEnvironment()
		{
			return environment;
		}

		internal DisplayConvertor getDisplayConvertor()
		{
			return displayConvertor;
		}

		internal DcValues getEmptyChoice()
		{
			return emptyChoice;
		}

		/// <summary>
		/// the text of a runtime message in the user's language; null for an unknown id
		/// </summary>
		internal string getMessageString(int msgId)
		{
			foreach (int[] row in ERROR_MSG_ROWS)
			{
				if (row[0] == msgId)
					return errorMsg.getMessageString(row[1]);
			}
			int confirm = msgId - FIRST_CONFIRM_MSG;
			if (confirm < 0 || confirm >= CONFIRM_MSGS.Length)
				return null;
			return CONFIRM_MSGS[confirm][utilStrByteMode.isLocaleDefLangJPN() ? ErrorMsgInferface.MSG_IN_JPN : ErrorMsgInferface.MSG_IN_ENG];
		}

		/* ------------------------------ windows ------------------------------ */

		internal IHTMLWindow2 getWindowsArrayElement(int winNum)
		{
			DOMWndData wnd = guiManager.getWindowsArrayElement(winNum);
			return wnd == null ? null : wnd.getWinRef();
		}

		internal void setWindowsArrayElement(int winNum, IHTMLWindow2 win)
		{
			if (win == null)
				guiManager.setWindowsArrayElement(winNum, null);
			else
				guiManager.getWindowsArrayElement(winNum).setWinRef(win);
		}

		internal int getWindowsArraySize()
		{
			return guiManager.getWindowsArraySize();
		}

		internal void setEventWindow(IHTMLWindow2 win)
		{
			eventWindow = win;
		}

		internal IHTMLWindow2 getEventWindow()
		{
			return eventWindow;
		}

		internal void setCurrWindow(int winNum)
		{
			currWindow = winNum;
			guiManager.setCurrWnd(winNum);
		}

		internal MGData getCurrMGData()
		{
			return mgDataTab.getMGData(currWindow);
		}

		/* ------------------------------ focus, park, click and keyboard ------------------------------ */

		internal Control getLastFocusedControl()
		{
			return lastFocusedCtrl;
		}

		internal void setLastFocusedCtrl(Control ctrl)
		{
			lastFocusedCtrl = ctrl;
		}

		internal Control getNextParkedCtrl()
		{
			return nextParkedCtrl;
		}

		internal void setNextParkedCtrl(Control ctrl)
		{
			nextParkedCtrl = ctrl;
		}

		internal void setReturnToCtrl(Control ctrl)
		{
			returnToCtrl = ctrl;
		}

		internal Control getCurrClickedRadio()
		{
			return currClickedRadio;
		}

		internal KeyboardItem getCurrKbdItm()
		{
			return currKbdItm;
		}

		internal JSeventDetails getMouseDownJsed()
		{
			return mouseDownJsed;
		}

		internal bool getIsSystemEvent()
		{
			return isSystemEvent;
		}

		/// <summary>
		/// the position of the mouse-up on the control of the number, kept for the event that
		/// follows it
		/// </summary>
		internal void saveClickCoordinates(string ctrlNum, int winNum, int clientX, int clientY, int offsetX, int offsetY)
		{
			writeDevToLog("mouse up on control " + ctrlNum + " of window " + winNum + " at " + clientX + "," + clientY + " (" + offsetX + "," + offsetY + ")");
		}

		/// <summary>
		/// forgets the click in progress, so that nothing of it is replayed after a modal window
		/// </summary>
		internal void resetClick()
		{
			currClickedRadio = null;
			mouseDownJsed = null;
		}

		/* ------------------------------ events and threads ------------------------------ */

		internal static bool isMagicThread()
		{
			string name = Thread.CurrentThread.Name;
			return name != null && name.StartsWith(ConstInterface.MG_THREAD);
		}

		internal void signalEOW()
		{
			eow.signal();
		}

		internal void clearEOW()
		{
			eow.clear();
		}

		internal bool getInJsLoop()
		{
			return inJsLoop;
		}

		internal void resetInJsLoop()
		{
			inJsLoop = false;
		}

		/// <summary>
		/// the one way of the page's events into the engine, on the GUI thread. The first load of
		/// the main window reads its XML and starts the program; any other event is handed to the
		/// engine thread of its window. It returns once the engine has ended its work.
		/// </summary>
		internal string processEvent(string type, string name, string val, string srcNum, string tsk, string winNum,
			string modifier, string keyCode, bool isCtrlParkable, string partName, string partNum, string partTaskId,
			bool isPartParkable)
		{
			int wndNum = Int32.Parse(winNum);
			if (type.Equals(ConstInterface.TIMER) && ConstInterface.OPENWIN_TIMER_STR.Equals(val))
			{
				// while a window opens the engine waits for its page: the GUI thread serves its
				// GUI commands until the page is there, then until the end of its work
				inJsLoop = true;
				do
				{
					eow.startWait(JS_LOOP_SLICE);
					executeGuiCommands();
				}
				while (guiManager.getOpenWinState() == OPENING_WINDOW);
				jsLoop();
				return ConstInterface.PROCESS_EVENT_OK;
			}
			MGData mgd = mgDataTab.getMGData(wndNum);
			bool unload = type.Equals(ConstInterface.UNLOAD);
			JSeventDetails jsed = new JSeventDetails(type, name, val, srcNum, tsk, wndNum, modifier, keyCode);
			if (!eventsManager.getEndOfWork())
			{
				// the engine is still working: the event comes again later, an unload once the
				// engine is free (the program's own exit when it is the main window's)
				executeGuiCommands();
				if (!unload)
					return ConstInterface.PROCESS_EVENT_RETRY;
				eventProcessor.addUnload(jsed);
				return wndNum == 0 ? ConstInterface.PROCESS_EVENT_BUSY_EXIT : ConstInterface.PROCESS_EVENT_UNLOAD_DELAYED;
			}

			if (type.Equals(ConstInterface.LOAD) && mgd == null)
			{
				setCurrWindow(wndNum);
				string xml = guiManager.getXML();
				initData(xml, wndNum, false, false, null, null);
				startProg();
				jsLoop();
				return ConstInterface.PROCESS_EVENT_OK;
			}

			// a modal window blocks its caller: the caller's events (its timers) are not run, but
			// its unload goes to the engine that serves the (last) son, and ends the sons with it; a
			// window whose engine has ended runs none
			MGData son = null;
			lock (sonsCallers)
				for (MGData next = mgd == null ? null : (MGData)sonsCallers[mgd]; next != null; next = (MGData)sonsCallers[next])
					son = next;
			if (son != null && !unload)
				return ConstInterface.PROCESS_EVENT_OK;
			WaitEvent wakeUp = mgd == null ? null : (WaitEvent)engineWakeUps[son != null ? son : mgd];
			if (wakeUp == null)
				return ConstInterface.PROCESS_EVENT_OK;
			// a key is a system event, with the key and its modifier
			isSystemEvent = type.Equals(ConstInterface.KEYDOWN);
			currKbdItm = isSystemEvent ? new KeyboardItem(Int32.Parse(keyCode), modifier[0]) : null;
			eventsManager.setEndOfWork(false);
			clearEOW();
			eventsManager.getJSEventsQueue().put(jsed);
			wakeUp.signal();
			jsLoop();
			if (unload && wndNum == 0)
				return ConstInterface.PROCESS_EVENT_EXIT;
			return ConstInterface.PROCESS_EVENT_OK;
		}

		/// <summary>
		/// serves the GUI commands of the engine threads until their work ends, and starts the
		/// windows that the work opened
		/// </summary>
		private void jsLoop()
		{
			inJsLoop = true;
			do
			{
				eow.startWait(JS_LOOP_SLICE);
				executeGuiCommands();
			}
			while (!eventsManager.getEndOfWork() || startReadyMgd());
		}

		private void executeGuiCommands()
		{
			for (int i = 0; i < mgDataTab.getSize(); i++)
				guiManager.executeGuiCommands(mgDataTab.getMGData(i), i);
		}

		/// <summary>
		/// starts an engine thread for each window that the last initData created: on the GUI
		/// thread the first at once, the others (and those an engine thread opened) when the work in
		/// progress ends
		/// </summary>
		internal void startProg()
		{
			lock (newMgds)
			{
				readyMgds.AddRange(newMgds);
				newMgds.Clear();
			}
			if (!isMagicThread())
				startReadyMgd();
		}

		/// <summary>
		/// starts the engine thread of the next window that startProg was asked to start; false when
		/// there is none
		/// </summary>
		private bool startReadyMgd()
		{
			MGData mgd;
			lock (newMgds)
			{
				if (readyMgds.Count == 0)
					return false;
				mgd = (MGData)readyMgds[0];
				readyMgds.RemoveAt(0);
			}
			WaitEvent wakeUp = new WaitEvent();
			engineWakeUps[mgd] = wakeUp;
			eventsManager.setEndOfWork(false);
			Thread engine = new Thread(() => runEngine(mgd, wakeUp));
			engine.Name = ConstInterface.MG_THREAD + mgd.getId();
			engine.IsBackground = true;
			engine.Start();
			return true;
		}

		/// <summary>
		/// the body of a window's engine thread: it shows the window's first screen, then handles
		/// the events the GUI thread hands it, one at a time, until the window is unloaded
		/// </summary>
		private void runEngine(MGData mgd, WaitEvent wakeUp)
		{
			try
			{
				startWindow(mgd);
			}
			finally
			{
				eventsManager.setEndOfWork(true);
			}
			bool unloaded = false;
			while (!unloaded)
			{
				JSeventDetails jsed = nextJsEvent(wakeUp);
				try
				{
					unloaded = jsed.type.Equals(ConstInterface.UNLOAD);
					handleJsEvent(mgd, jsed);
				}
				catch (Exception e)
				{
					writeErrorToLog("in ClientManager.runEngine(): the " + jsed.type + " event of window " + mgd.getId() + " failed", e);
				}
				finally
				{
					eventsManager.setEndOfWork(true);
				}
			}
			engineWakeUps.Remove(mgd);
		}

		/// <summary>
		/// shows the window's first screen, runs the GUI commands kept for it and the events its
		/// page queued
		/// </summary>
		private void startWindow(MGData mgd)
		{
			// a window that a call opened is open now: other timers run again
			guiManager.setOpenWinState(ConstInterface.OPENWIN_STATE_NONE);
			guiManager.setInOpenWinVal(false);
			try
			{
				setCurrWindow(mgd.getId());
				mgd.start();
				runLateCmds(mgd.getId());
				// the events that the page queued
				eventsManager.handleEvents();
			}
			catch (Exception e)
			{
				writeErrorToLog("in ClientManager.startWindow(): the start of window " + mgd.getId() + " failed", e);
			}
		}

		/// <summary>
		/// waits for the next event of the page that the GUI thread hands over
		/// </summary>
		private JSeventDetails nextJsEvent(WaitEvent wakeUp)
		{
			JSeventDetails jsed;
			do
			{
				wakeUp.startWait(-1);
				jsed = (JSeventDetails)eventsManager.getJSEventsQueue().get(false);
			}
			while (jsed == null);
			return jsed;
		}

		/// <summary>
		/// shows the modal window that the last initData opened from the parent's window, on the
		/// parent's engine thread; it returns that window
		/// </summary>
		internal MGData startSon(MGData parent)
		{
			MGData son = null;
			lock (newMgds)
			{
				foreach (MGData mgd in newMgds)
				{
					if (mgd.getParentMGdata() == parent)
						son = mgd;
				}
				newMgds.Remove(son);
			}
			engineWakeUps[son] = new WaitEvent();
			startWindow(son);
			return son;
		}

		/// <summary>
		/// handles the events of the modal window on its parent's engine thread until the window
		/// ends (an unload of a caller ends it too); the work of its last event goes on in the
		/// parent
		/// </summary>
		internal void waitForSon(MGData son)
		{
			WaitEvent wakeUp = (WaitEvent)engineWakeUps[son];
			lock (sonsCallers)
				sonsCallers[son.getParentMGdata()] = son;
			while (!son.isAborting())
			{
				eventsManager.setEndOfWork(true);
				JSeventDetails jsed = nextJsEvent(wakeUp);
				try
				{
					handleJsEvent(jsed.winNum == son.getId() ? son : mgDataTab.getMGData(jsed.winNum), jsed);
				}
				catch (Exception e)
				{
					writeErrorToLog("in ClientManager.waitForSon(): the " + jsed.type + " event of window " + son.getId() + " failed", e);
				}
			}
			engineWakeUps.Remove(son);
			lock (sonsCallers)
				sonsCallers.Remove(son.getParentMGdata());
		}

		/// <summary>
		/// the event of the page in its window's task, on the engine thread. Focus and clicks move
		/// the cursor to their control (and first to its row in a table); a click on a check box
		/// or radio button, and a change of a selection list, also give the field the control's
		/// value. Keys raise the internal event the keyboard map gives them, or a system event;
		/// the runtime's buttons raise their internal events. An event of no task when no control
		/// has had the focus yet has nothing to run.
		/// </summary>
		private void handleJsEvent(MGData mgd, JSeventDetails jsed)
		{
			setCurrWindow(mgd.getId());
			Task task = (jsed.tskId == null || jsed.tskId.Length == 0) ? null : mgd.getTask(jsed.tskId);
			if (task == null && lastFocusedCtrl != null)
				task = lastFocusedCtrl.getTask();
			if (task == null)
				return;
			int line = Int32.MinValue;
			Control ctrl = jsed.ctrl = findCtrl(task, jsed.ctrlName, ref line);
			Control parked = task.getLastParkedCtrl();
			string type = jsed.type;
			eventsManager.setStopExecution(false);

			if (type.Equals(ConstInterface.UNLOAD))
			{
				eventsManager.handleNonReversibleEvent(mgd.getFirstTask(), EXIT);
				// the unload of the main window ends the program: the server gets it with what is
				// still to send
				if (mgd.getId() == 0)
				{
					mgd.getServerCmdsTab().addCmd(Command.createUnloadCommand(this));
					server.execRequest();
				}
			}
			else if (type.Equals(ConstInterface.CLICK) && jsed.ctrlName != null && jsed.ctrlName.StartsWith(ConstInterface.MG_VCR))
				raiseInternal(task, parked, VCR_EVENTS[Int32.Parse(jsed.value_) - 1]);
			else if (type.Equals(ConstInterface.CLICK) && jsed.ctrlName != null && jsed.ctrlName.StartsWith(ConstInterface.MG_EDIT))
				raiseInternal(task, parked, EDIT_EVENTS[Int32.Parse(jsed.value_) - 1]);
			else if (type.Equals(ConstInterface.CLICK) && ConstInterface.MG_EXIT.Equals(jsed.ctrlName))
				raiseInternal(task, parked, EXIT);
			else if (type.Equals(ConstInterface.CLICK) && ConstInterface.MG_CANCEL.Equals(jsed.ctrlName))
				raiseInternal(task, parked, CANCEL_RECORD);
			else if (type.Equals(ConstInterface.CLICK) && ConstInterface.MG_QUIT.Equals(jsed.ctrlName))
				raiseInternal(task, parked, TASK_ABORT);
			else if (type.Equals(ConstInterface.KEYDOWN))
			{
				Control keyCtrl = ctrl != null ? ctrl : parked;
				if (keyCtrl == null)
					return;
				RunTimeEvent evt = new RunTimeEvent(keyCtrl, this);
				KeyboardItem mapped = findKbdItm(currKbdItm);
				if (mapped != null)
					evt.setInternal(mapped.getActionId());
				else
					evt.setKbdItm(currKbdItm);
				eventsManager.addToTail(evt);
			}
			else if (type.Equals(ConstInterface.MOUSEWHEEL))
			{
				// a notch moves one row: back for a positive delta (the wheel turned away from the user),
				// on for a negative one
				for (int notches = Int32.Parse(jsed.keyCode) / WHEEL_NOTCH; notches != 0; notches -= Math.Sign(notches))
					raiseInternal(task, parked, notches > 0 ? PREV_ROW : NEXT_ROW);
			}
			else if (type.Equals(ConstInterface.TIMER) && "idle".Equals(jsed.ctrlName))
			{
				RunTimeEvent evt = new RunTimeEvent(task);
				evt.setType(ConstInterface.EVENT_TYPE_EXPRESSION);
				eventsManager.handleEvents(mgd.getExpHandlers(), evt);
			}
			else if (type.Equals(ConstInterface.TIMER))
			{
				RunTimeEvent evt = new RunTimeEvent(task);
				evt.setCtrl(parked);
				evt.setTimer(Int32.Parse(jsed.value_));
				eventsManager.addToTail(evt);
			}
			else if (type.Equals(ConstInterface.MOUSEDOWN))
				mouseDownJsed = jsed;
			else if (type.Equals(ConstInterface.HELP))
				raiseInternal(task, ctrl != null ? ctrl : parked, HELP_REQUEST);
			else if (type.Equals(ConstInterface.CLICK) && ctrl != null && ctrl.getType() == ConstInterface.CTRL_TYPE_BUTTON)
				raiseInternal(task, ctrl, BUTTON_CLICK);
			else if (type.Equals(ConstInterface.CLICK) && ctrl != null && ctrl.getType() == ConstInterface.CTRL_TYPE_HYPERTEXT)
				raiseInternal(task, ctrl, HYPERLINK_CLICK);
			else if (ctrl != null && (type.Equals(ConstInterface.FOCUS) || type.Equals(ConstInterface.CLICK)
				|| type.Equals(ConstInterface.DBLCLICK) || type.Equals(ConstInterface.CHANGE)))
			{
				currClickedRadio = ctrl.getType() == ConstInterface.CTRL_TYPE_RADIO ? ctrl : null;
				if (moveTo(task, ctrl, line) && (ctrl.getType() == ConstInterface.CTRL_TYPE_CHECKBOX
					&& type.Equals(ConstInterface.CLICK) || ctrl.getType() == ConstInterface.CTRL_TYPE_RADIO
					&& type.Equals(ConstInterface.CLICK) || ctrl.isOptListCtrl() && type.Equals(ConstInterface.CHANGE)))
					eventsManager.validCtrlValue(jsed.value_, ctrl, true);
				if (type.Equals(ConstInterface.DBLCLICK))
					raiseInternal(task, ctrl, ZOOM);
			}
			eventsManager.handleEvents();
		}

		/// <summary>
		/// the control of the task that the page's name stands for, and for a control of a
		/// table ("NAME_row") its row; null when the task has none
		/// </summary>
		private static Control findCtrl(Task task, string name, ref int line)
		{
			Form form = task.getForm();
			if (form == null || name == null)
				return null;
			Control ctrl = form.getCtrl(name);
			int pos = name.LastIndexOf('_');
			if ((ctrl == null || ctrl.isRepeatable()) && pos > 0 && Int32.TryParse(name.Substring(pos + 1), out line))
				ctrl = form.getCtrl(name.Substring(0, pos));
			return ctrl;
		}

		private KeyboardItem findKbdItm(KeyboardItem kbdItm)
		{
			foreach (KeyboardItem item in kbdMap)
			{
				if (item.equals(kbdItm))
					return item;
			}
			return null;
		}

		/// <summary>
		/// queues the internal event of the code on the control, or on the task when it has none
		/// </summary>
		private void raiseInternal(Task task, Control ctrl, int code)
		{
			RunTimeEvent evt = ctrl != null ? new RunTimeEvent(ctrl, this) : new RunTimeEvent(task);
			evt.setInternal(code);
			eventsManager.addToTail(evt);
		}

		/// <summary>
		/// parks the cursor on the control: first on the table row it is on, then on the control;
		/// when a move is stopped the cursor goes back to the control it was on. It tells whether
		/// the cursor is on the control.
		/// </summary>
		private bool moveTo(Task task, Control ctrl, int line)
		{
			if (task.getLastParkedCtrl() == ctrl && (!ctrl.isRepeatable() || line == ctrl.getForm().getCurrRow()))
				return true;
			nextParkedCtrl = ctrl;
			if (ctrl.isRepeatable() && line != ctrl.getForm().getCurrRow())
			{
				RunTimeEvent evt = new RunTimeEvent(ctrl.getTask());
				evt.setInternal(RECORD_PREFIX);
				evt.setLineInTable(line);
				eventsManager.handleEvent(evt);
			}
			if (!eventsManager.stopExecution())
				ctrl.invoke();
			if (eventsManager.stopExecution() && task.getLastParkedCtrl() != null)
				guiManager.setFocus(task.getLastParkedCtrl());
			return task.getLastParkedCtrl() == ctrl && !eventsManager.stopExecution();
		}

		/* ------------------------------ server and XML ------------------------------ */

		/// <summary>
		/// reads one reply of the server into the window winNum: a new window gets a new MGData,
		/// one in place the existing. Each top-level tag goes to its class, a task that exists is
		/// read anew; an unknown tag is skipped. The server's commands run after.
		/// </summary>
		internal void initData(string xmlData, int winNum, bool inPlace, bool isModal, Task callingTask, Object reserved)
		{
			MGData mgd = mgDataTab.getMGData(winNum);
			if (!inPlace || mgd == null)
			{
				MGData parent = callingTask == null ? null : callingTask.getMGData();
				mgd = new MGData(this, winNum, parent, isModal);
				mgDataTab.addMGData(mgd, winNum);
				lock (newMgds)
					newMgds.Add(mgd);
			}
			xmlParser.setXMLdata(xmlData);
			ArrayList commands = new ArrayList();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_ENV))
					environment.fillData();
				else if (tag.Equals(ConstInterface.MG_TAG_CONTEXT))
				{
					Hashtable attrs = xmlParser.getTagAttributes();
					eventsManager.setContextId((string)attrs[ConstInterface.MG_ATTR_ID]);
					if (attrs.ContainsKey(ConstInterface.MG_ATTR_COUNTER))
						eventsManager.setSessionCount(Int64.Parse((string)attrs[ConstInterface.MG_ATTR_COUNTER]));
				}
				else if (tag.Equals(ConstInterface.MG_TAG_PROTOCOL))
				{
					Hashtable attrs = xmlParser.getTagAttributes();
					eventsManager.setVer(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_VER]));
					eventsManager.setSubVer(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_SUBVER]));
				}
				else if (tag.Equals(ConstInterface.MG_TAG_HTTPREQ))
					eventsManager.setHttpReq(xmlParser.getTagText(tag));
				else if (tag.Equals(ConstInterface.MG_TAG_COMPMAINPRG))
				{
					if (eventsManager.getCompMainPrgTab() == null)
						eventsManager.setCompMainPrgTab(new CompMainPrgTable(this));
					eventsManager.getCompMainPrgTab().fillData();
				}
				else if (tag.Equals(ConstInterface.MG_TAG_COLORTABLE))
					mgd.getColorTable().fillData();
				else if (tag.Equals(ConstInterface.MG_TAG_HELPTABLE))
					mgd.fillHelpTable();
				else if (tag.Equals(ConstInterface.MG_TAG_KBDMAP))
					kbdMap = KeyboardItem.fillKbdMap(this);
				else if (tag.Equals(ConstInterface.MG_TAG_TASK))
					Task.fillTask(this, mgd, callingTask);
				else if (tag.Equals(ConstInterface.MG_TAG_COMMAND))
					commands.Add(Command.fillData(this));
				else if (tag.Equals(ConstInterface.MG_TAG_EVENTS_QUEUE))
					RunTimeEvent.fillEventsQueue(this);
				else if (tag.Equals(ConstInterface.MG_TAG_FLWMTR_CONFIG))
					eventsManager.getFlowMonitorQueue().fillData();
				else if (tag.Equals(ConstInterface.MG_TAG_DEL_LIST))
					mgDataTab.fillCacheDelList();
				else
					xmlParser.setCurrIndex2EndOfTag();
			}
			xmlParser.setXMLdata(null);
			setCurrWindow(winNum);
			foreach (Command cmd in commands)
				cmd.execute();
		}

		/// <summary>
		/// the request to the server: the commands of every window, the records changed, the
		/// events queued for it and what the flow monitor recorded
		/// </summary>
		internal string buildXML(StringBuilder message)
		{
			if (message == null)
				message = new StringBuilder();
			message.Append(ConstInterface.MG_TAG_OPEN);
			for (int i = 0; i < mgDataTab.getSize(); i++)
			{
				MGData mgd = mgDataTab.getMGData(i);
				if (mgd != null)
					mgd.getServerCmdsTab().buildXML(message);
			}
			mgDataTab.startTasksIteration();
			Task task;
			while ((task = mgDataTab.getNextTask()) != null)
				task.getDataView().buildXML(message);
			eventsManager.buildXML(message);
			eventsManager.getFlowMonitorQueue().buildXML(message);
			message.Append(ConstInterface.TAG_OPEN + "/" + ConstInterface.MG_TAG_XML + ConstInterface.TAG_CLOSE);
			return message.ToString();
		}

		internal bool isScrambled()
		{
			return scrambled;
		}

		internal void setScramble()
		{
			scrambled = true;
		}

		internal bool isServerAccess()
		{
			return serverAccess;
		}

		internal bool isAstra()
		{
			return astra;
		}

		internal bool canSpawnIEonNewMergeWin()
		{
			return spawnIE;
		}

		/// <summary>
		/// keeps a GUI command of the window until its form is first shown
		/// </summary>
		internal void addLateCmd(int mgdId, GUICommands cmd)
		{
			lock (lateCmds)
			{
				ArrayList cmds = (ArrayList)lateCmds[mgdId];
				if (cmds == null)
					lateCmds[mgdId] = cmds = new ArrayList();
				cmds.Add(cmd);
			}
		}

		/// <summary>
		/// runs the GUI commands kept for the window, on its engine thread
		/// </summary>
		private void runLateCmds(int mgdId)
		{
			ArrayList cmds;
			lock (lateCmds)
			{
				cmds = (ArrayList)lateCmds[mgdId];
				lateCmds.Remove(mgdId);
			}
			if (cmds == null)
				return;
			foreach (GUICommands cmd in cmds)
				guiManager.callCmd("c#Command", new Object[]{cmd, guiManager.getWindowsArrayElement(mgdId)}, mgdId);
		}

		/// <summary>
		/// AES (ConstInterface.ENCRYPT_KEY and ENCRYPT_IV) of the text's UTF-8 bytes, in Base64
		/// </summary>
		internal string encryptString(string plain)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform encryptor = aes.CreateEncryptor(Encoding.ASCII.GetBytes(ConstInterface.ENCRYPT_KEY),
				Encoding.ASCII.GetBytes(ConstInterface.ENCRYPT_IV)))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(plain);
				return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
			}
		}

		/// <summary>
		/// the text that encryptString gave
		/// </summary>
		internal string decryptString(string encrypted)
		{
			using (Aes aes = Aes.Create())
			using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.ASCII.GetBytes(ConstInterface.ENCRYPT_KEY),
				Encoding.ASCII.GetBytes(ConstInterface.ENCRYPT_IV)))
			{
				byte[] bytes = Convert.FromBase64String(encrypted);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
			}
		}

		/* ------------------------------ modal windows ------------------------------ */

		internal void modalWinsStackPush(int winNum)
		{
			lock (modalWins)
				modalWins.Push(winNum);
		}

		/// <summary>
		/// the modal window on top, -1 when none
		/// </summary>
		internal int modalWinsStackPeek()
		{
			lock (modalWins)
				return modalWins.Count == 0 ? -1 : (int)modalWins.Peek();
		}
	}
}
