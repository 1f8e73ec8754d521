/*
 * Drives the browser-hosted GUI by turning control, window and timer requests into numbered C# GUI
 * commands that run against mshtml windows. Each command is either queued in the per-window
 * DOMWndData list (addCSCommand, addCommands) until execJSqueue flushes every window, or run at
 * once through callCSCommand and callCmd, which return its result. callCmd runs the command
 * directly on the main thread. On a worker thread it posts the command to that thread's MGData and
 * blocks on guiResultReady until executeGuiCommands, on the main thread, stores the shared
 * guiResultObj and signals. beforeGUICommands and afterGUICommands bracket task work by switching
 * the current window and restoring it. openWin posts a server request into a new window or frame,
 * polls until it loads, and builds the task data from the reply.
 */
using mshtml;
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
namespace browserClient
{
    /// <summary>
    /// One instance holds all window, queue and handoff state below; most members read or write the
    /// single current-window number, so the order of setCurrWnd calls matters.
    /// </summary>
    class GUIManager
    {
        private const int CURR_WND_NOT_USED = Int32.MinValue;
        /// <summary>
        /// Compared with JavaScript results: evalUserFunc ignores case, getCss and the task-level
        /// openWin need an exact match. A match is treated as no value.
        /// </summary>
        private const string UNDEFINED = "undefined";
        /// <summary>
        /// Set only by init. Each DOMWndData created by addWnd gets this reference, and getVarValue
        /// reads window variables from it.
        /// </summary>
        private IHTMLWindow2 browserWindow;
        /// <summary>
        /// Window number to body-direction string. setBodyDerection fills it after each
        /// non-standalone open; getBodyDirection reads it.
        /// </summary>
        private Hashtable directions;
        /// <summary>
        /// Filled on first use by getEncoding in openWin and reused for every later request.
        /// </summary>
        private System.Text.Encoding encoding;
        /// <summary>
        /// Holds only non-idle timers, keyed by task id. Idle timers are sent to the window's
        /// JavaScript instead.
        /// </summary>
        private TimersTable timers;
        private readonly ClientManager clientManager;
        private readonly XMLparser xmlParser;
        private int IsMainTopSafe;
        /// <summary>
        /// clearJSqueue treats each entry as the StringBuilder of one window's pending JavaScript.
        /// </summary>
        private ArrayList jsCommands = new ArrayList();
        private ArrayList jsLastCommandType = new ArrayList();
        /// <summary>
        /// DOMWndData per window number, used as the index. Entries can be null, so readers check
        /// them; addWnd grows or replaces entries.
        /// </summary>
        private ArrayList DOMWnds = new ArrayList();
        private bool inOpenWin = false;
        /// <summary>
        /// getHtmlError returns this same builder, so callers append to it in place.
        /// </summary>
        private StringBuilder htmlErrorList = new StringBuilder();
        private IHTMLWindow2 errorWnd = null;
        private IHTMLDocument2 errorDoc = null;
        private bool helpServed = false;
        private double afterCloseWin = 0d;
        /// <summary>
        /// Starts as "window." and is rebuilt by setCurrWnd to address the current window inside
        /// window.mainWnd.windowsArray.
        /// </summary>
        private System.String jsCmdPrefix = "window.";
        /// <summary>
        /// Once set, callCmd drops every command except the cookie, proxy-screen and
        /// server-security-screen ones. init clears it again.
        /// </summary>
        private bool aborting = false;
        private StringBuilder dest = new StringBuilder();
        /// <summary>
        /// Result slot shared by executeGuiCommands, which writes it, and callCmd on a worker
        /// thread, which reads it after guiResultReady is signalled.
        /// </summary>
        private System.Object guiResultObj = null;
        /// <summary>
        /// Signalled by executeGuiCommands after each command it runs, and by its failure path with
        /// a null result, so a blocked worker wakes either way.
        /// </summary>
        private WaitEvent guiResultReady = new WaitEvent();
        /// <summary>
        /// -1 until the first setCurrWnd. It is read through getCurrWnd, except in showHelp, which
        /// reads the field directly.
        /// </summary>
        private int currWinNum = -1;
        private System.String HTMLcharset = null;
        /// <summary>
        /// Set by writeToStatus. dipslayImmidiate flushes the queues only while it is set;
        /// displayLastStatusMsg clears it.
        /// </summary>
        private bool displayJSQueue = false;
        private long changeJSTimestamp = 0L;
        /// <summary>
        /// openWin sets 'I' just before posting a request, 'O' after a non-standalone window
        /// finishes loading, and 'N' for standalone opens or when loading fails.
        /// </summary>
        private char openWinState = 'N';
        /// <summary>
        /// Last status text written to window 0, replayed by displayLastStatusMsg.
        /// </summary>
        private System.String statusMsg = "";
        /// <summary>
        /// MGData id whose pending CS_CMD_IS_PARKABLE wait may be interrupted by interruptGuiCmd.
        /// -1 means none; isParkable sets and clears it.
        /// </summary>
        private int idInterruptedGuiCmd = -1;
        private IHTMLWindow2 batchStandAloneWin = null;
        private System.String batchStandAloneUrl = null;

