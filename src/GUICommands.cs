/*
 * Queues UI commands as alternating entries of a command-type int and its argument array, then
 * replays them in order against one DOMWndData window. Callers fill the queue with addCsCommand or
 * merge another queue into it with addCmd. execCommands hands this instance and the target window
 * to the GUIManager under the name "c#Command", then empties the queue. execCs walks the queued
 * pairs, unboxes each argument by its position, and calls the matching window method. It returns
 * the value of the last command in the batch that produced one, or an empty string; errors other
 * than JSException end the batch and are only logged.
 */
using System;
using System.Collections;
namespace browserClient
{
	internal class GUICommands
	{
		/// <summary>
		/// Flat list where even indexes hold boxed int command types and each following odd index
		/// holds that command's object[] arguments. execCs depends on this pairing, so entries must
		/// only be added two at a time.
		/// </summary>
		private ArrayList CSCommands;
		private GUIManager guiManager;

		/// <summary>
		/// The queue starts empty, and guiManager is kept both for dispatching the batch and for
		/// reaching the ClientManager inside execCs.
		/// </summary>
		public GUICommands(GUIManager guiManager)
		{
			this.guiManager = guiManager;
			CSCommands = new ArrayList();
		}

		/// <summary>
		/// creates a array list with the commands to execute
		/// </summary>
		/// <param name="cmdType">type of coomand to execute</param>
		/// <param name="args">arguments for the command</param>
		public void addCsCommand(int cmdType, object[] args)
		{
			// Type and arguments go in as two consecutive entries, so after addCsCommand(t, {5})
			// on an empty queue, index 0 holds t and index 1 holds the array. The array is stored
			// by reference, so any change the caller makes to it before the batch runs is seen at
			// run time.
			CSCommands.Add(cmdType);
			CSCommands.Add(args);
		}


		public void addCmd(GUICommands cmd)
		{
			// Appends the other queue's entries in their existing order, so its pairs stay intact
			// and run after this queue's own commands. The argument arrays are shared rather than
			// copied, and the other queue is left unchanged.
			CSCommands.AddRange(cmd.CSCommands);
		}

		/// <summary>
		/// Sends the whole batch in one call aimed at the executer's window number, then resets the
		/// queue so the instance can be filled again. An empty queue makes no call at all.
		/// </summary>
		public void execCommands(DOMWndData executer)
		{
			if (CSCommands.Count > 0)
			{
					
			guiManager.callCmd("c#Command", new object[] {this, executer}, executer.getWinNum());
			// Clearing happens only after callCmd returns, so whatever it does with this instance
			// still sees the queued commands. If callCmd throws, the commands stay queued.
			CSCommands.RemoveRange(0, CSCommands.Count);

			}
		}

