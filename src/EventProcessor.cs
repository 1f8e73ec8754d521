/*
 * Routes DOM events from the browser windows into clientManager.processEvent and tracks which
 * numbered window counts as focused. MGEventProcessing is the entry point for each event. It
 * resolves the source window and its number, wires up the document on load and handles unload. It
 * then filters out events from windows that are not focused, collects the control's name, value,
 * number and task, and passes them to callProcessEvent, which resends while processEvent answers
 * retry. runTimer sends timer events through the same callProcessEvent path, and obtainFocus uses
 * modal and opener relations to choose currFocussedWnd. Unload events queued by addUnload are
 * drained in MGEventProcessing's finally block after each event whose type is not unload.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Threading;
using mshtml;

namespace browserClient
{
	/// <summary>
	/// Summary description for EventProcessor.
	/// </summary>
	

	class EventProcessor
	        {

		/// <summary>
		/// Command id passed to guiManager.callCSCommand in isParkable; the command's result is
		/// cast to bool and used as the control's parkable flag.
		/// </summary>
		private const int CTRL_IS_PARKABLE = 55;

		private GUIManager guiManager = null;
		private ClientManager clientManager = null;
		/// <summary>
		/// Unload events handed in through addUnload and drained first-in first-out by
		/// getPendingUnload; both accessors lock on this list.
		/// </summary>
		private ArrayList pendingUnloadEvents = null;
		
		/// <summary>
		/// Window number currently treated as focused; -1 until one is set, which makes runTimer
		/// return at once. Several helpers below read window data for this number rather than for
		/// the event's window.
		/// </summary>
		private int currFocussedWnd = -1;
		/// <summary>
		/// While true, setFocus does nothing; obtainFocus copies its preventFocus argument here for
		/// the duration of one call and clears it before returning.
		/// </summary>
		private bool preventFocusExec = false;
		/// <summary>
		/// Name of the control from the latest mouseover; a mousemove on that same control, or on
		/// one without a name, is dropped before processEvent.
		/// </summary>
		private string lastMouseOverName = "";
		
		/// <summary>
		/// Checked after each keydown is sent: if it equals MAGIC_HELP a HELP event follows, and
		/// any non-empty value is then reset to empty.
		/// </summary>
		string displayMagicHelp = "";
		
		//methods

		public EventProcessor(ClientManager clientManager, GUIManager guiManager)
		{
			this.clientManager = clientManager;
			this.guiManager = guiManager;
			// Created here because MGEventProcessing's finally block reads the queue after every
			// event, including the first.
			this.pendingUnloadEvents = new ArrayList();
		}
		/*****************************************************************/
		private string getElementNumber(IHTMLElement element)
		{
			string retVal = null;
			// The attribute can come back as null, DBNull, a string or a boxed int; an int such as
			// 7 becomes "7". A null result means the element carries no number, which
			// MGEventProcessing uses to decide whether to climb to an enclosing control.
			object obj = element.getAttribute("number", 0);
			if (obj==null || obj.Equals(System.DBNull.Value))
				retVal = null;
			else if (obj is string)
				retVal = (string)obj;
			else
				retVal = "" + (int)obj;
			return retVal;
		}
		/*****************************************************************/
		protected internal bool callProcessEvent(
			string type, 
			string name,
			string val,
			string srcNum,
			string tsk,
			string winNum,
			string modifier,
			string keyCode,
			int numberWnd)
		{

			// Int32.Parse throws FormatException if winNum is not a decimal number, so callers
			// always pass a window number as text.
			DOMWndData wind = guiManager.getWindowsArrayElement(System.Int32.Parse(winNum));
			string partName = null;
			string partNum = null;
			bool isPartParkable = false;
			string partTaskId = null;
			bool abortFlag = false;

			// if the event is execProgram then
			// in case of timer to run the program,
			// we should not run timers first
			if ((!type.Equals(ConstInterface.TIMER))
					             || (val == null)
					             || (!val.Equals(ConstInterface.OPENWIN_TIMER_STR))
					             || (guiManager.getOpenWinState() != ConstInterface.OPENWIN_STATE_NONE))
			{
				// Reached unless the event is the open-window timer while the open-window state is
				// NONE. For timer and mouse events, the window's active element, which need not be
				// the event source, is sent along as the part control.
				if (type.Equals(ConstInterface.TIMER)
					|| type.Equals(ConstInterface.MOUSEOVER)
					|| type.Equals(ConstInterface.MOUSEDOWN)
					|| type.Equals(ConstInterface.MOUSEUP)
					|| type.Equals(ConstInterface.MOUSEOUT) 
					|| type.Equals(ConstInterface.MOUSEMOVE))
				{
					// Any COM failure while reading the active element clears the part fields, so
					// the event is still sent, just without part details.
					try{
						if ((wind != null) 
								&& (wind.getWinRef()!=null) 
								&& (wind.getWinRef().document != null)
								&& (wind.getWinRef().document.activeElement != null))
						{
							IHTMLElement elem = wind.getWinRef().document.activeElement;
							partNum = getElementNumber(elem);
							object partNameObj = elem.getAttribute("name", 0);
							partTaskId = elem.getAttribute("tsk", 0) as string;
							// partName and its parkable flag are set only when the element has
							// both a number and a string name; partNum and partTaskId can still be
							// set without them.
							if ((partNum != null) && (partNameObj is string))
							{
								partName = (string)partNameObj;
								isPartParkable = isParkable(partName, winNum, tsk);
							}

						}
					}
					catch
					{
						partName = null;
						partNum = null;
						partTaskId = null;
					}
				}
			}
			// With no window data or window reference, the method returns true without calling
			// processEvent.
			if ((wind == null) || (wind.getWinRef() == null)) 
				return true;
			

			string retStr;
			do
			{
				// Recomputed on every retry pass. Empty names and the "idle" name used by idle
				// timers skip the lookup and count as not parkable.
				bool isCtrlParkable = (name != null)
						    && (!name.Equals(""))
						    && (!name.Equals("idle"))
						    && isParkable(name, winNum, tsk);

				retStr = clientManager.processEvent(type, name, val, srcNum, tsk, winNum, modifier, keyCode, isCtrlParkable, partName, partNum, partTaskId, isPartParkable);
				// On RETRY the thread waits 30 ms and sends the same event again. The loop stops
				// when processEvent returns any other status or guiManager reports the abort flag
				// for numberWnd.
				if (retStr.Equals(ConstInterface.PROCESS_EVENT_RETRY))
				{
					try
					{
						// An interrupt only ends the wait early; the retry check still follows.
						System.Threading.Thread.Sleep(30);
					}
					catch (System.Threading.ThreadInterruptedException){}
				}
				// if window is  closewin and someone abort the process
				abortFlag = guiManager.getWinAbortFlag(numberWnd);
			} while ((!abortFlag) && (retStr.Equals(ConstInterface.PROCESS_EVENT_RETRY)));
			// resetInJsLoop is called only after an OK status, not after a retry that was ended by
			// the abort flag.
			if(retStr.Equals(ConstInterface.PROCESS_EVENT_OK)) {
				clientManager.resetInJsLoop();
			}
			// Only UNLOAD_DELAYED and BUSY_EXIT give false. checkUnLoad keeps the window slot on
			// false; every other status, including a retry stopped by abort, gives true.
			if (retStr.Equals(ConstInterface.PROCESS_EVENT_UNLOAD_DELAYED) 
					                || retStr.Equals(ConstInterface.PROCESS_EVENT_BUSY_EXIT))
			{
				return false;
			}
			
			return true;
			
		}
		/*****************************************************************/
		private void checkUnLoad(int numberWnd)
		{
			IHTMLWindow2 wind = null;
			// Unload is handled for the main window (0), for windows that are not framesets, and
			// for framesets whose frame is not in the main window; other framesets are ignored.
			if ((numberWnd == 0) ||
				(!getIsFrameSet(numberWnd) ||
				 (!guiManager.getWindowsArrayElement(numberWnd).frameIsInMainWin()))
				)
			{
				// When the main window unloads, the error window and each other open window are
				// shut down first. Each window is marked aborting so MGEventProcessing rejects its
				// further events, and its DOM references are released. close() is called only for
				// windows that are not frames and have an opener.
				if (numberWnd == 0)
				{
					IHTMLWindow2 ew = guiManager.getErrorWnd();
					if ((ew!= null) && (!ew.closed))
					{
						ew.close();
					}
					// Starts at 1 because 0 is the window being unloaded. The catch sits inside
					// the loop, so a failure on one window does not stop the rest from closing.
					for (int ind=1; ind<clientManager.getWindowsArraySize(); ind++)
					{
						try
						{
							wind = clientManager.getWindowsArrayElement(ind);
							if ((wind != null) && (!wind.closed))
							{
								// mark window as abortable
								setIsAborting(ind, true);
								closeDOMReferences(ind);
								if (!guiManager.getWindowsArrayElement(ind).winIsFrame(wind) && wind.opener != null)
								    wind.close();
							}
						}
						catch{}
					}
				}
				// An UNLOAD event is sent only when the window's doNullify flag is set. For child
				// windows the slot is cleared only when callProcessEvent returned true, so a
				// delayed unload keeps its window.
				if (getDoNullify(numberWnd))
				{
					bool res = this.callProcessEvent(ConstInterface.UNLOAD, null, "", null, null, ""+numberWnd, null, null, numberWnd);
					if (numberWnd > 0)
					{
						if (res)
							clientManager.setWindowsArrayElement(numberWnd, null);
					}
				}
			}
		}
		private void check4Esc(IHTMLEventObj evt)
		{
			// Called after the keydown was already sent, so processEvent sees the real key. Escape
			// on text, textarea, password, div or anchor elements, or on elements with an empty
			// type, is then rewritten to KEY_END in the browser's event. The type attribute falls
			// back to the tag name.
			if (evt.type.Equals(ConstInterface.KEYDOWN))
			{
				string type = evt.srcElement.getAttribute("type", 0) as string;
				if (type == null)
					type = evt.srcElement.tagName;
				type = type.ToUpper();
				if (evt.keyCode == ConstInterface.KEY_ESC)
				{
					if (type.Equals("") ||
						type.Equals(ConstInterface.CTRL_HTMLTYPE_TEXT) ||
						type.Equals(ConstInterface.CTRL_HTMLTYPE_TEXTAREA) ||
						type.Equals(ConstInterface.CTRL_HTMLTYPE_PASSWORD) ||
						type.Equals(ConstInterface.CTRL_HTMLTYPE_DIV)  ||
						type.Equals(ConstInterface.CTRL_HTMLTYPE_ANCHOR))
					{
						evt.keyCode = ConstInterface.KEY_END;
					}
				}
			}
		}
		/****************************************************/
		private void MGEventProcessingSpecial(int winNum)
		{
			IHTMLWindow2 wind = null;
			// Handles the special button strips (VCR, EDIT, CANCEL, EXIT, QUIT): clicks are sent
			// with the index of the part hit, and mouse over or move sets a tooltip for that part.
			DOMWndData wd = guiManager.getWindowsArrayElement(winNum);
			if (wd != null)
				wind = wd.getWinRef();
			if (wind != null)
			{
				// Reads the event currently being dispatched in that window.
				IHTMLEventObj evt = wind.@event;
				IHTMLElement source = evt.srcElement;
				string type = evt.type;
				
				string partName = source.getAttribute("name", 0) as string;
				int part = 1;
				if (partName.Equals(ConstInterface.MG_VCR))
					part = 6;
				else if (partName.Equals(ConstInterface.MG_EDIT))
					part = 3;
				// Part count is 6 for VCR, 3 for EDIT and 1 otherwise; the index is the fractional
				// offset times the count plus 1, truncated. Example: a VCR strip 120 px wide
				// clicked at offsetX 45 gives 45/120*6+1 = 3.25, so part 3 (Previous Row).
				// Single-part buttons always give 1 inside the element.
				part = (int)(evt.offsetX / (double)((IHTMLElement2)source).clientWidth * part + 1);
				
				if (type.Equals(ConstInterface.CLICK))
				{
					string tsk = source.getAttribute("tsk", 0) as string;
					// The part index goes in the value slot and srcNum is empty; the task id comes
					// from the element's "tsk" attribute.
					callProcessEvent(type, partName, "" + part, "", tsk, "" + winNum, null, null, winNum);
				}
				else if	(type.Equals(ConstInterface.MOUSEOVER) || type.Equals(ConstInterface.MOUSEMOVE))
				{
					if (partName.Equals(ConstInterface.MG_VCR))
						setVCRTooltip(source, part);
					else if (partName.Equals(ConstInterface.MG_EDIT))
						setEDITTooltip(source, part);
					else if (partName.Equals(ConstInterface.MG_CANCEL))
						setCANCEL_EXITTooltip(source);
					else if (partName.Equals(ConstInterface.MG_EXIT))
						setCANCEL_EXITTooltip(source);
					else if (partName.Equals(ConstInterface.MG_QUIT))
						setCANCEL_EXITTooltip(source);
				}
 			}
		}
		/****************************************************/
		private void setVCRTooltip(IHTMLElement source, int num)
		{
			// Indexes 1 to 6 from MGEventProcessingSpecial map to tooltips; any other value leaves
			// the title unchanged.
			switch (num)
			{
				case 1:	source.title = "Begin Table";
						break;
				case 2:	source.title = "Previous Screen";
						break;
				case 3:	source.title = "Previous Row";
						break;
				case 5:	source.title = "Next Screen";
						break;
				case 4:	source.title = "Next Row";
						break;
				case 6:	source.title = "End Table";
						break;
			}
		}
		/****************************************************/
		private void setEDITTooltip(IHTMLElement source, int num)
		{
			// Same scheme for the three EDIT parts; other indexes leave the title unchanged.
			switch (num)
			{
				case 1:	source.title = "Create Line";
						break;
				case 2:	source.title = "Delete Line";
						break;
				case 3:	source.title = "Cancel";
						break;
			}
		}
		/****************************************************/
		private void setCANCEL_EXITTooltip(IHTMLElement source)
		{
			// These buttons have one part, so the tooltip depends only on the element's own name.
			string name = source.getAttribute("name", 0) as string;
			
			if (name.Equals(ConstInterface.MG_CANCEL))
				source.title = "Cancel";
			else if (name.Equals(ConstInterface.MG_EXIT))
				source.title = "Exit";
			else if (name.Equals(ConstInterface.MG_QUIT))
				source.title = "Quit";
		}
		/*****************************************************************/
		protected internal bool MGEventProcessing(IHTMLEventObj evt)
		{
			// Returns false for aborting windows, events refused focus, served help, magic-event
			// suppression, read-only keydowns, Tab on selects and clicks on linked anchors. It
			// returns true in every other case, including most ignored events.
			string mod = null;
			int currWinNum = -1;
			int newWinNum = -1;
			string type = null;
			IHTMLElement source = null;
			IHTMLWindow2 eventWindow = null;

			try{


				// A null event is logged and accepted; type stays null, so the finally block skips
				// draining.
				if (evt == null)
				{
					clientManager.logit("in ClientManager.MGEventProcessing event is null");
					return true;
				}
				type = evt.type;
				source = evt.srcElement;
				// The source window comes from the event's "mySrc" attribute when there is no
				// source element. A focus event on an IFRAME uses the currently focused window.
				// Any other event uses the source document's parentWindow.
				if (source == null)
					eventWindow = ((IHTMLEventObj2)evt).getAttribute("mySrc", 0) as IHTMLWindow2;
				else
				if (type.Equals(ConstInterface.FOCUS)
				    && source.tagName.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_IFRAME))
				{
					// the contents are have already loaded, we don't need to obtain focus
					eventWindow = clientManager.getWindowsArrayElement(currFocussedWnd);
				}
				else 
					eventWindow = ((IHTMLDocument2)source.document).parentWindow;

				// clientManager sees this window as the event window for the rest of the call; the
				// finally block resets it to null.
				clientManager.setEventWindow(eventWindow);
				// find out the number of the window
				try
				{
				// numberWnd is a property of the window object read by late binding; any failure
				// leaves -1.
				currWinNum = (int)eventWindow.GetType().InvokeMember("numberWnd", BindingFlags.GetProperty,
										null, eventWindow, new object[] { });
				} catch
				{
				currWinNum = -1;
				}
				// clear flag to avoid disabling events which are fired by modal windows
				// when container window regains focus.
				guiManager.unverifyWindows();
				
				// Clears the magic-event flag before processing, so the magic-event check after
				// processEvent is not affected by a flag left from an earlier event.
				if (type.Equals(ConstInterface.KEYDOWN))
				{
					guiManager.getWindowsArrayElement(currWinNum).setMagicEvent(false);
				}
				// An image load is sent as a control event only when the window number is known;
				// it is accepted either way.
				if (type.Equals(ConstInterface.LOAD) && isImg(source))
				{
				    if (currWinNum != -1)
				    {
					    string name = source.getAttribute("name", 0) as string;
					    string num = getElementNumber(source);
					    string tsk = source.getAttribute("tsk", 0) as string;
					    string val = source.getAttribute("value", 0) as string;
					    callProcessEvent(type, name, val, num, tsk, ""+currWinNum, null, null, currWinNum);
					}
					return true;
				}
				else 
				if (type.Equals(ConstInterface.LOAD))
				{
				 	// On document load, clientManager is attached as the handler for click, mouse,
				 	// help and wheel events so they come back here. The first form's onsubmit is
				 	// replaced with one returning false, which stops form submission.
				 	IHTMLDocument3 doc = (IHTMLDocument3)eventWindow.document;
					doc.attachEvent("onclick", clientManager);
					doc.attachEvent("ondblclick", clientManager);
					doc.attachEvent("onmouseover", clientManager);
					doc.attachEvent("onmouseout", clientManager);
					doc.attachEvent("onmousedown", clientManager);
					doc.attachEvent("onmouseup", clientManager);
					doc.attachEvent("onmousemove", clientManager);
					doc.attachEvent("onhelp", clientManager);
					doc.attachEvent("onmousewheel", clientManager);
					IHTMLElementCollection formsColl = eventWindow.document.forms;
					if (formsColl != null && formsColl.length > 0
					    && formsColl.item(0, 0) != null)
					{
					    eventWindow.execScript("document.forms[0].onsubmit = new Function(\"return false; \");", "Jscript");
					}
					// Continues only when the document holds an element named MGBC_ASSEMBLY;
					// otherwise the load is accepted with nothing sent.
					object myApplet = eventWindow.document.all.item("MGBC_ASSEMBLY", 0);
					// MGBC_Assembly will not found in pre countner V9.
					if (myApplet != null && !myApplet.Equals(DBNull.Value))
					{
					    eventWindow.status = " ";
						// Makes sure window slot 0 exists and is numbered before the load event is
						// sent.
						execInitNumbering(0, true, false, 0);
						string number;
						object numberObj = eventWindow.GetType().InvokeMember("number", BindingFlags.GetProperty,
					                                                    null, eventWindow, new object[] { });
						if (numberObj == null || numberObj.Equals(System.DBNull.Value))
							number = null;
						else if (numberObj is string)
							number = (string)numberObj;
						else
							number = "" + (int)numberObj;
						// SEND DOM Ready
						currWinNum = (int)eventWindow.GetType().InvokeMember("numberWnd", BindingFlags.GetProperty,
					                                                    null, eventWindow, new object[] { });
						
						// winNum here is the window's "number" property, not numberWnd; numberWnd
						// is only used for the abort check.
						callProcessEvent(type, null, "", null, null, number, null, null, currWinNum);
				        
				    }
				    return true;
				}
				else
				if (type.Equals(ConstInterface.UNLOAD))
				{
				    // Unload returns here; because type is UNLOAD, the finally block does not
				    // drain pending unloads.
				    checkUnLoad(currWinNum);
				    return true;
				}
				else
				// ABORT IF IT IS PENDING
				if (guiManager.getWindowsArrayElement(currWinNum).getIsAborting())
				{
					// Windows marked aborting, such as children closed while the main window
					// unloads, reject every further event.
					return false;
				}
				else
	    		if (!getIsLoaded(currWinNum) || isWndClosed(currWinNum))
	    		{
	    		    // Events that arrive before the window finishes loading, or after it closed,
	    		    // are accepted without being sent.
	    		    return true;
	    		}
	    		else 
					if (currWinNum != currFocussedWnd)
					{
						// The event comes from a window other than the focused one. Passive events
						// are processed only when both windows share the same top window; focus
						// then moves to the event's window after processing. Otherwise bubbling is
						// cancelled and the event is dropped.
						if (type.Equals(ConstInterface.MOUSEOVER) || 
							type.Equals(ConstInterface.MOUSEOUT) ||
							type.Equals(ConstInterface.SELECTSTART) ||
							type.Equals(ConstInterface.SELECT) ||
							type.Equals(ConstInterface.MOUSEMOVE) ||
							type.Equals(ConstInterface.MOVE))
						{
							// IR-28066: Handling of MOUSE events when no window is in focus.
							IHTMLWindow2 currWindow = clientManager.getWindowsArrayElement(currFocussedWnd);
							try
							{
								if ((currWindow != null) && (eventWindow.top.Equals(currWindow.top)))
								{
									// Event Window is same as focus window.
									// Continue with MGEventProcessing
									newWinNum = currFocussedWnd;
								} 
								else
								{
									evt.cancelBubble = true;
									return true;
								}
							}
							catch
							{
								evt.cancelBubble = true;
								return true;
							}
						}
						else
						{
							// Other events first try to move focus here. If that works, the event
							// is handled again by recursion, which now takes the focused path. If
							// it fails, the event is refused, and a select control gets its
							// "oldValue" back and its disabled state flipped and restored.
							obtainFocus(currWinNum, false);
							if (currWinNum == currFocussedWnd)
							{
								return MGEventProcessing(evt);
							}
							else
							{
							    if (type.Equals(ConstInterface.CLICK) || type.Equals(ConstInterface.CHANGE))
								{
									if (isSelectCtrl(source)) 
									{
										string oldValue = source.getAttribute("oldValue", 0) as string;
										IHTMLSelectElement ele = (IHTMLSelectElement)source;
										ele.value = oldValue;
									}
								}
								if (type.Equals(ConstInterface.CLICK) || type.Equals(ConstInterface.MOUSEUP)
								    || type.Equals(ConstInterface.MOUSEDOWN))
								{
									if (isSelectCtrl(source))
									{
										IHTMLSelectElement selob = (IHTMLSelectElement)source;
										bool dis = selob.disabled;
										selob.disabled = !dis;
										selob.disabled = dis;
									}
								}
								return false;
							}
						}

					}
				{
					// Select and selectstart on the focused window are accepted without being
					// sent.
					if (type.Equals(ConstInterface.SELECTSTART) || type.Equals(ConstInterface.SELECT))
					{
						return true;
					}
					int keyCode = -1;
					
					if(source == null)
					{
						// Window-level events without a source element end here, after focus
						// handling, with false.
						return false;
					}

					// The name falls back to the element id and the value to its innerText.
					string name = source.getAttribute("name", 0) as string;
					string val = source.getAttribute("value", 0) as string;
					string elemType = source.getAttribute("type", 0) as string;
					if (elemType != null) elemType = elemType.ToUpper();
					if (name == null)
						name = source.id;
					if (val == null)
						val = source.innerText;
					string num = getElementNumber(source);
					object retObj = source.getAttribute("cancelProcessing", 0);
					// Mouse over or move on a special button goes straight to tooltip handling,
					// before any climb to a parent.
					if (isMagicSpecial(name))
					{
						if (type.Equals(ConstInterface.MOUSEOVER) || type.Equals(ConstInterface.MOUSEMOVE))
						{
							MGEventProcessingSpecial(currWinNum);
							return true;
						}
					}
					
					// Events other than click and mouseup on an element without a number, and
					// keydowns on an element whose cancelProcessing attribute is true, go to the
					// enclosing numbered control found through window 0's data. If none is found
					// the event is accepted unsent; clicks and mouseups on unnumbered elements are
					// sent as they are.
					if ((!type.Equals(ConstInterface.CLICK) && !type.Equals(ConstInterface.MOUSEUP) && num == null) || 
						 ((retObj!= null) && !retObj.Equals(System.DBNull.Value) && (bool)retObj && type.Equals(ConstInterface.KEYDOWN)))
					{
						IHTMLElement comp;
						comp = guiManager.getWindowsArrayElement(0).getMagicParent(source);
						if (comp == null)
						{
							return true;
						}
						source = comp;
						name = source.getAttribute("name", 0) as string;
						num = getElementNumber(source);
						elemType = source.getAttribute("type", 0) as string;
						if (elemType == null)
							elemType = source.tagName;

						if (elemType != null) elemType = elemType.ToUpper();
						
						// The parent's value is empty for tables, divs and iframes and its
						// innerHTML otherwise; the type falls back to its tag name.
						if (elemType != null)
						{
							if (elemType.Equals(ConstInterface.CTRL_HTMLTYPE_TABLE) ||
							    elemType.Equals(ConstInterface.CTRL_HTMLTYPE_DIV) ||
							    elemType.Equals(ConstInterface.CTRL_HTMLTYPE_IFRAME))
								val = "";
							else
								val = source.innerHTML;
						}
						else
							val = source.innerHTML;
						if (name == null)
							name = source.id;
						if (val == null)
							val = source.innerText;

					}
					string tsk = source.getAttribute("tsk", 0) as string;
					// Only the first mousemove after entering a control gets through; repeated
					// moves on the control last entered are not sent.
					if (type.Equals(ConstInterface.MOUSEOVER))
						lastMouseOverName = name;
					else
						if ((type.Equals(ConstInterface.MOUSEMOVE))
                            && ((name == null) || (name.Equals(lastMouseOverName))))
					    return true;
					// Special buttons are never sent directly: a click cancels bubbling and goes
					// to MGEventProcessingSpecial, and any other type is just accepted.
					if (isMagicSpecial(name))
					{
						if (type.Equals(ConstInterface.CLICK))
						{
							evt.cancelBubble = true;
							MGEventProcessingSpecial(currWinNum);
						}
						return true;
					}
					// A checkbox reports "1" or "0" from its checked state instead of its value
					// attribute.
					if (elemType != null && elemType.Equals(ConstInterface.CTRL_HTMLTYPE_CHECKBOX))
					{
						IHTMLInputElement inp =   source as IHTMLInputElement ;
						if (inp.@checked)
							val = "1";
						else
							val = "0";
					}
					if (type.Equals(ConstInterface.KEYDOWN))
					{	
						keyCode = evt.keyCode;
						if (keyCode >= 16 && keyCode <= 18)
						{
							// shift, ctrl, alt
							return true;
						}

						// Only one modifier letter is sent, with Alt ahead of Ctrl ahead of Shift;
						// Ctrl+Shift+F gives "C" and no modifier gives " ". Non-key events send a
						// null modifier.
						if (evt.altKey)
							mod = "A";
						else if (evt.ctrlKey)
							mod = "C";
						else if (evt.shiftKey)
							mod = "S";
						else
							mod = " ";
					}
					if (type.Equals(ConstInterface.MOUSEUP) || type.Equals(ConstInterface.MOUSEDOWN))
					{
						// A right button press on an anchor is accepted without being sent.
						if (evt.button == ConstInterface.RIGHT_BUTTON_PRESSED)
						{
							// in WindowsNT, etype is null;
							string etype = elemType;
							if (etype == null || etype.Equals(ConstInterface.EMPTY_STR))
								etype = evt.srcElement.tagName;
							if (etype != null && etype.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_ANCHOR))
							    return true;
						}
					}
					if (type.Equals(ConstInterface.MOUSEUP))
					{
						// Click coordinates are stored before the mouseup itself is sent.
						clientManager.saveClickCoordinates(num, currWinNum, evt.clientX, evt.clientY, evt.offsetX, evt.offsetY);
					}
					if (type.Equals(ConstInterface.MOUSEWHEEL))
					{
						// The wheel delta travels in the keyCode slot; other non-keydown events
						// send "-1".
						keyCode = ((IHTMLEventObj4)evt).wheelDelta;
					}

					callProcessEvent(type, name, val, num, tsk, ""+currWinNum, mod, ""+keyCode, currWinNum);
					
					if (type.Equals(ConstInterface.KEYDOWN) && !displayMagicHelp.Equals(ConstInterface.EMPTY_STR))
					{
						if (displayMagicHelp.Equals(ConstInterface.MAGIC_HELP))
							callProcessEvent(ConstInterface.HELP, name, val, num, tsk, ""+currWinNum, mod, ""+keyCode, currWinNum);
						displayMagicHelp = ConstInterface.EMPTY_STR;
					}

					// If the focused window's begin flag is set it is only cleared. Otherwise each
					// queued control gets a CLICK event with this event's value, modifier and key,
					// and the queue is emptied. These helpers read the focused window, not the
					// event's window.
					if (getControlToClickBegin())
					{		// prevent from the nested clicks
						setControlToClickBegin();
					}
					else
					{
						int len = getCntrlToClckArrlength();
						for (int ind = 0; ind < len; ind++) 
						{
							DOMWndData.controlDetails ctcAttrib = getControlDetails(ind);
							callProcessEvent(ConstInterface.CLICK, ctcAttrib.name, val, ctcAttrib.number, ctcAttrib.tskId, ""+currWinNum, mod, ""+keyCode, currWinNum);
						}
						resetControlToClick();
					}
				// Focus moves to the event's window only after a passive event from the same top
				// window has been sent.
				if (newWinNum !=-1) setCurrFocussedWnd(newWinNum);
				check4Esc(evt);
				// A help event already served elsewhere resets the served flag and returns false.
				if (type.Equals(ConstInterface.HELP) && guiManager.getHelpServed())
				{
					guiManager.resetHelpServed();
					return false;
				}
				// If the window's magic-event flag is set, any event other than resize, move or
				// mouseout returns false and clears the flag; a keydown also has its keyCode
				// zeroed.
				if (getMagicEvent(currWinNum) && (!type.Equals(ConstInterface.RESIZE))
				                              && (!type.Equals(ConstInterface.MOVE))
				                              && (!type.Equals(ConstInterface.MOUSEOUT)))
				{
					if (type.Equals(ConstInterface.KEYDOWN))
						evt.keyCode = 0;
					guiManager.getWindowsArrayElement(currWinNum).setMagicEvent(false);
					return false;
				}

				// Eliminate the EDIT controls which has attribute "readOnly" on true. Isn't applied to spinner controls.
				object readOnlyObj = source.getAttribute("readOnly", 0);
				bool isReadOnlyCtrl = false;
				if (readOnlyObj != null && (readOnlyObj is Boolean) && ((Boolean)readOnlyObj))
				    isReadOnlyCtrl = true;
				if (isReadOnlyCtrl && type.Equals(ConstInterface.KEYDOWN)) 
				{
				    return false;
				}
				if (type.Equals(ConstInterface.KEYDOWN) && elemType != null 
				    && (elemType.Equals(ConstInterface.CTRL_HTMLTYPE_SELECT)
				        || elemType.Equals(ConstInterface.CTRL_HTMLTYPE_SELECT_ONE)) && evt.keyCode == ConstInterface.KEY_TAB)
				{
				    return false;
				}
				if (type.Equals(ConstInterface.KEYDOWN) && elemType != null 
				    && (elemType.Equals(ConstInterface.CTRL_HTMLTYPE_SELECT)
				        || elemType.Equals(ConstInterface.CTRL_HTMLTYPE_SELECT_ONE)) && evt.keyCode == ConstInterface.KEY_TAB)
				{
				    return false;
				}
				// Clicks on unnumbered elements are refused when the element is an anchor with a
				// non-empty href.
				if (type.Equals(ConstInterface.CLICK) && elemType != null && num == null) 
				{
				    // type is "" for anchor and we need to check the name of the tag for anchor
				    if (elemType.Equals(ConstInterface.EMPTY_STR))
				      elemType = evt.srcElement.tagName;
				    if ((elemType.ToUpper().Equals(ConstInterface.CTRL_HTMLTYPE_ANCHOR))) {
				      IHTMLAnchorElement anchor = evt.srcElement as IHTMLAnchorElement;
				      if (anchor.href != null && anchor.href.Length > 0) {
				    	  return false;
				      }
				    }
				}

				// Any event that passes every check above is accepted.
				return true;
				}
				}
				finally
				{
				// EXECUTE DELAYED UNLOADS
				if (type != null && !type.Equals(ConstInterface.UNLOAD))
				{
					// Runs even when the try block returned early, except for null and unload
					// events. Each queued unload is sent in order, and a child window's slot is
					// cleared whatever the result.
					for (JSeventDetails eventData = getPendingUnload();
						 eventData != null;
						 eventData = getPendingUnload())
					{
						callProcessEvent(eventData.type, eventData.ctrlName, eventData.value_, eventData.ctrlNumber, 
										eventData.tskId, eventData.winNum+"",
										eventData.modifierKey, eventData.keyCode, eventData.winNum);
						if (eventData.winNum>0)
							clientManager.setWindowsArrayElement(eventData.winNum, null);
					}
				}
				// Runs on every exit, so no later event sees this event's window.
				clientManager.setEventWindow(null);
				}
			
		}
		/***************************************/
		public void addUnload(JSeventDetails evt)
		{
			lock(pendingUnloadEvents)
			{
				// Only queued here; the event is sent by the next MGEventProcessing call whose
				// type is not unload.
				pendingUnloadEvents.Add(evt);
			}
		}
		/***************************************/
		private JSeventDetails getPendingUnload()
		{
			lock(pendingUnloadEvents)
			{
				// Takes from the front for first-in first-out order; null when empty, which ends
				// the drain loop.
				if (pendingUnloadEvents.Count>0)
				{
					JSeventDetails retVal = (JSeventDetails)pendingUnloadEvents[0];
					pendingUnloadEvents.RemoveAt(0);
					return retVal;
				}
			}
			return null;
		}
		/**************************************/
		private bool isSelectCtrl(IHTMLElement ctrl)
		{
			bool retVal = false;
			if (ctrl != null)
			{
				// check if it is really correct object (IHTMLSelectElement)
				IHTMLSelectElement sel = ctrl as IHTMLSelectElement;
				// Both the interface cast and a tag name starting with SELECT are required.
				if (sel !=null && ctrl.tagName.ToUpper().StartsWith("SELECT"))
					retVal = true; 
			}
			return retVal;
		}
		/**************************************/
		private bool isImg(IHTMLElement ctrl)
		{
			// The tag name is compared to both constants case-sensitively.
			return ((ctrl!=null) && (ctrl.tagName != null) &&
				(ctrl.tagName.Equals(ConstInterface.CTRL_HTMLTYPE_IMG) || ctrl.tagName.Equals(ConstInterface.CTRL_HTMLTYPE_IMAGE)));
		}
		/**************************************/
		protected internal 
		void runTimer(int seconds, bool isIdleTimer, int numberWnd)
		{
			// Idle timers read the focused window, while plain timers use numberWnd.
			int currWinNum = currFocussedWnd;
			DOMWndData wind = null;
			IHTMLWindow2 wnd = null;
			DOMWndData timerWnd = null;
			bool noMGscript = false;

			if (currWinNum == -1) // No window present during engine startup
			{
				 return;
			}

			// While the main window is aborting, no timer runs.
			if (guiManager.getWindowsArrayElement(0).getIsAborting())
			{
				return;
			}

			timerWnd = guiManager.getWindowsArrayElement(numberWnd);

			// OPENWIN_TIMER marks the open-window timer; it is guarded by the window's in-open-window flag,
			// so it never runs twice at once.
			if (seconds != ConstInterface.OPENWIN_TIMER)
			{
				//ignore timer if it is in Open Window
				if (guiManager.getInOpenWim())
				{
					// Ordinary timers are ignored while a window is being opened.
					return;
				}
				else if (guiManager.getAfterCloseWin() != 0)
				{
					// some timers cleartimers run after close of MDF window
					// we must use time gap
					if ((DateTime.Now.TimeOfDay.TotalMilliseconds-guiManager.getAfterCloseWin()) < 1000)
					{
						// Reached when under 1000 ms of time of day have passed since the recorded
						// close. Example: close at 36,000,000 ms and a timer at 36,000,400 gives
						// 400, so the timer is skipped; at 36,001,200 the gap is 1,200 and the
						// close mark is reset to 0.
						return;
					}
					else
						guiManager.setAfterCloseWin(0);
				}

			}
			else
			{
				// The open-window timer is skipped if one is already running for that window; the
				// flag is set here and cleared after its event is sent.
				if (timerWnd.getInOpenWinTimer())
				{
					return;
				}
				else
					timerWnd.setInOpenWinTimer(true);
			}
			// call before executing any expression handlers
			if (!isIdleTimer)
			{

				// A plain timer sends TIMER with the seconds as its value to the timer's own
				// window.
				callProcessEvent(ConstInterface.TIMER, "", ""+seconds, "", "", ""+numberWnd, "", "", numberWnd);
				if (seconds == ConstInterface.OPENWIN_TIMER)
					timerWnd.setInOpenWinTimer(false);
			}
			else
			{
				// An idle tick does work only when timer events are pending or some non-aborting
				// MGData has expression handlers. The idle TIMER event is sent only if the focused
				// window's document holds an MGscript script, but executeTimers runs in either
				// case.
				if (guiManager.timerEventsPending() || hasExpressionHandlers())
				{
					try
					{
						wind = guiManager.getWindowsArrayElement(currWinNum);
						if (wind != null)
							wnd = wind.getWinRef();
						if ((wnd == null) || (wnd.document == null)
						                  || (wnd.document.scripts == null)
						                  || (wnd.document.scripts.item("MGscript", 0) == null))
						{
							noMGscript = true;
						}
					}
					catch (SystemException)
					{
						noMGscript = true;
					}
					if (!noMGscript)
						callProcessEvent(ConstInterface.TIMER, "idle", ""+seconds, "", "", ""+currWinNum, "", "", numberWnd);
					guiManager.executeTimers();
				}
			}
		}
		/***********************************/
		private bool isParkable(
			string ctrlName, 
			string win,
			string task)
		{
			int window;
			MGData mgd;
			Task tsk;
			int ctrlId;
			bool parkable = true;
			// The window text goes through Int32.Parse, so it must be numeric even when the
			// control name is empty.
			window = System.Int32.Parse(win);
			// An empty control name counts as parkable. With a task id, only that task's form is
			// searched; without one, the window's tasks are scanned in order and the first form
			// holding the control decides. A missing task, form control or MGData gives true.
			if ((ctrlName != null) && (ctrlName.Length > 0))
			{
				if ((task != null) && (task.Length > 0))
				{
					mgd = clientManager.getMgDataTab().getMGData(window);
					if (mgd != null)
					{
						tsk = mgd.getTask(task);
						if (tsk != null)
						{
							ctrlId = guiManager.getctrlHtmlIdByName(tsk.getForm(), ctrlName);
							if (ctrlId != -1)
							{
								// The command's result decides; a control id of -1 skips the
								// command and keeps true.
								parkable = (bool)guiManager.callCSCommand(CTRL_IS_PARKABLE, new object[] { ctrlId }, window);
							}
							return parkable;
						}
					}
				}
				else
				{
					mgd = clientManager.getMgDataTab().getMGData(window);
					if (mgd != null)
					{
						TasksTable tt = mgd.getTaskTab();
						if (tt != null)
						{
							for(int i=0;i<tt.getSize();i++)
							{
								tsk = tt.getTask(i);
								ctrlId = guiManager.getctrlHtmlIdByName(tsk.getForm(), ctrlName);
								if (ctrlId != -1)
								{
									parkable = (bool)guiManager.callCSCommand(CTRL_IS_PARKABLE, new object[] { ctrlId }, window);
									return parkable;
								}
							}
						}
					}
				}

			}
			return true;
		}
		/*************************************************/
		private bool getDoNullify(int winNum)
		{
			// Windows with no data report false, so checkUnLoad sends no UNLOAD for them.
			bool res = false;
			DOMWndData wind = guiManager.getWindowsArrayElement(winNum);
			if (wind != null)
				res = wind.getDoNullify();
			return res;
		}
		/*************************************************/
		private bool getIsFrameSet(int winNum)
		{
			bool retVal = false;
			DOMWndData wind = guiManager.getWindowsArrayElement(winNum);
			if (wind!=null)
				retVal = wind.getIsFrameSet();
			return retVal;
		}
		/***********************************************/
		private bool getIsLoaded(int winNum)
		{
			bool retVal = false;
			DOMWndData wind = guiManager.getWindowsArrayElement(winNum);
			if (wind!=null)
				retVal = wind.getIsLoaded();
			return retVal;
		}
		/****************************************/
		private void execInitNumbering(int openerNum, bool isMainWnd, bool isModal, int newWndNum)
		{
			// If both the opener's and the new window's data exist, the opener numbers the new
			// window. Otherwise only a main-window call for slot 0 creates that slot, bound to the
			// container document's window and numbered against itself; every other case does
			// nothing.
			DOMWndData wind = guiManager.getWindowsArrayElement(openerNum);
			DOMWndData newWind = guiManager.getWindowsArrayElement(newWndNum);
			if ((wind != null) && (newWind != null))
			{
				wind.initNumbering(isMainWnd, isModal, newWind, newWndNum);
				return;
			}
			if ((isMainWnd)&&(newWndNum == 0) )
			{
				IHTMLWindow2 mainWnd = ((IHTMLDocument2)clientManager.getContainer()).parentWindow;
				guiManager.addWnd(0);
				wind = guiManager.getWindowsArrayElement(0);
				wind.setWinRef(mainWnd);
				wind.initNumbering(isMainWnd, isModal, wind, newWndNum);
				
			}
		}
		/****************************************/
		private bool isWndClosed(int numWnd)
		{
			// Window 0's data tracks the closed state of every window number.
			return guiManager.getWindowsArrayElement(0).isWndClosed(numWnd);
		}
		/****************************************/
		private bool getMagicEvent(int numWnd)
		{
			return guiManager.getWindowsArrayElement(numWnd).getMagicEvent();
		}
		/****************************************/
		private bool getControlToClickBegin()
		{
			// This and the helpers below act on the focused window, not on the event's window.
			return guiManager.getWindowsArrayElement(currFocussedWnd).getControlToClickBegin();
		}
		/***************************************/
		private void setControlToClickBegin() {
  		    guiManager.getWindowsArrayElement(currFocussedWnd).setControlToClickBegin(false);
		}
		/*****************************************/
		private int getCntrlToClckArrlength()
		{
			return guiManager.getWindowsArrayElement(currFocussedWnd).getControlToClick().Count;
		}
		/***********************************************/
		private void resetControlToClick()
		{
			guiManager.getWindowsArrayElement(currFocussedWnd).resetControlToClick();
		}
		/******************************/
		private DOMWndData.controlDetails getControlDetails(int idx)
		{
			return guiManager.getWindowsArrayElement(currFocussedWnd).getControlDetails4Idx(idx);
		}
		/***********************************************/
		private void closeDOMReferences(int winNum)
		{
			DOMWndData wind = guiManager.getWindowsArrayElement(winNum);
			// The window's own data releases the references held for its window object.
			guiManager.getWindowsArrayElement(winNum).closeDOMReferences(wind.getWinRef());
		} 
		/*****************************************************/
		private void setIsAborting(int winNum, bool isAborting)
		{
			guiManager.getWindowsArrayElement(winNum).setIsAborting(isAborting);
		}
		/********************************/
		private bool isMagicSpecial(string name)
		{
			// A null name is not special.
			return ((name!=null) && 
						(name.Equals(ConstInterface.MG_VCR)
						||name.Equals(ConstInterface.MG_EDIT)
						||name.Equals(ConstInterface.MG_CANCEL)
						||name.Equals(ConstInterface.MG_EXIT)
						||name.Equals(ConstInterface.MG_QUIT)));
		}
		/************************************/
		protected internal int obtainFocus(int newWinNum, bool preventFocus)
		{
			// Returns the focused window number after the decision; asking for the window already
			// focused returns at once.
			int currWnd = currFocussedWnd;
			bool isModal = false;
			if (newWinNum == currWnd) 
				return currWnd;
/*
 * In the following comment, '0' denotes the main window and the '1' denotes the selected window (which should be
 * closed and the previous window should be focussed).
 * 
 * Scenarios:
 * 1. Consider a scenario where there are windows '0-1-2-3-4'. Where 'n-1' denotes parent-child window relation
 * and the n'th window have opened the n+1'th window (n=0..4).
 * Window 2 is selected and is closed. The parent window should be focussed.
 * 2. Consider a scenario where there are windows '0-1-2-3-4'. Where 'n-1' denotes parent-child window relation
 * and the n'th window have opened the n+1'th window (n=0..4).
 * Window 1 is selected and is closed. In this case '2' is modal and should be focussed.
 * 3. Consider a scenario where there are windows '0-1-2-3-4'. Where 'n-1' denotes parent-child window relation
 * and the n'th window have opened the n+1'th window (n=0..4).
 * Window 1 is selected and opens a new selected modeless window '2.1'. Now this window '2.1' is seleted
 * and is found selected. Thus now the previous window manager system would focus window '2.1'. Where in real
 * '1' is the window which should be focussed.
 */
			IHTMLWindow2 currWindow = clientManager.getWindowsArrayElement(currWnd);
			DOMWndData wind = guiManager.getWindowsArrayElement(currWnd);
				// Set before any focus call so setFocus honours it throughout, and cleared at the
				// end.
				preventFocusExec = preventFocus;
			if (!isWndClosed(currWnd))
			{
				if(currWindow.top != null)
				{
					try
					{
						IHTMLWindow2 topWnd = wind.getSafeTop();
						isModal = false;
						// ownerIsModal is read by late binding from the current window's top; any
						// failure leaves the window treated as modeless.
						isModal = (bool)topWnd.GetType().InvokeMember(
							"ownerIsModal",
							System.Reflection.BindingFlags.GetProperty,
							null, topWnd, new object[] { });
					}
					catch (Exception)
					{}
				}
				// When the current window is modal and the target has another top, focus stays
				// unless the target is in the current window's opener chain; then the target gets
				// focus.
				if (isModal && currWindow.top != clientManager.getWindowsArrayElement(newWinNum).top)
				{
					// closed windows can't obtain focus

					if (currWindow != null)
					{
						if (!isChildOf(currWnd, newWinNum))
						{
							setFocus(currWnd);
						}
						else
						{
							setCurrWndAndFocus(newWinNum);
						}
					}
					else
					//  check if The MAIN WINDOW IS DISAPPEARED
					{
						checkFocusOfClosedWnd(currWnd);
					}
				}
				else
				if (isModal && currWindow.top == clientManager.getWindowsArrayElement(newWinNum).top)
				{
					// Obtain focus
					setCurrWndAndFocus(newWinNum);
				}
				else
				{
					// Without a modal owner, the modal-parent rules in checkModelessWndLostFocus
					// decide.
					checkModelessWndLostFocus(currWnd, newWinNum);
				}
			}
			else
			{
					// A closed focused window hands focus to its opener. If no opener is known,
					// currFocussedWnd is unchanged and the target window gets focus instead.
					checkFocusOfClosedWnd(currWnd);

				if (currWnd == currFocussedWnd)
				{
					setCurrFocussedWnd(newWinNum);
					setFocus(newWinNum);
				}
			}
			preventFocusExec = false;
			return currFocussedWnd;
		}
		/************************************/
		private void setCurrWndAndFocus(int wnd)
		{
			setCurrFocussedWnd(wnd);
			IHTMLWindow2 wind = clientManager.getWindowsArrayElement(wnd);
			// The focus number is always recorded, but DOM focus is not moved while that window is
			// handling a mousedown.
			if ((wind.@event == null) || (!wind.@event.type.Equals(ConstInterface.MOUSEDOWN)))
				setFocus(wnd);
		}
		/************************************/
		private void checkModelessWndLostFocus(int currWind, int numberWind)
		{
			
			DOMWndData wnd = null;

			// Window 0's data gives each window's modal parent, or -1 for none; with none for the
			// current window, the target gets focus.
			int currWindowsModalParentNumber = guiManager.getWindowsArrayElement(0).getModalParent(currWind);
			// If call is locally from EP for current window, current window is the last modal window currently opened
			if (currWindowsModalParentNumber == -1)
			{
				setCurrWndAndFocus(numberWind);
				return;
			}
			
			int otherWindowsModalParentNumber = guiManager.getWindowsArrayElement(0).getModalParent(numberWind);
			
			wnd = guiManager.getWindowsArrayElement(numberWind);
			// 1. it is modal window opened from other modal window (numberWind is focused)
			if (wnd.getIsModal()) otherWindowsModalParentNumber = numberWind;
			// 2. it is modeless window opened from last modal window (numberWind is focused)
			// nothing to do, this work correct in any case
			if (otherWindowsModalParentNumber == -1)
			{
				setFocus(currWind);
				return;
			}
			
			// Example: current window 4 has modal parent 2, and target 5 is modal with openers 5
			// to 3 to 2. isChildOf(2, 5) is true, so focus stays on 4; an unrelated chain gives
			// focus to 5.
			if (isChildOf(currWindowsModalParentNumber, otherWindowsModalParentNumber))
			{
				setFocus(currWind);
			}
			else
			{
				setCurrWndAndFocus(numberWind);
			}
			
		}
		/*****************************************/
		private void checkFocusOfClosedWnd(int currWnd)
		{
			// With no recorded opener, the currently focused window is used, so focus does not
			// move.
			int openerNum = guiManager.getWindowsArrayElement(0).getOpenerByNumber(currWnd);
			if (openerNum == -1)
				openerNum = currFocussedWnd;
			setCurrFocussedWnd(openerNum);
			if (currWnd != openerNum)
			{
				setFocus(openerNum);
			}
		}
		/*********************************************/
		private bool isChildOf(int parent, int child)
		{
			// Walks the opener chain upward: window 0 is never a child and -1 ends the walk.
			// Example: with openers 3 to 2 and 2 to 1, isChildOf(1, 3) fails at 2, recurses to
			// isChildOf(1, 2) and finds 1.
			if (child == 0)
				return false;
			int parentNum = guiManager.getWindowsArrayElement(0).getOpenerByNumber(child);
			if (parentNum == -1)
				return false;
			if (parentNum == parent)
				return true;
			return isChildOf(parent, parentNum);
		}
		/**********************************************/
		private void setFocus(int numWnd)
		{
			if (preventFocusExec)
				return;
			IHTMLWindow2 wind = clientManager.getWindowsArrayElement(numWnd);
			if (wind == null)
			{
				return;
			}
			if (wind.closed)
			{
				return;
			}
			// Only the window already recorded as focused is focused, so callers set
			// currFocussedWnd first; the active element gets focus when there is one, otherwise
			// the window does.
			if (numWnd != currFocussedWnd) return;
			try
			{
				if (wind.document.activeElement != null)
				{
					IHTMLElement2 elem = (IHTMLElement2)wind.document.activeElement;
					elem.focus();
				}
				else
				{
					wind.focus();
				}

			}
			catch (SystemException) {}
		}
		/**********************************************/
		protected internal int getCurrFocussedWnd()
		{
			return currFocussedWnd;
		}
		/**********************************************/
		protected internal void setCurrFocussedWnd(int newWndNum)
		{
			// Only records the number; DOM focus is moved by setFocus.
			currFocussedWnd = newWndNum;
		}
		private bool hasExpressionHandlers()
		{
			int i;
			MGDataTable mgdt = clientManager.getMgDataTab();
			// Null or aborting MGData entries are skipped; the first non-empty handler table gives
			// true.
			for (i = 0; i < mgdt.getSize(); i++)
			{
				MGData mgd = mgdt.getMGData(i);
				if ((mgd != null)&&(!mgd.isAborting()))
				{
					if ((mgd.getExpHandlers() != null) 
					    && (mgd.getExpHandlers().getSize()>0))
						return true;
				}
			}
			return false;

		}
	//class end
	}
}