        /// <summary>
        /// browserWindow stays unset until init runs, so the window-dependent members should not be
        /// used before that.
        /// </summary>
        protected internal GUIManager(ClientManager clientManager_)
        {
            clientManager = clientManager_;
            xmlParser = clientManager.getXMLParser();
            directions = new Hashtable(10);
            timers = new TimersTable(clientManager);
        }
        /// <summary>
        /// Must run on the main thread, because getVarValue throws on a worker thread. It also
        /// clears aborting, so commands flow again after a reinit.
        /// </summary>
        protected internal virtual void init(IHTMLWindow2 win)
        {
            browserWindow = win;
            aborting = false;
            try
            {
                // getVarValue returns null when MG_LANG_VAR_ is missing, which selects the
                // document charset below. Only a SystemException thrown here reaches the
                // iso-8859-1 fallback.
                System.Object charSet = getVarValue("MG_LANG_VAR_");
                // Checking the type name accepts only an exact System.String; any other value type
                // falls back to the document charset.
                if (charSet != null && (charSet.GetType().ToString().Equals("System.String")))
                {
                    HTMLcharset = (System.String)charSet;
                }
                else
                {
                    HTMLcharset = browserWindow.document.charset;
                }
            }
            catch (System.SystemException e)
            {
                clientManager.writeQcToLog("in GUIManager.init(): the charset wasn't found");
                HTMLcharset = "iso-8859-1";
            }
        }
        /// <summary>
        /// Builds "object.attr=value" and runs it at once. The value is inserted raw, so a string
        /// value must carry its own JavaScript quotes; for example,
        /// ("window","displayMagicHelp","1") gives window.displayMagicHelp=1.
        /// </summary>
        protected internal virtual void setAttr(System.String objectName, System.String attr, System.String value_, int winNum)
        {
            System.String jsCommand =
                objectName + '.' + attr + '=' + value_;
            callCSCommand(ConstInterface.CS_CMD_EXEC_GENERAL_JS_CMD, new System.Object[] { jsCommand, false }, winNum);
        }       
        protected internal virtual void setFocus(Control ctrl)
        {
            ctrl.getName();
            // No focus is queued for a control whose task is aborting or that cannot be parked.
            if (ctrl.getTask().isAborting() || !ctrl.isParkable()) return;
            int currWin = beforeGUICommands(ctrl.getTask());
            // Read after beforeGUICommands has switched windows, so this is the task's window, and
            // the focus command is queued there.
            int prevFocusWinNum = getCurrWnd();
            try
            {
                // Radio groups ('R') use their own command, which also carries the control value
                // to pick the button; every other type sends only the HTML id.
                if (ctrl.getType() != 'R')
                {
                    System.Object[] argsFocus
                        = new System.Object[] { Int32.Parse(ctrl.getHtmlId()) };
                    addCSCommand(ConstInterface.CS_CMD_FOCUS, argsFocus, prevFocusWinNum);
                }
                else {
                    System.Object[] args =
                          new System.Object[] { Int32.Parse(ctrl.getHtmlId()), ctrl.getValue() };
                    addCSCommand(ConstInterface.CS_CMD_SET_RADIO_FOCUS, args, prevFocusWinNum);
                }

                // Reached only if queuing succeeded; a parse or queue exception skips recording
                // the control but still restores the window in finally.
                clientManager.setLastFocusedCtrl(ctrl);
            }
            finally
            {
                // Restores whatever window was current before beforeGUICommands, even when queuing
                // throws.
                afterGUICommands(currWin);
            }
        }
        /// <summary>
        /// Writes the value into document.all.MG_SERVER_ACCESS of window 0, and only when the
        /// client is in server-access mode.
        /// </summary>
        protected internal virtual void writeServerAccess(long value_)
        {
            if (clientManager.isServerAccess())
            {
                setAttr("document.all", "MG_SERVER_ACCESS", value_.ToString(), 0);
            }
        }
        /// <summary>
        /// Appends a whole command collection to the window's queue; it runs at the next
        /// execJSqueue.
        /// </summary>
        protected internal void addCommands(GUICmdsCollection cmds, int numWnd)
        {
            MGData currWnMgd = clientManager.getMgDataTab().getMGData(numWnd);
            // Commands for a window whose MGData is missing, is not in unload state 'N', or is
            // aborting are dropped without a log entry.
            if (currWnMgd == null || currWnMgd.unloadState() != 'N' || currWnMgd.isAborting())
            {
                return;
            }
            if (cmds.getSize() < 0)
            {
                clientManager.writeErrorToLog("in guiManager.addCommands(): null or empty commands");
                return;
            }
            // Creates the window's DOMWndData on first use so the indexer below finds an entry.
            if (DOMWnds.Count <= numWnd)
            {
                addWnd(numWnd);
            }
            DOMWndData DOMWnd = (DOMWndData)DOMWnds[numWnd];
            DOMWnd.addCollection(cmds);
        }
        /// <summary>
        /// Queues one command code with its arguments for window numWnd, using the same drop rules
        /// as addCommands. A negative code is logged and dropped.
        /// </summary>
        protected internal void addCSCommand(int cmd, System.Object[] args, int numWnd)
        {
            MGData currWnMgd = clientManager.getMgDataTab().getMGData(numWnd);
            if (currWnMgd == null || currWnMgd.unloadState() != 'N' || currWnMgd.isAborting())
            {
                return;
            }
            if (cmd < 0)
            {
                clientManager.writeErrorToLog("in guiManager.addCSCommand(): null or empty command");
                return;
            }
            if (DOMWnds.Count <= numWnd)
            {
                addWnd(numWnd);
            }
            DOMWndData DOMWnd = (DOMWndData)DOMWnds[numWnd];
            DOMWnd.addCSCommand(cmd, args);
        }
        /// <summary>
        /// Flushes the queued commands of each window in index order by calling DOMWndData.execute.
        /// </summary>
        protected internal virtual void execJSqueue()
        {
            MGData mgd;
            DOMWndData DOMWnd = null;

            for (int mgNum = 0; mgNum < DOMWnds.Count; mgNum++)
            {
                mgd = clientManager.getMgDataTab().getMGData(mgNum);
                DOMWnd = (DOMWndData)DOMWnds[mgNum];
                if (DOMWnd != null)
                {
                    // A window with no MGData is still flushed; one that is aborting or unloading
                    // is skipped, so its queued commands do not run here.
                    if (mgd == null || (!mgd.isAborting() && mgd.unloadState() == 'N'))
                    {
                        DOMWnd.execute();
                    }
                }
            }
        }
        /// <summary>
        /// Splits the text on ';' and writes each token as its own log line; for example, "a;b"
        /// gives two lines.
        /// </summary>
        void print2Console(System.String str)
        {
            System.Collections.ArrayList arr = XMLparser.getTokens(str, ";");
            for (int i = 0; i < arr.Count; i++)
            {
                clientManager.writeQcToLog((System.String)arr[i]);
            }
        }
        /// <summary>
        /// Empties the per-window StringBuilder in jsCommands. Window numbers past the list's end
        /// are ignored.
        /// </summary>
        protected internal virtual void clearJSqueue(int winNum)
        {
            if (winNum < jsCommands.Count)
            {
                System.Text.StringBuilder winCmds = (System.Text.StringBuilder)jsCommands[winNum];
                winCmds.Length = 0;
            }
        }
        protected internal virtual void writeToStatus(int msgId)
        {
            System.String str = clientManager.getMessageString(msgId);
            writeToStatus(str);
        }
        /// <summary>
        /// Queues the status write for the current window and marks the queue for a flush by
        /// dipslayImmidiate.
        /// </summary>
        protected internal virtual void writeToStatus(System.String msg)
        {
            int currWinNum = getCurrWnd();
            // Only window-0 messages are remembered, because displayLastStatusMsg always replays
            // into window 0.
            if (currWinNum == 0)
            {
                statusMsg = msg;
            }
            addCSCommand(ConstInterface.CS_CMD_WRITE_TO_STATUS, new System.Object[] { msg }, currWinNum);
            displayJSQueue = true;
        }
        /// <summary>
        /// Flushes any queued commands first when a status write is pending, so they appear before
        /// the blocking message box, which runs immediately.
        /// </summary>
        protected internal virtual void writeToMessageBox(System.String msg)
        {
            dipslayImmidiate();
            System.Object[] args = { msg };
            callCSCommand(ConstInterface.CS_CMD_WRITE_TO_MESSAGEBOX, args, getCurrWnd());
        }
        /// <summary>
        /// Writes the value immediately rather than queuing it, in the control's task window, and
        /// restores the previous window afterwards.
        /// </summary>
        protected internal virtual void setCtrlVal(Control ctrl, System.String value_)
        {
            int currWin = beforeGUICommands(ctrl.getTask());
            try
            {
                callCSCommand(ConstInterface.CS_CMD_WRITE_TO_CTRL, new System.Object[] { Int32.Parse(ctrl.getHtmlId()), value_ }, getCurrWnd());

            }

            finally
            {
                afterGUICommands(currWin);
            }
        }
        /// <summary>
        /// Queues a number-display command for types 'M' and 'O', and for 'A' when property 216 is
        /// set; other types are ignored. args holds the HTML ids, the type, and a flag.
        /// </summary>
        protected internal virtual void setNumToCtrl(Control ctrl)
        {
            System.Object[] args = new System.Object[3];
            int[] iArr = null;
            args[1] = ctrl.getType();
            args[2] = false;
            if (ctrl.getType() == 'M' ||
                ctrl.getType() == 'O'  ||
                        (ctrl.getType() == 'A' && ctrl.checkProp(216, true)))
            {
                // A repeatable control has one HTML id per table row; with a table size of 3, ids
                // come from getHtmlId(0), getHtmlId(1) and getHtmlId(2).
                if (ctrl.isRepeatable())
                {
                    iArr = new int[ctrl.getForm().getTableSize()];
                    for (int i = 0; i < iArr.Length; i++)
                        iArr[i] = Int32.Parse(ctrl.getHtmlId(i));
                }
                else
                {
                    iArr = new int[1] { Int32.Parse(ctrl.getHtmlId()) };
                    // The flag is true only for a non-repeatable 'A' control with property 216;
                    // the repeatable branch leaves it false.
                    if (ctrl.getType() == 'A' && ctrl.checkProp(216, true))
                    {
                        args[2] = true;
                    }
                }

                args[0] = iArr;
                addCSCommand(ConstInterface.CS_CMD_SET_NUMBER_TO_CTRL, args, getCurrWnd());

            }
        }
        protected internal virtual void beep()
        {
            // Writes the BEL character to the console; whether anything sounds depends on the
            // hosting console.
            System.Console.Write("\a");
        }
        protected internal virtual void setRadioChecked(Control ctrl, System.String val)
        {
            System.Object[] args = new System.Object[2] { Int32.Parse(ctrl.getHtmlId()), val };
            addCSCommand(ConstInterface.CS_CMD_SET_RADIO_CHECKED, args, getCurrWnd());
        }
        /// <summary>
        /// Queued, not immediate, so the row selection appears only when the window's queue is
        /// flushed.
        /// </summary>
        protected internal virtual void selectRow(Control ctrl)
        {
            int currWindow = getCurrWnd();
            addCSCommand(ConstInterface.CS_CMD_SELECT_ROW, new System.Object[] { Int32.Parse(ctrl.getHtmlId()), false }, currWindow);

        }
        /// <summary>
        /// Sends the control names wrapped in NAMES_SEPARATOR and returns the string from the
        /// table-ids command.
        /// </summary>
        protected internal virtual System.String getTableIDs(System.Collections.ArrayList ctrlNameList, System.String tableNameList)
        {
            System.Text.StringBuilder str = new StringBuilder();

            int nArrayListLen = ctrlNameList.Count;
            // With separator S, an empty list becomes "SS" and names [a, b] become "SaSbS", so
            // each name is bounded on both sides.
            if (nArrayListLen == 0)
            {
                str.Append(ConstInterface.NAMES_SEPARATOR + ConstInterface.NAMES_SEPARATOR);
            }
            else
            {
                for (int c = 0; c < nArrayListLen; c++)
                {
                    str.Append(ConstInterface.NAMES_SEPARATOR + (System.String)ctrlNameList[c]);
                }
                str.Append(ConstInterface.NAMES_SEPARATOR);
            }
            System.Object[] args ={
							  str.ToString(),
							  tableNameList,
							  getCurrWnd()
						  };
            // Runs immediately, because the caller needs the returned string.
            return (System.String)callCSCommand(ConstInterface.CS_CMD_MAGIC_TABLE_IDS, args, getCurrWnd());
        }
        protected internal virtual void displayRow(Control ctrl, bool val)
        {
            addCSCommand(ConstInterface.CS_CMD_DISPLY_ROW,
                        new System.Object[] { Int32.Parse(ctrl.getHtmlId()), val },
                        getCurrWnd());

        }
 

		/// <summary>
		/// Posts the pending request XML to the server in window mgdNum, opened from window
		/// openerNum, and waits for the page to load. Result: "" for standalone opens, failures and
		/// data-only replies; the reply XML for a new window; or the text after "-3" for the caller
		/// to retry. Recovery settings can change the timing and the retry path.
		/// </summary>
		protected internal System.String openWin(int openerNum, int mgdNum, System.String frame, System.String winName,
								  bool isParentModal, Command openUrlCmd, bool standAlone, bool byBatch)
		{
            EventsManager em = clientManager.getEventsManager();
            // Argument layout for the load check: [0] window, [1] timeout flag, [2] opener, [3]
            // prompt text, [4] standalone. The loop sets [1] to true for one check after a
            // timeout.
            System.Object[] csCommandArg = { mgdNum, false, openerNum, "The loading\tof\tthe page\tis\tstill\tin\tprogress. Press OK to wait\tfor its completion or Cancel to abort.", standAlone };
			
			System.String retVal = null;
			System.String reqContents = null;
			System.String reqUrl;
			int connectTimeout, sleepCounter;
			bool isRecovery;
            long requestId;
            Server server = clientManager.getServer();
            System.String recoveryResp = null;
			bool recoveryFinished = false;

			connectTimeout = clientManager.getEnvironment().getBCRecoveryTime();
			sleepCounter = 0;
			// A positive recovery time turns on server pinging. The effective wait is at least 20
			// seconds (5 gives 20, 45 stays 45); it is written back for the call and restored
			// after polling.
			isRecovery = connectTimeout > 0;
			requestId = 0;


			if (isRecovery)
			{
                sleepCounter = System.Math.Max(20, connectTimeout);
                clientManager.getEnvironment().setBCRecoveryTime(sleepCounter);
                // The request id lets pingSrvr ask about this exact request and lets the window be
                // pointed at its result later.
                requestId = server.generateReqId();
			}
			else
			{
                sleepCounter = 20;
			}

            if (standAlone)
            {
                // Standalone opens send only the open-URL command's own XML; other opens send the
                // client's full pending request from buildXML(null).
                StringBuilder dest = new StringBuilder();
                openUrlCmd.buildXML(dest, true);
                reqContents = dest.ToString();
            }
            else
            {
                reqContents = clientManager.buildXML(null);
            }
            if (encoding == null)
            {
                encoding = getEncoding();
            }
            // Converts the request into bytes in the session charset, then URL-encodes them;
            // HttpUtility.UrlEncode leaves apostrophes as they are and turns spaces into '+'.
            byte[] data =  encoding.GetBytes(reqContents);
            reqUrl = System.Web.HttpUtility.UrlEncode(data);
            // Apostrophes are escaped to %27 first, then each '%' becomes '@'; for example, "a b'"
            // becomes "a+b'", then "a+b%27", then "a+b@27".
            reqUrl = xmlParser.searchAndReplace(reqUrl, new System.String[] { "'" }, new System.String[] { "%27" });

            reqUrl = xmlParser.searchAndReplace(reqUrl, new System.String[] { "%" }, new System.String[] { "@" });
			// Thirteen values passed to the open-window command, ending with the request id (0
			// without recovery) and the wait in seconds.
			System.Object[] args  ={
								   openerNum,
								   mgdNum,
								   frame,
								   winName,
								   server.getServerURL(),
								   clientManager.getEnvironment().getSystem(),
								   em.getContextId(),
								   (int) em.getSessionCount(),
								   reqUrl,
								   standAlone,
								   byBatch,
								   requestId,
							       sleepCounter
							   };
			clientManager.writeQcToLog("\nMESSAGE TO SERVER: (size =\t" + reqUrl.Length + ")\n" + reqContents);
			// Marks an open in progress; every exit below, normal or through JSException, resets
			// the state.
			setOpenWinState('I');
			try
			{

                callCSCommand(ConstInterface.CS_CMD_OPEN_WIN, args, openerNum);
                // the request is posted: the next one posts the next count ("-4" takes it back)
                em.setSessionCount(em.getSessionCount() + 1);

				// Ticks are 100 ns each, so dividing by 10000 gives milliseconds; the fixed offset
				// cancels whenever two readings are subtracted.
				long beforeSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000;
				sleepCounter *= 1000; //convert to millisecond
				// Non-standalone opens flag end of work and ask the window at once whether loading
				// is complete; standalone opens skip polling by faking "1".
				if (!standAlone)
				{
					em.setEndOfWork(true);
                    retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_IS_LOAD_COMPLETE, csCommandArg, openerNum);
				}
				else
				{
					retVal = "1";
				}
				// "0" means still loading. Each pass sleeps 200000 ticks, which is 20 ms, then
				// compares the elapsed milliseconds with the limit.
				while (!standAlone && retVal.Equals("0"))
				{
                    try
                    {
                        Thread.Sleep(new TimeSpan(200000));
                    }
                    catch (ThreadInterruptedException) { }

					long afterSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000 - beforeSleepTime;
					if (afterSleepTime > sleepCounter)
					{
						// With recovery on, the server is pinged after a timeout instead of the
						// window being prompted.
						if (isRecovery)
						{
							// A second timeout after the window was already redirected to the
							// finished result is treated as failure ("-1").
							if (recoveryFinished)
							{
                                retVal = "-1";
								break;
							}
							recoveryResp = server.pingSrvr(null, requestId);

							// The server is still working: restart the clock and skip this pass's
							// load check.
							if (recoveryResp.Equals(ConstInterface.REQ_IN_PROCESS))
							{
								beforeSleepTime =  (DateTime.Now.Ticks - 621355968000000000) / 10000;
								continue;
							}
							// The server has the answer: point the window at server URL +
							// "?REQID=" + id + "&REQSTATUS=1", restart the clock, and keep polling
							// that load.
							if (recoveryResp.StartsWith(ConstInterface.REQ_COMPLETE))
							{
                                System.Object[] csCommandArgRes = { mgdNum, server.getServerURL() + "?REQID=" + requestId + "&REQSTATUS=1" };
								
                                callCSCommand(ConstInterface.CS_CMD_REPLACE_WIN_URL, csCommandArgRes, openerNum);
								beforeSleepTime =  (DateTime.Now.Ticks - 621355968000000000) / 10000;
								recoveryFinished = true;
								continue;
							}
							else if (recoveryResp.Equals(ConstInterface.REQ_NOT_RECIEVED))
							{
                                // "-3" followed by the response tells the caller the request never
                                // arrived, so the task-level openWin resends it, up to three
                                // attempts.
                                retVal = "-3" + recoveryResp;
								break;
							}
							else if (recoveryResp.Equals(ConstInterface.EXCEPTION))
							{
                                retVal = "-1";
								break;
							}
						}
						else
						{
							// Without recovery, the flag is set so the next load check runs in its
							// timed-out mode.
							csCommandArg[1] = true;
						}
					}

                    retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_IS_LOAD_COMPLETE, csCommandArg, openerNum);
					// After a timed-out check, clear the flag and restart the clock so the next
					// timeout needs another full wait.
					if ((bool)csCommandArg[1])
					{
						csCommandArg[1] = false;
                        beforeSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000;
					}
				}