		/// <summary>
		/// executes instructions calls from the ClientManager.
		/// switch according to a command type.
		/// </summary>
		protected internal Object execCs(DOMWndData executer)
		{
			// Holds the value from the most recent command that assigns it, and later commands
			// that don't assign leave it alone. In a batch of GET_VALUE followed by FOCUS, the
			// GET_VALUE answer is returned.
			Object result = null;
			int i;
			int a, b, c;
			
			// Fetched once per batch and used both for the per-command logging and for error
			// logging in the catch below.
			ClientManager CM = this.guiManager.getClientManager();

			try
			{
				// Steps by two over the type/argument pairs. An odd entry count would make
				// CSCommands[i+1] throw, and the general catch below would log that and end the
				// batch.
				for (i=0; i<CSCommands.Count; i+=2)
				{
					// Unboxing casts need an exact boxed int here, and exact boxed types for every
					// argument read below. A boxed long passed where (int) is read throws
					// InvalidCastException, which ends the batch through the general catch.
					int cmdType = (int)CSCommands[i];
					object[] args = (object[])CSCommands[i+1];
					// When GUI logging is on, one line is written per command. For args {3, true}
					// the console text is ", 3, True", and a null args array just gives an empty
					// string.
					if(CM.logGuiMsgs())
					{
						CM.logit(" on window " + executer.getWinNum() + ": " + cmdType);
						string dbgMsg = "";
						for(int dbgIdx=0; args!=null && dbgIdx  < args.Length; dbgIdx++)
						{
							dbgMsg += ", " + args[dbgIdx];
						}
						CM.printConsole(dbgMsg);
					}

					// CmdTypes and IntraCmdTypes values share this switch, so their int values
					// can't overlap, since the compiler rejects duplicate case labels. Each case
					// reads its arguments by fixed position, so a too-short or null args array
					// throws and stops the rest of the batch.
					switch (cmdType)
					{
						case (int) CmdTypes.SELECTIONROW:
							a = (int) args[0];
							bool forceSameRow = (bool) args[1];
							executer.selectRow(a, forceSameRow);
							break;

						case (int) CmdTypes.FOCUS:
							a = (int) args[0];
							executer.focus(a);
							break;

						case (int) CmdTypes.SELECT:
							a = (int) args[0];
							executer.select(a);
							break;

						case (int) CmdTypes.UNSELECT:
							a = (int) args[0];
							executer.unSelect(a);
							break;

						case (int) CmdTypes.GET_CTRL_ID:
							string ctrlNames = (string) args[0];
							result = executer.getCtrlIds(ctrlNames);
							break;

						case (int) CmdTypes.CHANGE_CTRL_COLOR:
							a = (int) args[0];
							string colorfg = (string) args[1];
							string colorbg = (string) args[2];
							executer.changeCtrlColor(a, colorfg, colorbg);
							break;

						case (int) CmdTypes.CTRL_VISIBILITY:
							a = (int) args[0];
							bool visible = (bool) args[1];
							executer.setCtrlVisibility(a, visible);
							break;

						case (int) CmdTypes.BORDERS_VISIBILITY:
							a = (int) args[0];
							string visibility = (string) args[1];
							executer.updateBordersVisibility(a, visibility);
							break;

						case (int) CmdTypes.RADIO_VISIBILITY:
							a = (int) args[0];
							string visibilityStyle = (string) args[1];
							executer.setRadioVisibility(a, visibilityStyle);
							break;

						case (int) CmdTypes.CTRL_DISABLE:
							a = (int) args[0];
							bool disVal = (bool)args[1];
							executer.setCtrlDisable(a, disVal);
							break;


						case (int) CmdTypes.BOOL_ATTR:
							a = (int) args[0];
							string attrName = (string) args[1];
							bool attrValue = (bool)args[2];
							executer.setBoolAttr(a, attrName, attrValue);							
							break;

						case (int) CmdTypes.POSITION_ATTR:
							a = (int) args[0];
							string attr = (string) args[1];
							string posType = (string) args[2];						
							int val = (int)args[3];
							executer.setPositionAttr(a, attr, posType, val);
							break;


						case (int) CmdTypes.CTRL_TOOLTIP:
							a = (int) args[0];
							string txt = (string) args[1];						
							executer.setCtrlTooltip(a, txt);
							break;

						case (int) CmdTypes.IFRAME_TOOLTIP:
							string iframeName = (string) args[0];
							string iframeTxt = (string) args[1];						
							executer.setIframeToolTip(iframeName, iframeTxt);
							break;

						case (int) CmdTypes.SIMPLE_STRING_ATTR:
							a = (int) args[0];
							string attribName = (string) args[1];
							string attribValue = (string) args[2];						
							executer.setSimpleStringAtt(a, attribName, attribValue);
							break;

						case (int) CmdTypes.ROW_SELECTION:
							a = (int) args[0];
							int rowIdx = (int)args[1];						
							executer.setSelectionRow(a, rowIdx);
							break;

						case (int) CmdTypes.MAX_LENGTH:
							a = (int) args[0];
							int maxLen = (int) args[1];
							executer.setMaxLength(a, maxLen);
							break;
						
						case (int) CmdTypes.HYPER_ATTRS:
							a = (int) args[0];
							string attribNameHE = (string) args[1];
							string attribValueHE = (string) args[2];						
							executer.setHyperAttrs(a, attribNameHE, attribValueHE);
							break;

						case (int) CmdTypes.DOC_TITLE:
							string title = (string) args[0];						
							executer.setDocTitle(title);
							break;

						case (int) CmdTypes.LOCATION_FUNCTIONS:
							a = (int)args[0];
							b = (int)args[1];						
							c = (int)args[2];
							executer.winLocationFunctions(a, b, c);
							break;

						case (int) CmdTypes.DOC_WALLPAPER:
							string image = (string) args[0];						
							executer.setDocWallPaper(image);
							break;
						
						case (int) CmdTypes.BODY_CLASS:
							string bodyClass = (string) args[0];						
							executer.setBodyDefualtClass(bodyClass);
							break;
						
						case (int) CmdTypes.FORM_COLOR:
							string formColor = (string) args[0];						
							executer.changeFormColor(formColor);
							break;

						case (int) CmdTypes.DEFUALT_STYLE:
							a = (int) args[0];
							string style = (string) args[1];
							bool isIFRAME = (bool) args[2];
							executer.setDeafultStyle(a, style, isIFRAME);
							break;

						case (int) CmdTypes.CTRL_CLASS:
							a = (int) args[0];
							string cssClass = (string) args[1];
							executer.setCtrlClass(a, cssClass);
							break;

						
						case (int) CmdTypes.OPTIONS_TO_SELECT:
							a = (int) args[0];
							string[] descriptionArr = (string[]) args[1];
							string[] valueArr = (string[]) args[2];
							bool toKeepNotExisting = (bool) args[3];
							executer.setOptionsToSelectCtrl(a, descriptionArr, valueArr, toKeepNotExisting);
							break;

						case (int) CmdTypes.SIMPLE_OPTION_VALUE:
							a = (int) args[0];
							string simpleVal = (string) args[1];
							bool toKeepNotExistingSim = (bool) args[2];
							executer.setCtrlValue(a, simpleVal, toKeepNotExistingSim);
							break;

													
						case (int) CmdTypes.CTRL_INNER_HTML:
							a = (int) args[0];
							string innerHtml = (string) args[1];
							executer.setCtrlInnerHtml(a, innerHtml);
							break;

						case (int) CmdTypes.DISPLY_ROW:
							a = (int) args[0];
							bool ShowHide = (bool) args[1];
							executer.displyRow(a, ShowHide);
							break;

						case (int) CmdTypes.RADIO_CHECKED:
							a = (int) args[0];
							string value = (string) args[1];
							executer.setRadioChecked(a, value);
							break;

						case (int) CmdTypes.DEBUG_MODE:
							a = (int) args[0];						
							executer.setDebugMode(a);
							break;

						case (int) CmdTypes.RADIO_FOCUS:
							a = (int) args[0];
							string valueR = (string) args[1];
							executer.setRadioFocus(a, valueR);
							break;

						case (int) CmdTypes.STATUS:	
							string message = (string) args[0];
							executer.writeStatus(message);
							break;

						case (int) CmdTypes.CTRL_IMAGE:
							a = (int) args[0];
							string imageSrc = (string)args[1];
							executer.setCtrlImage(a, imageSrc);
							break;

						case (int) CmdTypes.CURSOR_STYLE:
							string cursorStyle = (string) args[0];
							executer.setCursor(cursorStyle);
							break;

						case (int) CmdTypes.SETJSCODE:
							// The returned value becomes the candidate batch result, like every
							// case that assigns result.
							result = executer.execGenralJsCommand((string) args[0], (bool) args[1]);
							break;
						
						case (int) CmdTypes.WRITE_TO_MSGBOX:
							string text = (string) args[0];
							executer.writeToMessageBox(text);
							break;
						
						case (int) CmdTypes.WRITE_TO_CONTROL:
							a = (int) args[0];
							string textToCtrl = (string) args[1];
							executer.writeToControl(a, textToCtrl);
							break;
						// connected to cmdId 40
						case (int) CmdTypes.GET_MAGIC_TABLE:

							result = executer.getMagicTableIDs((string) args[0], (string) args[1], (int) args[2]);
							break;
						case (int) CmdTypes.OPENTITLEHELP:
							string URLstr = (string) args[0];
							executer.displayUrlHelp(URLstr);
							break;
						case (int) CmdTypes.CONFIRM_BOX:
							string msg = (string) args[0];
							result = executer.displyConfirmBox(msg);
							break;
						case (int) CmdTypes.GET_XML:
							result= executer.getXML();
							break;
						case (int) CmdTypes.IS_CHECKED: 
							a = (int) args[0];
							result = executer.isRadioGroupChecked(a);
							break;
						case (int) CmdTypes.SETMINMAX: 
							int minOrMax = (int) args[0];
							executer.setMinMaxWin(minOrMax);
							break;
						case (int) CmdTypes.GETWINPROP: 
							string isMinOrIsMax = (string) args[0];
							result = executer.getWinProp(isMinOrIsMax);
							break;
						case (int) CmdTypes.GETCTRLPROP: 
							a = (int) args[0];
							result = executer.getControlProp(a, (int) args[1]);
							break;
						case (int) CmdTypes.SETCURINFIELD:
							a = (int) args[0];
							string direction =	(string) args[1];
							result = executer.setCursorInField(a, direction); 
							break;
						case (int) CmdTypes.INITCURINRADIO:
							a = (int) args[0];
							result = executer.setCursorInRadioField(a); 
							break;
						case (int) CmdTypes.GET_VALUE:
							a = (int) args[0];
							result = executer.getControlValue(a);
							break;
						case (int) CmdTypes.GET_RADIO_FOCUSED_IDX:
							a = (int) args[0];
							result = executer.getRadioFocusedIdx(a);
							break;
						case (int) CmdTypes.GET_CTRL_CLASS:
							a = (int) args[0];
							result = executer.getCtrlCssClass(a);
							break;
						case (int) CmdTypes.GET_CTRL_STYLE:
							a = (int) args[0];
							result = executer.getCtrlCssStyle(a);
							break;
				
						case (int) CmdTypes.GETFORMSIZE : 
							a = (int) args[0];
							result = executer.getFormSize(a);
							break;
					
						case (int) CmdTypes.ISPARKABLE:
							a = (int) args[0];
							result = executer.isParkable(a);
							break;
					
						// Thirteen positional arguments are unboxed in a fixed order. Index 11
						// must be a boxed long and indexes 9 and 10 boxed bools, so a caller
						// building this array must match that order exactly.
						case (int) CmdTypes.OPENANDPARKNEWWIN: 
							a = (int) args[0];
							b = (int) args[1];
							string winFrame = (string) args[2];						
							string winName = (string) args[3];
							string serverUrl = (string) args[4];
							string appName = (string) args[5];
							string contextId = (string) args[6];
							c = (int) args[7];
							string xmlData = (string) args[8];
							bool isStandAlone = (bool)args[9];
							bool byBatch = (bool)args[10];
							long reqId = (long)args[11];
							int recoveryTime = (int)args[12];
							executer.openWin(a, b, winFrame, winName, serverUrl, appName, 
								contextId, c, xmlData, isStandAlone, byBatch, reqId,recoveryTime);

							break;
						
						case (int) CmdTypes.OPEN_PROXY_WIN : 

							// Index 0 of args is not read for this command, and the transaction id
							// comes from index 1.
							string transID = (string)args[1];
							executer.openProxyForm(transID);

							break;
						
						case (int) CmdTypes.OPEN_SERVER_WIN : 

							// As with OPEN_PROXY_WIN, the value is read from index 1 and index 0
							// is skipped.
							string servWin = (string)args[1];
							executer.openServerForm(servWin);

							break;
						case (int) CmdTypes.IS_LOAD_COMPLETE:
							a = (int) args[0];
							bool confirmWait = (bool)args[1];
							b = (int) args[2];
							string confirmMsg = (string) args[3];
							bool standAlone = (bool)args[4];
							result = executer.isLoadComplete(a, confirmWait, b, confirmMsg, standAlone);
							break;
						
						// The modal flag comes first in args here, and the two ints follow at
						// indexes 1 and 2.
						case (int) CmdTypes.INIT_NEW_WIN:
							a = (int) args[1];
							b = (int) args[2];
							bool isModal = (bool) args[0];
							result = executer.initNewWindow(isModal, a, b);
							break;
						
						case (int) CmdTypes.IS_ISLAND_LOAD_COMPLETE:
							string islandName = (string) args[0];
							a = (int) args[1];
							bool confirmWaitIsland = (bool)args[2];
							int openerNumIsland = (int) args[3];
							string confirmMsgIsland = (string) args[4];
							bool getTagList = (bool) args[5];
							
							result = executer.isIslandLoadComplete(islandName, a, confirmWaitIsland, openerNumIsland, confirmMsgIsland, getTagList);
					
							break;

						case (int) CmdTypes.ALL_ISLANDS_LOAD_COMPLETE:
							a = (int) args[0];  //winNum
							bool confirmWaitAll = (bool) args[1];
							int openerNumAll = (int) args[2];
							string confirmMsgAll = (string) args[3];
							result = executer.allIslandsLoadComplete(a, confirmWaitAll, openerNumAll, confirmMsgAll);
							break;
				
						// Expects an int[] of control indexes, a char control type and a bool, in
						// that order.
						case (int) CmdTypes.SETNUMBERTOFIELD: 
							// 1st arg: array of controls to format
							// 2nd arg: control type
							executer.setNumberToControl((int[]) args[0], (char) args[1], (bool) args[2]);
							break;
						
						// The IntraCmdTypes cases follow the same positional-argument rule as the
						// CmdTypes ones around them.
						case (int) IntraCmdTypes.OPENTITLESECOND: 
							string html = (string) args[0]; 
							string targetFrame = (string) args[1];
							
							executer.openNewBrowserWindow(html, targetFrame);
							break;

						case (int) CmdTypes.GET_PATH_TO_FRAME: 
							String frame =  (string) args[0]; 
							result =  executer.getPathToFrame(frame);
									
							break;

						case (int) IntraCmdTypes.OPENTITLESECONDABSOLUTE: 
							string allPathAbs = (string) args[0]; 
							string frameNameAbs = (string) args[1];
							int wndNum = (int)args[2];
							executer.openNewBrowserWindowURL(allPathAbs, frameNameAbs, wndNum);
							break;

						case (int) IntraCmdTypes.OPENTITLESECONDURLCTRL: 
							int ctrlIdx = (int) args[0]; 
							int winNum = (int) args[1]; 
							executer.openNewBrowserWindowURLctrl(ctrlIdx, winNum);
							break;

						case (int) CmdTypes.FRAME_EXISTS: 
							string frameName =  (string) args[0]; 
							// Wrapping the answer in bool? boxes a plain bool, so a false answer
							// is still non-null. It is returned as false rather than being turned
							// into the empty string at the end.
							result =  new bool?(executer.frameExists(frameName));
							break;
						case (int) CmdTypes.OBTAGFOCUS: 
							a = (int) args[0];// idx to check 
							bool preventFocus = (bool)args[1];
							result = executer.obtainFocus(a, preventFocus);
							break;

						case (int) CmdTypes.GET_WIN_INNER_HTML: 
							a = (int) args[0];
							result =  executer.getWinDataXml(a);
							break;



						// args must hold four entries here: three strings at indexes 0 to 2, then
						// a boxed int at index 3.
						case (int) CmdTypes.PUSH_CONTROL_TO_CLICK: 
							// 1st arg: control name
							// 2nd arg: control number
							// 3th arg: task id
							executer.pushControlToClick((string) args[0],
								(string) args[1], (string) args[2], (int) args[3]);
							break;
						case (int) CmdTypes.SET_CURSOR_NOW: {
							// 1st arg: window number, 2nd arg: cursorValue
							executer.setCursorNow((int) args[0], (string) args[1]);
							break;
						}
						// Besides the two arguments listed below, a boxed int at index 2 is also
						// read, so args needs three entries.
						case (int) CmdTypes.RUN_MAGIC_TIMER: {
							// 1st arg: frequency  
							// 2nd arg: isIdleTimer
							executer.runMagicTimer((int) args[0], (bool) args[1], (int)args[2]);
							break;
						}
						case (int) CmdTypes.ABORT_URL : {
							executer.abortURL((string) args[0], (int)args[1], (bool) args[2], (String)args[3], (bool) args[4]);
							break;
						}
						case (int) CmdTypes.ABORT_HTML: {
							executer.abortHTML((string) args[0], (int) args[1], (string)args[2]);
							break;
						}
						case (int) CmdTypes.ABORT_CLOSE: {
							// Same boxing as FRAME_EXISTS, so a false answer survives as the batch
							// result.
							result = new bool?(executer.abortClose((int)args[0]));
							break;	
						}
						case (int) CmdTypes.GET_FRAME_NAME: {
							result = executer.getFrameName((int)args[0]);
							break;
						}
						case (int) CmdTypes.GET_DIRECTION: {
							result = executer.getBodyDirection();
							break;
						}
						case (int) CmdTypes.CHANGE_KEY_PERSSED: {
							result = executer.changeKeyPressed((int) args[0], (string) args[1]);
							break;
						}
						case (int) CmdTypes.REPLACE_WIN_HREF: {
							executer.replaceWinUrl((int)args[0],(string) args[1]);
							break;
						}
						case (int) CmdTypes.GET_COOKIES: {
							result = executer.getCookies();
							break;
						}
						case (int) CmdTypes.SET_COOKIES: {
							// Only indexes 1 to 6 are read, so args needs at least seven entries,
							// and index 0 is ignored.
							executer.setCookies((string)args[1],(string)args[2], (string)args[3],(string)args[4], (string)args[5], (string)args[6]);
							break;
						}

						// Unknown command types are skipped silently, and the loop moves on to the
						// next pair.
						default:
							break;
					}
				}
			}
			catch (Exception e)
			{
				// JSException is kept apart from other failures. Other failures are logged with
				// the exception object and swallowed, so execCs still returns whatever result the
				// commands before the failing one produced. Commands after the failing one never
				// run.
				JSException js = e as JSException;

				if(js == null)
				{		
					CM.writeErrorToLog("in GUICommands execCs error executing command " + e.Message, e);
				}
				else
				{
					CM.writeErrorToLog("in GUICommands JSExecption encountered: "+ js.Message+";"+js.StackTrace, null);
					// The bare throw rethrows after logging and keeps the original stack trace.
					// JavaScript failures therefore reach the caller instead of ending as a normal
					// return.
					throw;
				}
			}

			// Both null and DBNull.Value become "". A batch made only of setters, or a query that
			// answers DBNull, returns an empty string rather than null.
			if (result != null && !result.Equals(System.DBNull.Value))
			{
				return result;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Returns the live list, not a copy, so anything a caller adds or removes changes the
		/// queue. Adding an unpaired entry would break the even/odd layout that execCs relies on.
		/// </summary>
		public System.Collections.ArrayList getCSCommands()
		{
			return CSCommands;
		}
	}
}