				if (isRecovery)
				{
					// Puts back the configured recovery time that was raised to at least 20
					// seconds above.
					clientManager.getEnvironment().setBCRecoveryTime(connectTimeout);
				}

				// Data islands are loaded only after a successful "1..." result; their own timeout
				// can throw JSException into the catch below.
				if (!standAlone && retVal.StartsWith("1"))
				{
                    loadDataIslands(csCommandArg);
				}

				em.setEndOfWork(false);

				if (!standAlone)
				{
					setOpenWinState('O');
				}
				else
				{
					setOpenWinState('N');
				}				
			}
			catch (JSException)
			{
				em.setEndOfWork(false);
                setOpenWinState('N');
				throw;
			}

			// Returns the text after "-3", which the caller compares with REQ_NOT_RECIEVED to
			// decide whether to retry.
			if (retVal.StartsWith("-3"))
			{
				return retVal.Substring(2);
			}

			else if (retVal.StartsWith("-2"))
			{
				// "-2" aborts the open as a JSException, after the same state reset as the catch
				// above.
				em.setEndOfWork(false);
                setOpenWinState('N');
                throw new JSException("Recovering slow window upload.");
			}
            else if (retVal.StartsWith("-4"))
            {
                em.setSessionCount(em.getSessionCount() - 1);
                return "";
            }
			if (!standAlone)
			{
				// Every non-standalone open still pending records the window's body direction
				// before the result is handled.
				setBodyDerection(mgdNum);
				if (retVal.StartsWith("-1"))
				{
					int lOldWinNum;
					// A bare "-1" is a failed or timed-out open with nothing to load.
					if (retVal.Equals("-1"))
					{
						return "";
					}
					else
					{
                        // Drops the "-1" prefix and the character after it; the rest is reply XML
                        // for the current window.
                        System.String xmlData = retVal.Substring(3);
						if (clientManager.isScrambled())
						{
                            xmlData = clientManager.getXMLParser().unScramble(xmlData);
						}
                        clientManager.initData(xmlData, getCurrWnd(), true, true, null, null);

                        // Refreshing every task can change the current window, so the window is
                        // saved first and restored in finally.
                        lOldWinNum = getCurrWnd();
						try
						{
                            MGDataTable mgDataTab = clientManager.getMgDataTab();
							mgDataTab.startTasksIteration();
							Task task ;
							while ((task = mgDataTab.getNextTask()) != null)
							{
								task.refreshDisplay(false);
							}
						}
						finally
						{
							setCurrWnd(lOldWinNum);
						}
						return "";
					}
				}
				else
				{
					// Success path: the window is set up with the parent's modality, and its reply
					// XML is returned for initData.
					csCommandArg = new System.Object[] { isParentModal, mgdNum, openerNum };

                    retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_INIT_NEW_WINDOW, csCommandArg, openerNum);
					if (retVal != null)
					{
						clientManager.writeQcToLog("\nREPLY FROM SERVER:\t(size\t= " + retVal.Length + ")\n" + retVal);
					}

                    return retVal;
				}
			}
			else
			{
				return "";
			}

		}

        /// <summary>
        /// Loads the XML data islands in the MG JS
        /// </summary>
        private void loadDataIslands(object[] argsReady)
        {
            // Reuses the caller's argument array with the flag at index 1 reset, so the first
            // island check runs without a timeout.
            argsReady[1] = false;
            long loadDataIslandsTimer = (DateTime.Now.Ticks - 621355968000000000) / 10000;
            long afterSleepTime;

            String retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_ALL_ISLANDS_LOAD_COMPLET, argsReady, getCurrWnd());
            while (retVal.Equals("0"))
            {
                try
                {
                    Thread.Sleep(new TimeSpan(200000));
                }
                catch (ThreadInterruptedException) { }

                afterSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000 - loadDataIslandsTimer;

                // After 20000 ms of "0" results, one check runs with the flag set; the flag is
                // then cleared and the clock restarted.
                if (afterSleepTime > 20000)
                {
                    argsReady[1] = true;
                }
                retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_ALL_ISLANDS_LOAD_COMPLET, argsReady, getCurrWnd());
                if ((bool)argsReady[1])
                {
                    argsReady[1] = false;
                    loadDataIslandsTimer = (DateTime.Now.Ticks - 621355968000000000) / 10000;
                }
            }

            // "-2" means island loading was aborted; the JSException goes back to openWin's catch.
            if (retVal.StartsWith("-2"))
            {
                throw new JSException("Content loading was aborted. Trying to recover.");
            }
        }

        protected internal virtual void openNewBrowserWindowURLctrl(Control ctrl)
        {
            // Queued for the current window, with that window number also passed as an argument.
            System.Object[] args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()), getCurrWnd() };
            addCSCommand(ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL_CTRL, args, getCurrWnd());
        }
        /// <summary>
        /// Queues a request to open url in target frame t_frame; winNum is passed as an argument
        /// while the command runs through the current window's queue.
        /// </summary>
        protected internal virtual void openNewBrowserWindowURL(System.String url, System.String t_frame, int winNum)
        {

            System.Object[] args = new System.Object[3];
            args[0] = url;
            args[1] = t_frame;
            args[2] = winNum;

            addCSCommand(ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW_URL, args, getCurrWnd());
        }
        /// <summary>
        /// A null or empty URL is ignored and does not set helpServed.
        /// </summary>
        protected internal virtual void showHelp(System.String url)
        {
            System.Object[] args = new System.Object[1];
            args[0] = url;
            if (url == null || url.Length == 0) return;
            // Uses the currWinNum field directly, which equals getCurrWnd().
            callCSCommand(ConstInterface.CS_CMD_DISPLY_HELP_URL, args, currWinNum);
            setHelpServed();
        }
        protected internal virtual void setHelpServed()
        {
            helpServed = true;
        }
        protected internal bool getHelpServed()
        {
            return helpServed;
        }
        protected internal void resetHelpServed()
        {
            helpServed = false;
        }
        protected internal virtual void setDisplayMagicHelp(System.String value_)
        {
            setAttr("window", "displayMagicHelp", value_, getCurrWnd());
        }
        protected internal virtual void saveControlToClick(System.String ctrlName, System.String ctrlNumber, System.String tskId, int winNum)
        {
            System.Object[] args = new System.Object[] { ctrlName, ctrlNumber, tskId, winNum };
            callCSCommand(ConstInterface.CS_CMD_PUSH_CONTROL_TO_CLICK, args, getCurrWnd());
        }  
        /// <summary>
        /// Rebuilds jsCmdPrefix only on a real change; for example, window 2 gives
        /// "window.mainWnd.windowsArray[2].".
        /// </summary>
        protected internal virtual void setCurrWnd(int newWinNum)
        {
            if (currWinNum != newWinNum)
            {
                currWinNum = newWinNum;
                jsCmdPrefix = "window.mainWnd.windowsArray[" + currWinNum + "].";
            }
        }

        /// <summary>
        /// Wraps one command in its own GUICommands and runs it through callCmd, creating the
        /// window's DOMWndData first if needed. Returns the command result, or null when callCmd
        /// drops it or the command fails.
        /// </summary>
        protected internal System.Object callCSCommand(int cmd, System.Object[] args, int cuurWin)
		{
            if (DOMWnds.Count <= cuurWin)
            {
                addWnd(cuurWin);
            }
			GUICommands gc = new GUICommands(this);
			gc.addCsCommand(cmd, args);

            return callCmd("c#Command", new System.Object[] { gc, (DOMWndData)DOMWnds[cuurWin] }, cuurWin);
		}
        protected internal virtual int getCurrWnd()
        {
            return currWinNum;
        }
        private System.String getPrefix()
        {
            return jsCmdPrefix;
        }
        /// <summary>
        /// Reads a variable of the browser window as a late-bound COM property. Any failure,
        /// including a missing variable, returns null.
        /// </summary>
        protected internal virtual System.Object getVarValue(System.String varName)
        {
            // Worker threads must not touch the browser COM objects directly, so this read is
            // refused there.
            if (ClientManager.isMagicThread())
            {
                throw new System.ApplicationException("in guiManager.getVarValue(): method should be called by the main thread only!");
            }
            else
            {
                try
                {
                    return browserWindow.GetType().InvokeMember(varName, BindingFlags.GetProperty, null, browserWindow, new System.Object[] { });
                }
                catch
                {
                    return null;
                }
            }
        }
        protected internal virtual void startTimer(int seconds, bool isIdleTimer, Task task)
        {
            // Zero or negative durations start nothing.
            if (seconds <= 0) return;
            if (isIdleTimer)
            {
                int currWin = getCurrWnd();
                // Idle timers are queued into the current window's JavaScript with the window
                // number; other timers are kept in the table keyed by task id.
                addCSCommand(ConstInterface.CS_CMD_RUN_MAGIC_TIMER, new System.Object[] { seconds, isIdleTimer, currWin }, currWin);
            }
            else timers.add(seconds, task.getTaskId());
        }
        protected internal virtual void removeTimers(Task task)
        {
            timers.removeByTaskId(task.getTaskId());
        }
        protected internal bool timerEventsPending()
        {
            return timers.willExecute();
        }
        protected internal void executeTimers()
        {
            timers.execute();
        }
        protected internal virtual void setAborting()
        {
            aborting = true;
        }
        protected internal virtual bool isAborting()
        {
            return aborting;
        }
        protected internal virtual void abort(System.String str, bool isURL, bool isReversibleExit, System.String frame)
        {
            JSeventDetails mouseDownJsed = clientManager.getMouseDownJsed();
            // The abort counts as help-related when the last mouse-down was on a control of type
            // 'H'.
            bool isHelp = mouseDownJsed != null && mouseDownJsed.ctrl.getType() == 'H';

            // URL aborts pass the reversible-exit and help flags; HTML aborts pass only the
            // content, window and frame.
            if (isURL)
            {
                System.Object[] args = new System.Object[] { str, getCurrWnd(), isReversibleExit, frame, isHelp };
                callCSCommand(ConstInterface.CS_CMD_ABORT_URL, args, getCurrWnd());
            }
            else
            {
                System.Object[] args = new System.Object[] { str, getCurrWnd(), frame };
                callCSCommand(ConstInterface.CS_CMD_ABORT_HTML, args, getCurrWnd());
            }

        }

        /// <summary>
        /// Runs the close-abort command immediately; true only when the JavaScript result is a
        /// boolean true, so null or any other value gives false.
        /// </summary>
        protected internal virtual bool abort()
        {
            System.Object[] args = new System.Object[] { getCurrWnd() };
            System.Object retValue = callCSCommand(ConstInterface.CS_CMD_ABORT_CLOSE, args, getCurrWnd());

            return ((retValue is System.Boolean) && ((System.Boolean)retValue));
        }
        protected internal virtual bool frameExists(System.String frameName)
        {
            System.Object[] args = new System.Object[] { frameName };
            // "_top" is treated as always present without asking the window.
            if (frameName != null && frameName.Equals("_top"))
            {
                return true;
            }

            return (System.Boolean)callCSCommand(ConstInterface.CS_CMD_FRAME_EXISTS, args, getCurrWnd());
        }
        protected internal virtual System.String getPathToFrame(System.String frameName)
        {
            System.Object[] args = new System.Object[] { frameName };

            // "_top" has an empty path, so the window is not queried.
            if (frameName != null && frameName.Equals("_top"))
            {
                return "";
            }

            return (System.String)callCSCommand(ConstInterface.CS_CMD_GET_PATH_TO_FRAME, args, getCurrWnd());
        }
        protected internal virtual bool confirm(int msgId)
        {
            System.String cntMsg = clientManager.getMessageString(msgId);

            // Runs immediately and blocks until the confirm box returns its boolean.
            return (System.Boolean)callCSCommand(ConstInterface.CS_CMD_DISPLY_CONFIRM_BOX, new System.Object[] { cntMsg }, getCurrWnd());
        }
        protected internal virtual System.String getXML()
        {
            System.String buff = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_XML, null, getCurrWnd());
            // If the client is not yet scrambled and the trimmed text does not start with
            // TAG_OPEN, scrambled mode is switched on for the rest of the session.
            if (!clientManager.isScrambled()
                && !buff.Trim().StartsWith(ConstInterface.TAG_OPEN))
            {
                clientManager.setScramble();
            }
            if (clientManager.isScrambled())
            {
                buff = clientManager.getXMLParser().unScramble(buff);
            }

            return buff;
        }
        protected internal virtual bool magicWindowExists(int numWnd)
        {
            // True only when the entry exists, is not null, and holds a window reference.
            return DOMWnds != null && (DOMWnds.Count > numWnd) && (DOMWnds[numWnd] != null) && ((DOMWndData)DOMWnds[numWnd]).getWinRef() != null;
        }
        /// <summary>
        /// Marks the window's DOMWndData as loaded; an out-of-range or null entry is ignored.
        /// </summary>
        protected internal virtual void freeWindow(int numWnd)
        {
            if (DOMWnds.Count > numWnd)
            {
                DOMWndData DOMWnd = (DOMWndData)DOMWnds[numWnd];
                if (DOMWnd != null)
                {
                    DOMWnd.setIsLoaded(true);
                }
            }

        }
        protected internal virtual void setReadOnlyControl(Control ctrl, bool isReadOnly)
        {
            // Only 'T' controls get the readonly attribute; other types are left unchanged.
            if (ctrl.getType() == 'T')
            {
                addCSCommand(ConstInterface.CS_CMD_SET_BOOL_ATTR,
                    new System.Object[] { Int32.Parse(ctrl.getHtmlId()), "readonly", isReadOnly },
                    getCurrWnd());

            }
        }
        //this function initiates call to javascript for changing source of img element
        protected internal virtual void setImage(Control ctrl, System.String url)
        {
            if (url == null)
            {
                // A null URL becomes an empty source rather than being passed on as null.
                url = "";
            }
            System.Object[] args = new System.Object[2] { Int32.Parse(ctrl.getHtmlId()), url };
            addCSCommand(ConstInterface.CS_CMD_SET_IMG, args, getCurrWnd());
        }
        protected internal virtual bool isRadioGroupChecked(Control ctrl)
        {
            System.Object[] args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()) };
            // Non-radio controls report false without a JavaScript call.
            if (ctrl.getType() != 'R')
            {
                return false;
            }
            return (System.Boolean)callCSCommand(ConstInterface.CS_CMD_IS_RADIO_CHECKED, args, getCurrWnd());
        }
        protected internal virtual bool main_set_mdi_size(int Opt)
        {
            // Runs the size change immediately and reports true whatever the JavaScript returns.
            System.Object[] args = new System.Object[] { Opt };
            callCSCommand(ConstInterface.CS_CMD_SET_MINMAX_WIN, args, getCurrWnd());
            return true;
        }
        protected internal virtual void gui_win_mouse_set(System.String Shape)
        {
            System.Object[] args = new System.Object[] { Shape };
            addCSCommand(ConstInterface.CS_CMD_SET_CURSOR, args, getCurrWnd());
        }
        protected internal virtual int win_prop_get(int numWnd, char prop)
        {
            // The property letter is sent as a one-character string, and the command runs in
            // window numWnd, not the current one.
            System.Object[] args = new System.Object[] { "" + prop };
            return (int)callCSCommand(ConstInterface.CS_CMD_GET_WIN_PROP, args, numWnd);
        }
        /// <summary>
        /// Asks JavaScript for a property of a control, identified by name or by the task's last
        /// parked control. Returns 0 when there is no parked control or the opcode is not 244, 245,
        /// 248 or 249. An unknown name throws.
        /// </summary>
        protected internal virtual int win_ctrl_get_focused_data(Task task, int OpCode, System.String CtrlName)
        {
            Control lastCtrl;
            System.Object[] args = new System.Object[2];
            int winNum = task.getWinNum();
            if (CtrlName == null || CtrlName.Length == 0) // no parameters
            {
                lastCtrl = task.getLastParkedCtrl();
                if (lastCtrl == null)
                    return 0;
                args[0] = Int32.Parse(lastCtrl.getHtmlId());
            }
            else
            {
                int ctrlId = getctrlHtmlIdByName(task.getForm(), CtrlName);
                if (ctrlId != -1)
                {
                    args[0] = ctrlId;
                }
                else
                {
                    throw new System.ApplicationException("in GUIManager.win_ctrl_get_focused_data the control was not found ctrl is: " + CtrlName);
                }

            }
            // The opcode is checked only after the control lookup, so an unknown name throws even
            // when the opcode would have returned 0.
            if (OpCode != 244 && OpCode != 245 &&
                              OpCode != 248 && OpCode != 249)
            {
                return 0;
            }
            args[1] = OpCode;
            return (int)callCSCommand(ConstInterface.CS_CMD_GET_CTRL_PROP, args, winNum);
        }
        /// <summary>
        /// Maps a control name to its HTML id, or -1 when the form is null or no control matches.
        /// </summary>
        protected internal int getctrlHtmlIdByName(Form form, System.String ctrlName)
        {
            int Number = -1;
            Control curCtrl = null;
            int pos = ctrlName.LastIndexOf("_");
            int ctrlIntId = -1;

            if (form != null)
            {
                curCtrl = form.getCtrl(ctrlName);
                // A non-repeatable control found under the exact name uses its single id.
                if (curCtrl != null && (!(curCtrl.isRepeatable())))
                {
                    ctrlIntId = Int32.Parse(curCtrl.getHtmlId());
                }
                else if (curCtrl == null || curCtrl.isRepeatable())
                {
                    // Otherwise a trailing "_N" selects row N: "price_3" looks up "price" at row
                    // 3. A non-numeric suffix, as in "a_b", keeps the whole name and row 0, and no
                    // underscore also means row 0.
                    if (pos != -1)
                    {
                        try
                        {
                            Number = Int32.Parse(ctrlName.Substring(pos + 1));
                            ctrlName = ctrlName.Substring(0, pos);
                        }
                        catch (System.FormatException e)
                        {
                            Number = 0;
                        }
                    }
                    else
                    {
                        Number = 0;
                    }
                    curCtrl = form.getCtrl(ctrlName);
                    if (curCtrl != null)
                    {
                        ctrlIntId = Int32.Parse(curCtrl.getHtmlId(Number));
                    }
                }
            }
            return ctrlIntId;
        }
        /// <summary>
        /// Flags the target window's DOMWndData as having a magic event. The window comes from the
        /// task's context task, or is the current window for a null task.
        /// </summary>
        protected internal virtual void setMagicEvent(Task task)
        {
            int windowNum;
            DOMWndData currDomWnd = null;

            if (task == null)
            {
                windowNum = getCurrWnd();
            }
            else
            {
                windowNum = task.getContextTask().getWinNum();
            }
            // The unload check uses the current window's MGData, not the target window's.
            if (clientManager.getMgDataTab().getMGData(getCurrWnd()).unloadState() == 'N')
            {
                if ((DOMWnds != null) && (DOMWnds.Count > windowNum))
                {
                    currDomWnd = (DOMWndData)DOMWnds[windowNum];
                }
                if (currDomWnd != null)
                {
                    currDomWnd.setMagicEvent(true);
                }
            }

        }
        protected internal virtual void changeKeyPressed(int winNum, System.String ctrlId, System.String keyCode)
        {
            System.Object[] args = new System.Object[2] { Int32.Parse(ctrlId), keyCode };
            // The key-code change runs immediately in winNum, and only while the current window is
            // not unloading.
            if (clientManager.getMgDataTab().getMGData(getCurrWnd()).unloadState() == 'N')
                callCSCommand(ConstInterface.CS_CMD_CHANGE_KEY_PRESSED, args, winNum);
        }
        protected internal virtual void obtainFocus(int newWnd, bool preventFocus)
        {
            System.Object[] args = new System.Object[] { newWnd, preventFocus };
            // JavaScript may report which window took focus; when it does, that window becomes
            // current.
            System.Object newWinNum = callCSCommand(ConstInterface.CS_CMD_OBTAIN_FOCUS, args, getCurrWnd());
            if (newWinNum != null)
                setCurrWnd((int)newWinNum);
        }
        protected internal virtual bool moveInField(Control ctrl, char direction)
        {
            System.Object[] args;
            char type = ctrl.getType();
            System.Object res;
            Task task = ctrl.getTask();
            bool result = true;

            // 'S' controls report success without any cursor command.
            if (type == 'S')
            {
                return true;
            }

            // An unloading task skips the command and reports true.
            if (task.getMGData().unloadState() == 'N')
            {
                int currWin = beforeGUICommands(task);
                try
                {
                    if (type != 'R')
                    {
                        args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()), ("" + direction) };
                        res = callCSCommand(ConstInterface.CS_CMD_SET_CURSOR_IN_FIELD, args, getCurrWnd());
                    }
                    else
                    {
                        args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()) };
                        res = callCSCommand(ConstInterface.CS_CMD_SET_CURSOR_IN_RADIO_FIELD, args, getCurrWnd());
                    }
                    // Only a boolean JavaScript result can turn the result false; null or other
                    // values keep true.
                    if (res is System.Boolean)
                    {
                        result = ((System.Boolean)res);
                    }
                }

                finally
                {
                    afterGUICommands(currWin);
                }
            }
            return result;
        }
        protected internal virtual void setCursorNow(bool busy, int winNum)
        {
            System.String mess = null;
            // Chooses the wait or default cursor for window winNum, which is sent as an argument;
            // the command itself runs through the current window.
            if (busy)
            {
                mess = ConstInterface.CURSOR_TYPE_WAIT;
            }
            else
            {
                mess = ConstInterface.CURSOR_TYPE_DEFAULT;
            }
            System.Object[] args = new System.Object[2] { winNum, mess };
            callCSCommand(ConstInterface.CS_CMD_SET_CURSOR_NOW, args, getCurrWnd());
        }
        /// <summary>
        /// Calls a JavaScript function as "name(attrs);" in the task's window; for example, name "
        /// calc " and attrs "1,2" give "calc(1,2);". An empty name returns "" without a call.
        /// </summary>
        protected internal virtual System.String evalUserFunc(System.String funcName, System.String attrs, Task calledTask)
        {
            getCurrWnd();
            funcName = funcName.Trim();
            System.String evalResult = "";
            int currWin = beforeGUICommands(calledTask);
            try
            {
                funcName = funcName.Trim();
                if (funcName.Length != 0)
                {
                    if (attrs == null) attrs = "";

                    System.String evalStr = funcName + "(" + attrs + ");";
                    System.Object result;
                    result = callCSCommand(ConstInterface.CS_CMD_EXEC_GENERAL_JS_CMD, new System.Object[] { evalStr, true }, getCurrWnd());
                    // Boolean results are lowercased so C# "True" reads as JavaScript "true".
                    if (result is System.Boolean)
                    {
                        evalResult = result.ToString().ToLower();
                    }
                    else
                    {
                        evalResult = result.ToString();
                    }

                    // The JavaScript "undefined", in any letter case, is returned as an empty
                    // string.
                    if (evalResult.ToUpper().Equals(UNDEFINED.ToUpper()))
                    {
                        evalResult = "";
                    }
                }
            }
            finally
            {
                afterGUICommands(currWin);
            }

            return evalResult;
        }//evalUserFunc
        /// <summary>
        /// Evaluates a complete JavaScript expression as given, in the task's window, and returns
        /// its text, with "undefined" in any case mapped to "".
        /// </summary>
        protected internal virtual System.String
          evalUserFunc(System.String evalStr, Task calledTask)
        {
            System.String evalResult = "";
            int currWin = beforeGUICommands(calledTask);
            try
            {
                evalResult = callCSCommand(ConstInterface.CS_CMD_EXEC_GENERAL_JS_CMD, new System.Object[] { evalStr, true }, getCurrWnd()).ToString();

                if (evalResult.ToUpper().Equals(UNDEFINED.ToUpper()))
                {
                    evalResult = "";
                }
            }
            finally
            {
                afterGUICommands(currWin);
            }
            return evalResult;
        }
        /// <summary>
        /// Queues a setAttribute call on a document.all element of the task's window and returns
        /// true.
        /// </summary>
        protected internal virtual bool evalUserObj(System.String objectRef, System.String attr, Task calledTask)
        {

            System.String evalStr;
            int currWin = beforeGUICommands(calledTask);
            try
            {
                // getPrefix is read after the window switch; for window 1, ref "x" and attr
                // "'a','b'", this gives
                // window.mainWnd.windowsArray[1].document.all["x"].setAttribute('a','b');
                evalStr = getPrefix()
                        + getFullName(objectRef)
                        + ".setAttribute("
                        + attr + ");";

                addCSCommand(ConstInterface.CS_CMD_EXEC_GENERAL_JS_CMD, new System.Object[] { evalStr, false }, getCurrWnd());
            }
            finally
            {
                afterGUICommands(currWin);
            }
            return true;
        }
        /// <summary>
        /// Runs the expression through evalUserFunc and reports false only when a SystemException
        /// is thrown.
        /// </summary>
        protected internal virtual bool evalUserObj(System.String evalStr, Task calledTask)
        {
            try
            {
                evalUserFunc(evalStr, calledTask);
            }
            catch (System.SystemException e)
            {
                return false;
            }
            return true;
        }
        protected internal virtual void setSelect(Control ctrl)
        {
            // Text selection is queued only for 'T' controls; other types are ignored.
            if (ctrl.getType() == 'T')
            {
                int currWin = beforeGUICommands(ctrl.getTask());
                try
                {
                    addCSCommand(ConstInterface.CS_CMD_SELECT, new System.Object[] { Int32.Parse(ctrl.getHtmlId()) }, getCurrWnd());
                }
                finally
                {
                    afterGUICommands(currWin);
                }
            }
        }
        protected internal virtual void setUnselect(Control ctrl)
        {
            // Unselecting is queued only for 'T' controls, in the task's window.
            if (ctrl.getType() == 'T')
            {
                int currWin = beforeGUICommands(ctrl.getTask());
                try
                {
                    addCSCommand(ConstInterface.CS_CMD_UN_SELECT, new System.Object[] { Int32.Parse((ctrl.getHtmlId())) }, getCurrWnd());
                }
                finally
                {
                    afterGUICommands(currWin);
                }
            }
        }
        protected internal virtual System.String getCtrlVal(Control ctrl)
        {
            // Flushes every queued command first, so the value read reflects pending writes to the
            // control.
            execJSqueue();
            System.String retVal;
            int currWin = beforeGUICommands(ctrl.getTask());
            try
            {
                retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_CTRL_VALUE, new System.Object[] { Int32.Parse(ctrl.getHtmlId()) }, getCurrWnd());
            }
            finally
            {
                afterGUICommands(currWin);
            }
            return retVal;
        }
        /// <summary>
        /// Parses the part before the first '.': "12.5" gives 12, ".5" and "" give 0, and "7" gives
        /// 7.
        /// </summary>
        private int str2Int(System.String str)
        {
            int pos = str.IndexOf(".");
            int retVal = 0;
            if (pos == -1)
            {
                pos = str.Length;
            }
            if (pos > 0)
            {
                str = str.Substring(0, pos);
                retVal = Int32.Parse(str);
            }
            return retVal;
        }
        /// <summary>
        /// Escapes text for a JavaScript string literal, one replacement pass per pair in array
        /// order. Backslashes go first so the backslashes added later are not doubled again; for
        /// example, a"b becomes a\"b and a newline becomes \n.
        /// </summary>
        protected internal System.String makeURLPrintable(System.String source)
        {
            System.String[] toBes = { "\\",
                                     "\n",
                                     "\r",
                                     "\"",
                                     "\0",
                                     ","
		                            };

            System.String[] replacements ={
                                      "\\\\",
                                      "\\n",
                                      "\\r",
                                      "\\\"",
                                      "\\\\0",
                                      "\\,"
		                                };
            System.String res = source;
            for (int i = 0; i < toBes.Length; i++)
            {
                res = XMLparser.searchAndReplace(res, toBes[i], replacements[i]);
            }
            return res;
        }
        protected internal virtual System.String getRadioFocused(Control ctrl)
        {
            System.Object[] args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()) };
            System.String result = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_RADIO_FOCUSED_IDX, args, getCurrWnd());
            // The returned index may come back in decimal form; str2Int keeps the integer part, so
            // "2.0" gives "2". A null result or "null" gives "null".
            if (result != null && (!result.Equals("null")))
                return "" + str2Int(result);
            return "null";
        }
        protected internal virtual void dipslayImmidiate()
        {
            // Flushes all window queues only while a status write is pending; the flag itself is
            // cleared by displayLastStatusMsg.
            if (displayJSQueue) execJSqueue();
        }
        /// <summary>
        /// Rewrites the remembered window-0 status message immediately, then clears the pending
        /// flag.
        /// </summary>
        protected internal virtual void displayLastStatusMsg()
        {
            if (displayJSQueue)
            {
                System.Object[] args = new System.Object[] { statusMsg };
                callCSCommand(ConstInterface.CS_CMD_WRITE_TO_STATUS, args, 0);
                displayJSQueue = false;
            }
        }
        protected internal virtual long getChangeJSTimestamp()
        {
            return changeJSTimestamp;
        }
        protected internal virtual void setChangeJSTimestamp()
        {
            // Stores the current time in milliseconds on the same clock the polling loops use.
            changeJSTimestamp = (DateTime.Now.Ticks - 621355968000000000) / 10000;
        }

        /// <summary>
        /// Runs one wrapped command on the main thread and returns its result, or posts it from a
        /// worker thread and waits for the main thread to run it.
        /// </summary>
        internal System.Object callCmd(System.String cmd, System.Object[] params_, int wndNum)
        {
            System.Object resultObj = null;
            System.String thisThreadName = System.Threading.Thread.CurrentThread.Name;
            // While aborting, only cookie, proxy-screen and server-security-screen commands pass;
            // params_[0] must be the GUICommands holding the command code.
            if (aborting && (int)((GUICommands)params_[0]).getCSCommands()[0] != ConstInterface.CS_CMD_GET_COOKIES &&
                (int)((GUICommands)params_[0]).getCSCommands()[0] != ConstInterface.CS_CMD_SET_COOKIES &&
                (int)((GUICommands)params_[0]).getCSCommands()[0] != ConstInterface.CS_CMD_PROXY_SCREEN &&
                (int)((GUICommands)params_[0]).getCSCommands()[0] != ConstInterface.CS_CMD_SERVER_SECURITY_SCREEN )
            {
                return null;
            }
            
            long beforeCmdTimer = (DateTime.Now.Ticks - 621355968000000000) / 10000;
            clientManager.writePerfToLog(">>>>Started GUI command");
            if (ClientManager.isMagicThread())
            {
                // A worker thread's name is MG_THREAD followed by its MGData number; for example,
                // MG_THREAD + "3" selects MGData 3.
                int mgNum = Int32.Parse(thisThreadName.Substring(ConstInterface.MG_THREAD.Length));
                MGData mgdata = clientManager.getMgDataTab().getMGData(mgNum);
                if (mgdata == null)
                {
                    return null;
                }
                // Posting the command and signalling end of work lets the main thread pick it up
                // in executeGuiCommands.
                mgdata.putGuiCmd(new System.Object[] { cmd, params_ });
                clientManager.signalEOW();
                bool signaled;
                do
                {
                    // Waits in 5000 ms slices and keeps waiting only while the client reports it
                    // is inside the JavaScript loop.
                    signaled = guiResultReady.startWait(5000L);
                }
                while (!signaled && clientManager.getInJsLoop());
                if (!signaled && !clientManager.getInJsLoop())
                {
                    // On a wait that has stopped, the end-of-work signal and this MGData's pending
                    // command are cleared before throwing, so a later call does not run a stale
                    // command.
                    clientManager.clearEOW();
                    mgdata.getGuiCmd(); // clear the queue
                    clientManager.writeErrorToLog("Gui thread terminated unexpectedly. Recovering...", null);
                    throw new JSException("Gui thread terminated unexpectedly. Recovering...");
                }
                // Shared slot: each waiter reads the result left by the most recent signalled
                // command.
                resultObj = guiResultObj;
            }
            else
            {
                try
                {

                    // Only "c#Command" is executed; any other name is logged and returns null.
                    if (cmd == "c#Command")
                    {
                        resultObj = ((GUICommands)params_[0]).execCs((DOMWndData)params_[1]);
                    }
                    else
                    {
                        clientManager.writeErrorToLog("in in guiManager.callCmd() command is invalid cmd is: " + cmd + " it must be c#Command");
                    }
                }

                catch (System.SystemException e)
                {
                    clientManager.writeErrorToLog(e.Message, e);
                    clientManager.writeErrorToLog(e.StackTrace);
                    clientManager.writeErrorToLog("in guiManager.callCmd() main window not evaluated");
                }
            }
            clientManager.writePerfToLog("<<<<Finished GUI command (" + (((DateTime.Now.Ticks - 621355968000000000) / 10000) - beforeCmdTimer) + ")");
            return resultObj;

        }

        /// <summary>
        /// Main-thread side of the handoff: drains one MGData's posted commands in order, storing
        /// each result and signalling the waiting worker.
        /// </summary>
        protected internal virtual void executeGuiCommands(MGData mgd, int winNum)
        {
            System.Object[] guiCmd = null;
            if (mgd != null)
            {
                guiCmd = (System.Object[])mgd.getGuiCmd();
                try
                {
                    while (guiCmd != null)
                    {
                        if ((System.String)guiCmd[0] == "c#Command")
                        {
                            guiResultObj = ((GUICommands)((System.Object[])guiCmd[1])[0]).execCs((DOMWndData)((System.Object[])guiCmd[1])[1]);
                        }
                        else
                        {
                            clientManager.writeErrorToLog("in in GUIManager.executeGuiCommands() command is invalid cmd is: " + guiCmd + " it must be c#Command");
                        }

                        guiResultReady.signal();
                        guiCmd = (System.Object[])mgd.getGuiCmd();
                    }
                }
                catch (System.SystemException e)
                {
                    clientManager.writeErrorToLog("in GUIManager.executeGuiCommands(): " + e, e);
                    guiResultObj = null;
                    guiResultReady.signal();
                }
            }
        }
        /// <summary>
        /// When the list is too short, a fresh DOMWndData is appended at index Count. Otherwise the
        /// entry at windowNum is replaced by a fresh one.
        /// </summary>
        protected internal virtual void addWnd(int windowNum)
        {
            if (DOMWnds.Count <= windowNum)
            {
                DOMWnds.Add(new DOMWndData(browserWindow, this, clientManager, windowNum));
            }
            else
            {
                DOMWnds[windowNum] = new DOMWndData(browserWindow, this, clientManager, windowNum);
            }

        }
        protected internal virtual void setOptionsToSelectCtrl(Control ctrl, System.String[] text, System.String[] value_, GUICmdsCollection cmdsBuf)
        {
            // Counts texts plus values; 60 texts and 60 values give 120, which sets the last
            // argument because it is over 100.
            int optionsCount = (text == null ? 0 : text.Length) + (value_ == null ? 0 : value_.Length);
            // Added to the caller's buffer, not to a window queue, so the caller decides when it
            // runs.
            cmdsBuf.addCSCommand(ConstInterface.CS_CMD_SET_OPTIONS_TO_SELECT,
                new System.Object[] { Int32.Parse(ctrl.getHtmlId()), text, value_, optionsCount > 100 });

        }
        /// <summary>
        /// Reverses backslash escapes in one searchAndReplace call with three pairs: "\\" becomes
        /// "\", "\-" becomes "-", and "\," becomes ",".
        /// </summary>
        protected internal System.String makeValueOptions(System.String source)
        {
            System.String[] toBes = { "\\\\",
                                     "\\-",
                                     "\\,"
		                            };
            System.String[] replacements ={
                                      "\\",
                                      "-",
                                      ","
		                                };
            return xmlParser.searchAndReplace(source, toBes, replacements);
        }
        /// <summary>
        ///  Build a printable string out of text of a data view
        ///  (XML entity codes should remain unchanged)
        /// </summary>
        protected internal System.String makePrintableOptions(System.String source)
        {
            // Each HTML constant maps back to the character at the same position in replacements.
            System.String[] toBes = { ConstInterface.HTML_COMMA,
                                     ConstInterface.HTML_BACKSLASH,
                                     ConstInterface.HTML_HYPHEN
		                            };
            System.String[] replacements ={
                                      ",",
                                      "\\",
                                      "-"
		                                };
            return xmlParser.searchAndReplace(source, toBes, replacements);
        }
        /// <summary>
        ///  Build a printable string of text legal for JS "connections"
        ///  (makePrintableOptions + some more encoding)
        /// </summary>
        protected internal virtual System.String makePrintableTokens(System.String source, char type)
        {
            // Three parallel tables for backslash, hyphen and comma: plain characters,
            // backslash-escaped sequences, and their HTML constants.
            System.String[] dec2octHTMLASCII = { "\\", 
                                              "-",
                                              ","
                                         };
            System.String[] escDec2octHTMLASCII = {
                                                 "\\\\",
                                                 "\\-",
                                                 "\\,"
                                             };
            System.String[] octHTMLASCII = { 
                                             ConstInterface.HTML_BACKSLASH,
                                             ConstInterface.HTML_HYPHEN,
                                             ConstInterface.HTML_COMMA
                                         };

            System.String res;
            // The type picks the direction; for example, SEQ_2_HTML turns "\," into HTML_COMMA,
            // and HTML_2_STR turns it back into ",". An unknown type returns the source unchanged.
            switch (type)
            {
                case ConstInterface.STR_2_HTML:
                    res = xmlParser.searchAndReplace(source, dec2octHTMLASCII, octHTMLASCII);
                    break;
                case ConstInterface.SEQ_2_HTML:
                    res = xmlParser.searchAndReplace(source, escDec2octHTMLASCII, octHTMLASCII);
                    break;
                case ConstInterface.HTML_2_SEQ:
                    res = xmlParser.searchAndReplace(source, octHTMLASCII, escDec2octHTMLASCII);
                    break;
                case ConstInterface.HTML_2_STR:
                    res = xmlParser.searchAndReplace(source, octHTMLASCII, dec2octHTMLASCII);
                    break;
                default:
                    res = source;
                    break;
            }

            return res;
        }
        /// <summary>
        /// Converts each string of the list in place with the single-string overload; a null list
        /// is ignored.
        /// </summary>
        protected internal virtual void makePrintableTokens(System.Collections.ArrayList source, char type)
        {
            if (source != null)
            {
                int nLen = source.Count;
                for (int iInd = 0; iInd < nLen; ++iInd)
                {
                    System.String s = (System.String)source[iInd];
                    source[iInd] = makePrintableTokens(s, type);
                }
            }
        }
        /// <summary>
        /// Switches to the task's window and returns the window that was current before, for
        /// afterGUICommands; for example, current 0 and task window 2 switch to 2 and return 0. A
        /// null task changes nothing.
        /// </summary>
        protected internal virtual int beforeGUICommands(Task task)
        {
            int currWin;
            currWin = getCurrWnd();
            if (task != null)
            {
                int taskWin = task.getWinNum();
                if (taskWin != currWin)
                    setCurrWnd(taskWin);
            }
            return currWin;

        }
        /// <summary>
        /// Callers put this in a finally block so the previous window is restored even when the
        /// commands throw.
        /// </summary>
        protected internal virtual void afterGUICommands(int oldWinNum)
        {
            int currentCurrWin = getCurrWnd();
            if (oldWinNum != currentCurrWin)
                setCurrWnd(oldWinNum);
        }
        protected internal virtual System.String getFullName(System.String ctrlName)
        {
            // The name is inserted between quotes as is; for example, "ctl" gives
            // document.all["ctl"].
            return ("document.all[\"" +
                  ctrlName +
                  "\"]");
        }
        /// <summary>JS - MG DATA island ASTRA flag</summary>
        protected internal virtual bool getAstraRecord()
        {
            System.Object result;
            // Only a boolean ASTRA window variable counts; a missing variable or another type
            // gives false.
            result = getVarValue("ASTRA");
            if (result is System.Boolean)
            {
                return ((System.Boolean)result);
            }

            return false;
        }


        /// <summary>
        /// Uses the environment charset, else the page charset from init; an unknown or null name
        /// falls back to iso-8859-1. The result is also cached in the encoding field.
        /// </summary>
        protected internal virtual System.Text.Encoding getEncoding()
        {

            System.String charset = clientManager.getEnvironment().getCharset();
            if (charset == null)
            {
                charset = HTMLcharset;
            }
            try
            {

                encoding = System.Text.Encoding.GetEncoding(charset);
            }
            catch (System.SystemException)
            {
                encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
            }
            return encoding;
        }
        protected internal virtual void updateBordersVisibility(Control tableCtrl, System.String visibleVal)
        {
            // The visibility command is queued only when the table control has property 216 set.
            if (tableCtrl.checkProp(216, true))
            {
                System.Object[] args = new System.Object[2] { Int32.Parse(tableCtrl.getHtmlId()),visibleVal };

                addCSCommand(ConstInterface.CS_CMD_SET_TABLE_VISIBILITY, args, getCurrWnd());
            }
        }
        protected internal virtual System.String getCurrClass(Control ctrl)
        {
            return getCss(ctrl, true);
        }
        protected internal virtual System.String getCurrStyle(Control ctrl)
        {
            return getCss(ctrl, false);
        }
        /// <summary>
        /// Immediate lookup of the control's CSS class or inline style.
        /// </summary>
        private System.String getCss(Control ctrl, bool isClass)
        {
            System.String result;
            System.String htmlId = ctrl.getHtmlId();
            System.Object[] args = new System.Object[] { Int32.Parse(htmlId) };
            if (isClass)
            {
                result = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_CTRL_CSS_CLASS, args, getCurrWnd());
            }
            else
            {
                result = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_CTRL_CSS_STYLE, args, getCurrWnd());
            }

            // A null result or an exact "undefined" becomes an empty string.
            if (result == null || result.Equals(UNDEFINED))
            {
                result = "";
            }
            return result;
        }
        protected internal virtual System.String getFormSize(int formProp)
        {
            System.Object[] args = new System.Object[] { formProp };
            // The integer result is returned as decimal text.
            return "" + (int)(callCSCommand(ConstInterface.CS_CMD_GET_FORM_SIZE, args, getCurrWnd()));
        }
        protected internal virtual bool isParkable(Control ctrl)
        {
            bool result;
            // Starts at 0 so the finally block has a value even if beforeGUICommands is never
            // reached; in that case window 0 becomes current.
            int currWin = 0;
            try
            {
                currWin = beforeGUICommands(ctrl.getTask());
                if (ctrl.getTask().getMGData().unloadState() == 'N')
                {
                    System.Object[] args = new System.Object[] { Int32.Parse(ctrl.getHtmlId()) };
                    // When the task cannot start processing, its MGData id is registered so
                    // interruptGuiCmd can break the wait on the parkable check.
                    if (!ctrl.getTask().startProcess())
                    {
                        setInterruptGuiCmd(ctrl.getTask().getMGData().getId());
                    }

                    System.Object res = callCSCommand(ConstInterface.CS_CMD_IS_PARKABLE, args, getCurrWnd());
                    // A null result, such as after an interrupt, is treated as parkable.
                    bool resAsBool = (res == null) ? true : ((System.Boolean)res);
                    setInterruptGuiCmd(-1);
                    result = resAsBool;
                }
                else
                    result = true;
            }
            finally
            {
                afterGUICommands(currWin);
            }
            return result;
        }
        /// <summary>
        /// gets the value of a frame's name at JavaScript window.windowsArray[winNum].frameElement.name
        /// NOTE: This will work when encountering a frame that also is STILL a DIV winNum is the index of a DIV
        /// </summary>
        /// <param name="winNum">index of a div in JavaScript window.windowsArray[]</param>
        /// <returns>Values of a frame's name at window.windowsArray[winNum].frameElement.name</returns>
        protected internal virtual System.String getFrameName(int winNum)
        {
            System.Object[] args = new System.Object[] { winNum };
            return (System.String)callCSCommand(ConstInterface.CS_CMD_GET_FRAME_NAME, args, getCurrWnd());
        }
        /// <summary>
        /// Converts a list of control names into their corresponding HTML id - will be called from the JS
        /// </summary>
        /// <param name="ctrlNames">a list of control names to convert in comma sepereted string</param>
        /// <returns>a string wich contains the control HTML IDs in JavaScript compliant format with a comma seperator</returns>
        protected internal virtual System.String getCtrlIds(System.String ctrlNames, int wndNum)
        {
            // An empty name list returns "" without a call; otherwise it runs in window wndNum.
            if (ctrlNames.Length == 0) return "";
            if (DOMWnds.Count <= wndNum)
            {
                addWnd(wndNum);
            }
            return (System.String)callCSCommand(ConstInterface.CS_CMD_GET_CTRL_IDS, new System.Object[] { ctrlNames }, wndNum);
        }
        /// <summary>
        /// Opens a task's window, frame or overlay. It picks the target window number and name,
        /// aborts any task set being replaced, sends the request with up to three attempts, then
        /// builds the new task data and runs it modal or non-modal.
        /// </summary>
        protected internal virtual void openWin(Task callingTask, System.String frame,
                                System.String overlayingTaskId, Command openUrlCmd, bool standAlone, bool byBatch)
        {
            int lMainWin;
            int newMainWinNum = -1;
            System.String newXMLData = null;
            MGData currentMGData = null;
            MGData newMGData = null;
            Task lTask = null;
            bool modalWin = false;
            int lCurrWindow;
            EventsManager em  = clientManager.getEventsManager();
            MGDataTable mgDataTab   = clientManager.getMgDataTab();
            System.String winName = null;
            bool newFrame = false;
            bool overlay = false;
            int recoveryResendCount = 0;
            bool openFailed = false;
            // During a system event, the calling window is flagged before any opening starts.
            if (clientManager.getIsSystemEvent())
            {
                setMagicEvent(callingTask);
            }
            if (!standAlone)
            {
                // Non-standalone opens use the calling task's window as opener; standalone ones
                // use the current window.
                lMainWin = callingTask.getWinNum();
            }
            else
            {
                lMainWin = getCurrWnd();
            }
            newMainWinNum = mgDataTab.locateWindow(frame);
            // A known client window other than 0 is reused as a frame under its own name.
            if (newMainWinNum > 0)
            {
                newFrame = true;
                DOMWndData frameWnd = null;
                if ((DOMWnds != null) && (DOMWnds.Count > newMainWinNum))
                {
                    frameWnd = (DOMWndData)DOMWnds[newMainWinNum];
                }
                if (frameWnd != null)
                {
                    frameWnd.setWinAsFrame(true);
                }
                winName = frame;
            }
            else if (frame != null && !frame.Equals("__new"))
            {
                // A frame that already exists in the page is targeted. An unknown name becomes the
                // name of a new window; a null or "__new" frame becomes "_MGWIN_" + table size, so
                // with size 3 it is "_MGWIN_3".
                if (frameExists(frame))
                {
                    newFrame = true;
                }
                else
                {
                    winName = frame;
                }
            }
            else
            {
                winName = "_MGWIN_" + mgDataTab.getSize();
            }

            if (!newFrame)
            {
                // A new window takes the next free number, which is the table size, and has no
                // frame name.
                newMainWinNum = mgDataTab.getSize();
                frame = "";
            }
            else if (frame != null)
            {
                // When locateWindow gave -1, "_top" maps to window 0 and other names go through
                // locateFrame.
                if (newMainWinNum == -1)
                {
                    if (frame.Equals("_top")) newMainWinNum = 0;
                    else newMainWinNum = mgDataTab.locateFrame(frame);
                }

                // No matching frame means the new content gets the next free number; a match means
                // the existing window's tasks are replaced.
                if (newMainWinNum < 0)
                {
                    newMainWinNum = mgDataTab.getSize();
                }
                else
                {
                    overlay = true;
                    currentMGData = mgDataTab.getMGData(newMainWinNum);
                    // Unknown aborts are ignored while the old tasks are torn down; the flag is
                    // cleared after initData.
                    em.setIgnoreUnknownAbort(true);
                    if (!currentMGData.isAborting())
                    {
                        // A task cannot replace the window that holds its own ancestor, so this
                        // throws instead of opening.
                        if ((!standAlone)
                        && (callingTask.isDescendentOf(currentMGData.getFirstTask())))
                        {
                            throw new System.ApplicationException(
                              "in GUIManager.openWin() a child task cannot overlay its ancestor (frame name = '" + frame + "')");
                        }
                        if (newMainWinNum == 0)
                        {
                            // Replacing window 0 from a task ends the top task and runs an unload
                            // command instead of opening here; stopped execution fails the overlay
                            // instead.
                            if (!standAlone)
                            {
                                currentMGData.getFirstTask().endTask(true, true);
                                if (em.stopExecution())
                                {
                                    em.failTaskOverlay(overlayingTaskId, currentMGData);
                                    return;
                                }
                                Command unloadCmd = Command.createUnloadCommand(clientManager);
                                unloadCmd.execTopWindowOverlay(overlayingTaskId);
                                return;
                            }
                            // A standalone open over window 0 reuses the top window's frame name
                            // when it has one.
                            String uframe = getFrameName(0);
                            if (uframe.Length > 0) frame = uframe;
                        }
                        // If aborting the old task set or its descendants fails, nothing is
                        // opened.
                        if (!em.abortMgd(currentMGData, overlayingTaskId))
                        {
                            return;
                        }
                    }
                    if (!em.abortDescendentMgds(currentMGData, overlayingTaskId))
                    {
                        return;
                    }
                }
            }
            // The open-URL command is put into the opener's server command table before openWin
            // builds the request.
            if (openUrlCmd != null && (!standAlone))
            {
                CommandsTable cmdsTab = mgDataTab.getMGData(lMainWin).getServerCmdsTab();
                cmdsTab.addCmd(openUrlCmd);
            }

            // Flushes pending window commands so they run before the new window appears.
            execJSqueue();
            lCurrWindow = getCurrWnd();
            bool parentModalWin = !standAlone && callingTask.getContextTask().getMGData().isModal();
            // At most three attempts; a resend happens only while the result equals
            // REQ_NOT_RECIEVED.
            while (recoveryResendCount < 3)
            {
                recoveryResendCount++;

                newXMLData = openWin(lMainWin, newMainWinNum, frame, winName, parentModalWin, openUrlCmd, standAlone, byBatch);
                if (!ConstInterface.REQ_NOT_RECIEVED.Equals(newXMLData)) break;
            }

            if (!standAlone)
            {
                // A null, "undefined" or empty reply leaves the open marked as failed, which is
                // logged below.
                if (newXMLData != null && (!newXMLData.Equals(UNDEFINED)) && (newXMLData.Length > 0))
                {
                    if (clientManager.isScrambled())
                    {
                        newXMLData = clientManager.getXMLParser().unScramble(newXMLData);
                    }
                    // New windows, which have no frame name, are modal if the caller's context is
                    // modal or the window data contains "<modal>1</modal>".
                    if (frame.Length == 0)
                    {
                        System.String windowData = getWinDataXml(newMainWinNum);
                        if (callingTask.getContextTask().getMGData().isModal())
                        {
                            modalWin = true;
                        }
                        if (windowData.IndexOf("<modal>1</modal>") > -1)
                        {
                            modalWin = true;
                        }
                    }
                    try
                    {
                        System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
                        // Above 30000000 bytes of managed heap, a full collection runs before the
                        // new data is loaded.
                        if (System.GC.GetTotalMemory(false) > 30000000)
                        {
                            System.GC.Collect();
                        }
                        clientManager.initData(newXMLData, newMainWinNum, false, modalWin, callingTask, null);
                    }
                    finally
                    {
                        em.setIgnoreUnknownAbort(false);
                    }

                    newMGData = mgDataTab.getMGData(newMainWinNum);
                    newMGData.setFrameName(frame);
                    newMGData.setWinName(winName);
                    // The window's DOMWndData is marked loaded only after its tasks exist.
                    freeWindow(newMainWinNum);
                    if (overlay)
                    {
                        lTask = currentMGData.getFirstTask();
                        // Only the ancestors of the replaced window's first task are refreshed,
                        // not that task itself.
                        while ((lTask = lTask.getParent()) != null)
                        {
                            lTask.refreshDisplay(false);
                        }
                    }
                    if (magicWindowExists(newMainWinNum))
                    {
                        if (modalWin)
                        {
                            currentMGData = callingTask.getMGData();
                            clientManager.modalWinsStackPush(newMainWinNum);
                            clientManager.resetClick();
                            // startSon then waitForSon blocks the calling window's MGData until
                            // the modal child finishes; afterwards the caller's current window is
                            // restored.
                            currentMGData.startSon();
                            currentMGData.waitForSon();
                            clientManager.modalWinsStackPeek();
                            clientManager.setCurrWindow(lCurrWindow);
                            clientManager.getEventProcessor().setCurrFocussedWnd(lCurrWindow);

                            // Focus returns to the last focused control, or to the first control
                            // of the calling window's first task when none is recorded.
                            Control tmpLastFocus = clientManager.getLastFocusedControl();
                            if (tmpLastFocus == null)
                            {
                                Task task = currentMGData.getFirstTask();
                                task.moveToFirstCtrl();
                            }
                            else
                            {
                                setFocus(tmpLastFocus);
                            }

                        }
                        else
                        {
                            // Non-modal windows start running at once without blocking the caller.
                            clientManager.startProg();
                        }
                    }
                    else
                        openFailed = true;
                }
                else
                    openFailed = true;
                if (openFailed)
                    clientManager.writeErrorToLog("in guiManager.openWin(): newly opened window could not be accessed. Ignoring", null);
            }
        }
        protected internal virtual System.String getWinDataXml(int winNum)
        {
            System.Object result;
            // Runs in the target window; a result that is not a string becomes "".
            result = callCSCommand(ConstInterface.CS_CMD_GET_WIN_DATA_XML, new System.Object[] { winNum }, winNum);
            if (result is System.String)
            {
                return ((System.String)result);
            }
            return "";
        }
        protected internal virtual void setOpenWinState(char val)
        {
            openWinState = val;
        }
        protected internal virtual char getOpenWinState()
        {
            return openWinState;
        }
        /// <summary>
        /// Acts only when mgdId matches the id registered by isParkable. It wakes the blocked
        /// worker and removes one event from the JavaScript events queue.
        /// </summary>
        protected internal virtual void interruptGuiCmd(int mgdId)
        {
            if (idInterruptedGuiCmd == mgdId)
            {
                guiResultReady.interrupt();
                clientManager.getEventsManager().getJSEventsQueue().get(true); // remove the event from the queue
            }
        }
        private void setInterruptGuiCmd(int val)
        {
            idInterruptedGuiCmd = val;
        }
        /// <summary>
        /// Polls until an XML data island finishes loading, then returns its tag list and the text
        /// from "&lt;empty&gt;" on. The timeout flag is at index 2, and each timeout resets the
        /// clock after 20000 ms.
        /// </summary>
        protected internal virtual System.String[] getXMLIslandData(int id, int openerNum, System.String xmlIslandId, bool getTagList)
        {

            System.Object[] argsReady = { xmlIslandId, id, false, openerNum, "The loading of the xml data island is still in progress. Press OK to wait for its completion or Cancel to abort.", getTagList };
            System.String retVal = null;
            System.String[] res = new System.String[2];

            retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_IS_ISLAND_LOAD_COMPLET, argsReady, openerNum);

            long beforeSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000;
            while (retVal.Equals("0"))
            {
                try
                {
                    Thread.Sleep(new TimeSpan(200000));
                }
                catch (ThreadInterruptedException) { }

                long afterSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000 - beforeSleepTime;
                if (afterSleepTime > 20000)
                {
                    argsReady[2] = true;
                }
                retVal = (System.String)callCSCommand(ConstInterface.CS_CMD_IS_ISLAND_LOAD_COMPLET, argsReady, openerNum);
                if ((bool)argsReady[2])
                {
                    argsReady[2] = false;
                    beforeSleepTime = (DateTime.Now.Ticks - 621355968000000000) / 10000;
                }
            }
            // "-2" means island loading was aborted; unlike the window open, this throws an
            // ApplicationException.
            if (retVal.StartsWith("-2"))
            {
                throw new System.ApplicationException("Client cannot continue processing after aborting the content loading!");
            }
            // Splits the reply on commas; the first two tokens are skipped and the third is the
            // tag list.
            System.Collections.IEnumerator argPairs = xmlParser.getReflist(retVal, ',', false, 2);
            argPairs.Reset();
            argPairs.MoveNext();//skip ''
            argPairs.MoveNext();//skip ancestor control id
            res[0] = (System.String)argPairs.Current;//list of tags
            // The second result is the rest of the reply starting at "<empty>".
            int taskInputsStart = retVal.IndexOf("<empty>");
            res[1] = retVal.Substring(taskInputsStart);
            return res;
        }
        protected internal bool getInOpenWim() { return inOpenWin; }
        protected internal void setInOpenWinVal(bool newVal) { inOpenWin = newVal; }
        /**
          * Get an element in the array "windowsArray".
        */
        protected internal virtual DOMWndData getWindowsArrayElement(int winNum)
        {
            DOMWndData res = null;
            // Negative or out-of-range numbers give null instead of throwing.
            if ((DOMWnds != null) && (winNum >= 0) && (DOMWnds.Count > winNum))
                res = (DOMWndData)DOMWnds[winNum];
            return res;
        }

        /**
         * Get the size of the array "windowsArray".
         */
        protected internal int getWindowsArraySize()
        {
            int size = 0;
            if (DOMWnds != null)
            {
                size = DOMWnds.Count;
            }
            return size;
        }



        /**
         * Sets a new DOMWndData object as an element in the array "windowsArray".
         */
        protected internal virtual void setWindowsArrayElement(int winNum, DOMWndData newElement)
        {
            // When the list is too short, the element is appended at index Count, which equals
            // winNum only if winNum is the next free index.
            if (DOMWnds.Count <= winNum)
            {
                DOMWnds.Add(newElement);
            }
            else
            {
                DOMWnds[winNum] = newElement;
            }
        }


        /// <summary>
        /// Calls resetVerify on each non-null window entry.
        /// </summary>
        protected internal void unverifyWindows()
        {
            DOMWndData DOMWnd;
            for (int counter = 0; counter < DOMWnds.Count; counter++)
            {
                DOMWnd = (DOMWndData)DOMWnds[counter];
                if (DOMWnd != null)
                {
                    DOMWnd.resetVerify();
                }
            }
        }
        protected internal StringBuilder getHtmlError()
        {
            return htmlErrorList;
        }
        protected internal void setErrorWnd(IHTMLWindow2 wnd)
        {
            errorWnd = wnd;
        }
        protected internal IHTMLWindow2 getErrorWnd()
        {
            return errorWnd;
        }
        protected internal void setErrorDoc(IHTMLDocument2 doc)
        {
            errorDoc = doc;
        }
        protected internal IHTMLDocument2 getErrorDoc()
        {
            return errorDoc;
        }
        protected internal ClientManager getClientManager()
        {
  
            return clientManager;
        }
        /// <summary>
        /// A missing or null window entry reports true, as if that window's abort flag were set.
        /// </summary>
        protected internal bool getWinAbortFlag(int winNum)
        {
            bool abortFlag = true;
            if ((DOMWnds != null) && (DOMWnds.Count > winNum) && (DOMWnds[winNum] != null))
            {
                abortFlag = ((DOMWndData)DOMWnds[winNum]).getAbortFlag();
            }

            return abortFlag;
        }
        protected internal System.String getBodyDirection(int winNum)
        {
            // null when the window's direction was never recorded by openWin.
            return (System.String)directions[winNum];
        }
        private void setBodyDerection(int winNum)
        {
            // Removing first avoids the exception Hashtable.Add throws on a duplicate key, so each
            // open replaces the old direction.
            directions.Remove(winNum);
            System.String res = (System.String)callCSCommand(ConstInterface.CS_CMD_GET_BODY_DIRECTION, null, winNum);
            directions.     Add(winNum, res);
        }
        protected internal System.String getCookies(int winNum)
        {
            // Cookie reads are among the commands callCmd still runs while aborting.
            return (System.String)callCSCommand(ConstInterface.CS_CMD_GET_COOKIES, null, winNum);
        }
        protected internal double getAfterCloseWin() { return afterCloseWin; }
        protected internal void setAfterCloseWin(double newVal) { afterCloseWin = newVal; }
        protected internal void setBatchStandAloneWin(IHTMLWindow2 target) { 
            batchStandAloneWin = target;
        }
        protected internal IHTMLWindow2 getBatchStandAloneWin() {
            return batchStandAloneWin;
        }
        protected internal void setBatchStandAloneURL(System.String url)
        {
            batchStandAloneUrl = url;
        }
        protected internal System.String getBatchStandAloneURL()
        {
            return batchStandAloneUrl;
        }
        protected internal virtual void openNewStandaloneWindow(System.String html, System.String frame)
        {
            // A null frame is sent as an empty string; the command runs immediately in the current
            // window.
            System.Object[] args = { html, frame == null ? "" : frame };
            callCSCommand(ConstInterface.CS_CMD_OPEN_NEW_BROWSER_WINDOW, args, getCurrWnd());
        }
        protected internal void setMainTopSafe(int val) { IsMainTopSafe = val; }
        protected internal int getMainTopSafe() { return IsMainTopSafe; }

    }
}
