/*
 * Runs the client's runtime events, from user input, the server or the client's own code, through
 * a fixed sequence per event. handleEvents drains the pending queue, binding an event that has no
 * task to the last focused control's task, and hands each event to handleEvent. handleEvent runs
 * commonHandlerBefore, which may veto, then the user handler chain from EventHandlerPosition, then
 * commonHandler and commonHandlerAfter. Internal events raised along the way go through
 * handleInternalEvent: codes of FIRST_LEVEL_EVENT and above re-enter handleEvent, other codes go
 * straight to commonHandler. Shared state ties the steps together: bStopExecution ends a chain and
 * usually empties the queue, the rtEvents stack tracks the event being handled, and currField and
 * currCtrl snapshot the parked control. The class also holds session values and serializes pending
 * events to XML for the server.
 */
namespace browserClient {
	using System;
	using System.Collections;
	using System.Text;
	/// <summary>
	/// The constants below are compared with codes read from events, properties, records, tasks and
	/// keyboard items, so each must match the value those objects use.
	/// </summary>
	internal class EventsManager {
		/// <summary>
		/// Force-exit codes returned by a user event's forceExit(); handleForceExitBefore treats
		/// '\0' the same as FORCE_EXIT_NONE.
		/// </summary>
		private const char FORCE_EXIT_NONE = 'N';
		private const char FORCE_EXIT_EDITING = 'E';
		private const char FORCE_EXIT_CONTROL = 'C';
		private const char FORCE_EXIT_RECORD = 'R';
		/// <summary>
		/// Select-program modes, compared in selectProg with the first character of the control's
		/// PROP_SELECT_MODE value.
		/// </summary>
		private const char SELECT_MODE_AFTER = 'A';
		private const char SELECT_MODE_PROMPT = 'P';
		private const bool REAL_ONLY = true;
		/// <summary>
		/// The only scope value stored in eventScope; '\0' there means no scope is set.
		/// </summary>
		private const char EVENT_SCOPE_TRANS = 'T';

		// internal event codes
		private const int START_FIELD = 9;
		/// <summary>
		/// Codes below FIRST_LEVEL_EVENT get their built-in action in commonHandler. Codes at or
		/// above it are the level events handled in commonHandlerBefore and commonHandlerAfter.
		/// </summary>
		private const int END_FIELD = 10;
		private const int EXIT_SYSTEM = 13;
		private const int EXIT = 14;
		private const int BUTTON_PRESS = 18;
		private const int MAIN_REFRESH = 24;
		private const int CHANGE_MODIFY_MODE = 30;
		private const int CHANGE_ADD_MODE = 31;
		private const int CHANGE_EDIT_MODE = 32;
		private const int CANCEL_RECORD = 33;
		private const int CHANGE_SELECT_MODE = 34;
		private const int DELETE_RECORD = 36;
		private const int ADD_RECORD = 37;
		private const int SELECT_RECORD = 42;
		private const int TAB = 61;
		private const int PREV_FIELD = 62;
		private const int NEXT_FIELD = 63;
		private const int PREV_ROW = 64;
		private const int NEXT_ROW = 65;
		private const int PREV_PAGE = 66;
		private const int NEXT_PAGE = 67;
		private const int START_LINE = 68;
		private const int END_LINE = 69;
		private const int START_PAGE = 70;
		private const int END_PAGE = 71;
		private const int TOP = 72;
		private const int END = 73;
		private const int DITTO = 77;
		private const int HELP_REQUEST = 156;
		private const int BILINGUAL_RESIZE = 180;
		private const int DEFAULT_VALUE = 209;
		private const int BUTTON_CLICK = 242;
		private const int START_OVER = 293;
		private const int SCREEN_REFRESH = 294;
		private const int VIEW_REFRESH = 295;
		private const int ZOOM = 301;
		private const int HYPERLINK_CLICK = 302;
		private const int MAIN_BEFORE_REFRESH = 340;
		private const int ROLLBACK = 387;
		private const int TASK_ABORT = 393;
		private const int SERVER_EVENT = 420;
		/// <summary>
		/// Boundary for level events. handleEvent starts them with propagation off, and
		/// handleInternalEvent sends them through the full handleEvent path instead of straight to
		/// commonHandler.
		/// </summary>
		private const int FIRST_LEVEL_EVENT = 1000;
		private const int TASK_PREFIX = 1001;
		private const int TASK_SUFFIX = 1002;
		private const int RECORD_PREFIX = 1003;
		private const int RECORD_SUFFIX = 1004;
		private const int CONTROL_PREFIX = 1005;
		private const int CONTROL_SUFFIX = 1006;
		private const int VERIFY = 1007;

		// property ids
		private const int PROP_CHANGE_NOTIFY = 14;
		private const int PROP_MUST_UPDATE = 52;
		private const int PROP_CTRL_MODIFY = 53;
		private const int PROP_SELECT_PROGRAM = 58;
		private const int PROP_SELECT_MODE = 59;
		private const int PROP_ARROW = 71;
		private const int PROP_TASK_MODE = 197;
		private const int PROP_SELECTION = 200;
		private const int PROP_ALLOW_MODIFY = 201;
		private const int PROP_ALLOW_CREATE = 202;
		private const int PROP_ALLOW_DELETE = 203;
		private const int PROP_CONFIRM_UPDATE = 204;
		private const int PROP_CONFIRM_CANCEL = 205;
		private const int PROP_FORCE_SUFFIX = 206;
		private const int PROP_FORCE_DELETE = 233;
		private const int PROP_BUTTON_EVENT = 234;

		// message ids
		private const int MSG_REF_TABLE_NOT_OPENED = 8;
		private const int MSG_UPDATE_NO_CHANGE = 10;
		private const int MSG_CANT_PARK = 11;
		private const int MSG_UPDATE_IN_QUERY_MODE = 12;
		private const int CONFIRM_CANCEL = 14;
		private const int CONFIRM_UPDATE = 15;

		// task levels
		private const char LEVEL_NONE = ' ';
		private const char LEVEL_TRANSACTION = 'T';
		private const char LEVEL_RECORD = 'R';
		private const char LEVEL_CONTROL = 'C';

		// record modes
		private const char REC_MODE_INSERT = 'i';
		private const char REC_MODE_UPDATE = 'u';
		private const char REC_MODE_DELETE = 'd';

		/// <summary>
		/// Passed to task.checkAndCommit and task.transactionFailed when a record is left or
		/// cancelled.
		/// </summary>
		private const char COMMIT_PREFIX = 'P';
		/// <summary>
		/// FLOW_PHYSICAL and FLOW_FORMULA are flow modes set on the task. FLOW_FORWARD is a
		/// direction and equals the +1 step in executeVerifyHandlers. The remaining values are only
		/// passed to the flow monitor.
		/// </summary>
		private const int FLOW_PHYSICAL = 1;
		private const int FLOW_FORMULA = 2;
		private const int FLOW_FORWARD = 1;
		private const int FLOW_ITEM_EVENT = 2;
		private const int FLOW_REC_START = 0;
		private const int FLOW_REC_END = 1;

		// keyboard
		private const int KEY_TAB = 9;
		private const int KEY_ENTER = 13;
		private const int KEY_PGUP = 33;
		private const int KEY_PGDOWN = 34;
		private const int KEY_END = 35;
		private const int KEY_HOME = 36;
		private const int KEY_LEFT_ARROW = 37;
		private const int KEY_UP_ARROW = 38;
		private const int KEY_RIGHT_ARROW = 39;
		private const int KEY_DOWN_ARROW = 40;
		/// <summary>
		/// Modifier characters compared with KeyboardItem.getModifier() when keys are mapped to
		/// internal events in commonHandler.
		/// </summary>
		private const char MOD_NONE = ' ';
		private const char MOD_CTRL = 'C';
		private const char MOD_ALT = 'A';
		private const char MOD_SHIFT = 'S';

		/// <summary>
		/// Raised when a handler or check must end the current chain, and re-read after almost
		/// every nested call. Setting it through setStopExecution(true) also empties or filters
		/// eventsQueue, and handleEvents clears it before draining.
		/// </summary>
		private bool bStopExecution;
		private readonly Server server;
		private readonly ClientManager clientManager;
		// common data
		private readonly GUIManager guiManager;
		/// <summary>
		/// Created in the constructor and shared with the server. Record prefix start and end and
		/// each further handler in a chain are traced into it.
		/// </summary>
		private readonly FlowMonitorQueue flowMonitor;
		// EOW's fields
		private long sessionCount = 0;
		/// <summary>
		/// These values and sessionCount above are filled by the communication code through the
		/// setters near the end of the class and read back through matching getters;
		/// setSessionCount also writes the count to the page.
		/// </summary>
		private int ver = 0;
		private int subver = 0;
		private String contextId = null;
		private String httpReq = null;
		private CompMainPrgTable compMainPrgTab = null;
		/// <summary>
		/// Created in the constructor and only exposed through getJSEventsQueue and
		/// getGuiCmdsQueue; nothing in this class reads or writes them.
		/// </summary>
		private Queue jsEventsQueue = null;
		private Queue guiCmdsQueue = null;
		private bool endOfWork = false;
		/// <summary>
		/// True only while handleNonReversibleEvent is handling an EXIT or EXIT_SYSTEM event;
		/// inNonReversibleExit reports it.
		/// </summary>
		private bool isNonReversibleExit = false;
		// Event handling fields
		private Queue eventsQueue = new Queue(0);
		// Force exit handling fields
		private bool bHandlingForceExit = false;
		/// <summary>
		/// Set at the start of every handleEvent from the task's last parked control. getCurrTask
		/// derives the task from this field, and DEFAULT_VALUE writes into it.
		/// </summary>
		private Field currField = null;
		private Control currCtrl = null;
		private bool initialized = false;
		private ArrayList rtEvents = new ArrayList();
		// mg_send_next_output() timeout at X.25 and sockets environments
		private bool bIgnoreUnknownAbort = false;
		/// <summary>
		/// Holds EVENT_SCOPE_TRANS or '\0' and is changed only through setEventScopeTrans and
		/// clearEventScope.
		/// </summary>
		private char eventScope = '\0';

		/// <summary>
		/// The server and GUI manager are taken from the client manager, so it must already provide
		/// them. The flow monitor is built here and registered with the server before any event is
		/// handled.
		/// </summary>
		protected internal EventsManager(ClientManager clientManager_) {
			this.clientManager = clientManager_;
			this.server = clientManager.getServer();
			this.guiManager = clientManager.getGUIManager();
			jsEventsQueue = new Queue(0);
			guiCmdsQueue = new Queue(0);
			flowMonitor = new FlowMonitorQueue(clientManager);
			server.setFlowMonitor(flowMonitor);
		}

		/// <summary>
		/// The first call only marks the manager as initialized. Every later call also drops any
		/// force-exit in progress and the current field, and signals end of work through
		/// setEndOfWork(true).
		/// </summary>
		protected internal virtual void init() {
			if (initialized) {
				bHandlingForceExit = false;
				currField = null;
				setEndOfWork(true);
			}
			initialized = true;
		}

		/// <summary>
		/// Events appended here wait until handleEvents takes them with getEvent, or until buildXML
		/// serializes them for the server.
		/// </summary>
		protected internal virtual void addToTail(RunTimeEvent rtEvt) {
			eventsQueue.put(rtEvt);
		}

		/// <summary>
		/// Only RunTimeEvent objects are put in eventsQueue, so the cast holds for every item added
		/// through addToTail.
		/// </summary>
		private RunTimeEvent getEvent() {
			return (RunTimeEvent) (eventsQueue.get(true));
		}

		/*
		This method handles events.
		We change executing mgd just only when eventsQueue is empty.
		We assume that eventManager is executing mgd only.
		Developers must care about that thier threads are not sending events if mgd was changed.
		For example - taskEventsThread changing mgd and than return from callAppServer().		
		*/
		protected internal virtual void handleEvents() {
			RunTimeEvent evt;
			Control ctrl;

			// The MGData being served. It is re-read after each event because handling one can
			// switch the current window or start an abort.
			MGData mgd = clientManager.getCurrMGData();

			// Stop is cleared before draining. A stop raised by a handler ends the loop, and
			// because the default setStopExecution(true) also clears the queue, the remaining
			// events are dropped rather than left for later.
			setStopExecution(false);

			while (!eventsQueue.isEmpty() && !bStopExecution) {

				// Climbs past aborting MGData to the nearest non-aborting ancestor and makes its
				// window current. When no such ancestor exists the loop ends with any remaining
				// events still queued.
				while (mgd != null && mgd.isAborting()) {
					mgd = mgd.getParentMGdata();
					if (mgd != null) {
						clientManager.setCurrWindow(clientManager.getMgDataTab().getMgDataIdx(mgd));
					}
				}
				if (mgd == null) {
					break;
				}
				evt = getEvent();
				// An event queued without a task is bound to the last focused control's task;
				// events with no focused control, or with only aborting tasks above it, are
				// dropped.
				if (evt.getTask() == null) {
					ctrl = clientManager.getLastFocusedControl();
					if (ctrl == null) {
						continue;
					}

					// in abort state the lastFocused ctrl may be from main program -> ignore
					Task task = ctrl.getTask();
					// Walks up past aborting tasks. For example, if the focused control's task and
					// its parent are both aborting, the grandparent receives the event, together
					// with its own last parked control.
					while (task != null && task.isAborting())
						task = task.getParent();
					if (task != null) {
						evt.setCtrl(task.getLastParkedCtrl());
						evt.setTask(task);
					} else {
						continue;
					}
				}

				// Handling may open or close windows, so the current MGData is fetched again
				// before the next iteration.
				handleEvent(evt);
				mgd = clientManager.getCurrMGData();
			} // while

			//BrowserClient writes html inserted by user to the screen using document.write(...).
			//The screen finishes to load before HTML insertion by user.
			//If we use onLoad event of body, then the HTML insert mechanism will not work.
			//We execute HTML insert events at the time client manager stops executing
			guiManager.execJSqueue();
		}

		/// <summary>
		/// Runs one event through three phases: the pre-checks in commonHandlerBefore, the user
		/// handler chain, then the built-in action and after-steps. For example, an internal
		/// RECORD_PREFIX (code 1003) starts with propagation off, so only its first matching
		/// handler runs unless that handler turns propagation on. NEXT_ROW (code 65) starts with
		/// propagation on and reaches commonHandler unless a handler stops it.
		/// </summary>
		protected internal virtual void handleEvent(RunTimeEvent rtEvt) {
			EventHandler evtHandler = null;
			EventHandlerPosition evtHandlerPosition = new EventHandlerPosition(clientManager);
			Task task = rtEvt.getTask();
			Task taskContext = null; // previous task context
			Control tmpCtrl = task.getLastParkedCtrl();
			KeyboardItem kbdItm;
			bool preExitTask = false;
			bool propagate, rcBefore, rtEvtChanged;
			bool execEnd = false;
			EventHandler.RetVals retVals = null;
			RunTimeEvent oldRtEvt = null;

			if (tmpCtrl != null) {
				currField = tmpCtrl.getField();
			} else {
				currField = null;
			}
			currCtrl = tmpCtrl;

			// level events are not propagated by default
			if (((rtEvt.getType() == 'I')) && ((rtEvt.getInternalCode() >= FIRST_LEVEL_EVENT))) {
				// Only an internal event with a level code starts non-propagating; every other
				// event, including user and system events, starts with propagation on.
				propagate = false;
			} else {
				propagate = true;
			}

			// The event stays on the rtEvents stack for the whole run, and the finally pops it
			// even when a handler throws.
			try {
				// For action expressions
				pushRtEvent(rtEvt);
				// When this returns false, the handler chain and commonHandler are skipped, but
				// commonHandlerAfter still runs with rcBefore false so each level case can skip
				// its own after-work.
				rcBefore = commonHandlerBefore(rtEvt);
				if (rcBefore) {
					// servers event - propagate to the user handlers.
					evtHandlerPosition.init(rtEvt);
					// Yields the matching handlers one at a time, so each handler's return values
					// decide whether the next one is asked for.
					evtHandler = evtHandlerPosition.getNext();

					while (evtHandler != null) {
						try {
							// set the context
							taskContext = evtHandler.getTask().getContextTask();
							// The handler task's context task is saved and restored in the
							// finally. Level events run in the handler task's own context, and all
							// other events run in the context of the event's task.
							if ( ( (rtEvt.getType() =='I') && ( (rtEvt.getInternalCode() >= FIRST_LEVEL_EVENT) ) ) ) {
                                evtHandler.getTask().setContextTask(evtHandler.getTask());
                            } else {
                                evtHandler.getTask().setContextTask(rtEvt.getTask());
                            }
							// Only a handler for a user event can start a force exit, and only
							// when none is already running. preExitTask then makes
							// handleForceExitAfter run once the chain and the common handling are
							// done.
							if (!bHandlingForceExit && ('U' == evtHandler.getEvent().getType())
									&& handleForceExitBefore(evtHandler.getEvent(), rtEvt)) {
								preExitTask = true;
							} // if
							// When the handler's event differs from the incoming one, a new event
							// built from both replaces the top of the rtEvents stack, so action
							// expressions see the handler's event. The incoming event is kept in
							// oldRtEvt so it can be put back.
							if (!rtEvt.equals(evtHandler.getEvent())) {
								// When a system event carries the keyboard item the client manager
								// currently holds, the GUI's pending event is reset, so the key is
								// not acted on again.
								if (rtEvt.getType() == 'S') {
									kbdItm = clientManager.getCurrKbdItm();
									if (kbdItm != null && kbdItm.equals(rtEvt.getKbdItm())) {
										guiManager.setMagicEvent(null);
									}
								} // if
								// The server event was changed by the user event
								oldRtEvt = rtEvt;
								rtEvt = new RunTimeEvent(evtHandler.getEvent(), rtEvt);
								rtEvtChanged = true;
								popRtEvent();
								pushRtEvent(rtEvt);
							} else {
								rtEvtChanged = false;
							} // if
							// The task's in-record-suffix flag is raised only around the handler
							// call for RECORD_SUFFIX events, and lowered right after it.
							if (rtEvt.getType() == 'I' && rtEvt.getInternalCode() == RECORD_SUFFIX) {
								rtEvt.getTask().setInRecordSuffix(true);
							}
							retVals = evtHandler.execute(rtEvt);
							if (rtEvt.getType() == 'I' && rtEvt.getInternalCode() == RECORD_SUFFIX) {
								rtEvt.getTask().setInRecordSuffix(false);
							}
							propagate = retVals.propagate;
							// A disabled handler leaves the chain on the original event: the
							// replacement is undone on both the local variable and the rtEvents
							// stack, and the next lookup advances on the original event.
							if (!retVals.enabled) {
								if (rtEvtChanged) {
									// restore event ...
									rtEvt = oldRtEvt;
									oldRtEvt = null;
									rtEvtChanged = false;

									popRtEvent();
									pushRtEvent(rtEvt);
								} // if
							} // if

							// When the handler asked the task to end, endTask runs at once. If it
							// reports that the task ended, the loop, commonHandler and
							// commonHandlerAfter are all skipped.
							if (task.getExecEndTask()) {
								execEnd = task.endTask(true, false);
								if (execEnd)
									break; // No wayback, We don't arrive trans prefix.
							}

							// A record prefix handler that stopped execution does not end the
							// chain; the stop is cleared and the next handler is looked up.
							if ((rtEvt.getType() == ('I')) && (rtEvt.getInternalCode() == RECORD_PREFIX) && stopExecution()) {
								setStopExecution(false);
							}
						} finally {
							// Restores the saved context even when the handler throws, so a
							// failing handler leaves no task pointing at the wrong context.
							evtHandler.getTask().setContextTask(taskContext);
						} // try
						if (!propagate) {
							break;
						} // if
						// After a replacement, the next handler is looked up for the new event;
						// otherwise the position simply advances.
						if (rtEvtChanged) {
							evtHandler = evtHandlerPosition.getNext(rtEvt);
						} else {
							evtHandler = evtHandlerPosition.getNext();
						}

						// Flow trace
						if (evtHandler != null) {
							// Each further handler in the chain adds one item-event entry to the
							// flow monitor, at the event's break level.
							flowMonitor.addTaskEvent(rtEvt.getBrkLevel(true), FLOW_ITEM_EVENT);
						} // if
					} // while
					// common server handling
					if (propagate && !execEnd) {
						// The built-in action runs only when the last handler left propagation on
						// and the task was not ended during the chain.
						commonHandler(rtEvt);
					} // if
				} // if

				// must be event - common server handling after
				if (!execEnd) {
					// Runs even when commonHandlerBefore vetoed, so a suffix that was stopped can
					// still restore the user's position.
					commonHandlerAfter(rtEvt, rcBefore);
				}

				// Force-exit completion happens only when this event started it; the flag is then
				// cleared so the next user event may start another.
				if (preExitTask && bHandlingForceExit) {
					// Do the task- forceExit thing.
					handleForceExitAfter(rtEvt);
					bHandlingForceExit = false;
				} // if
			} finally {
				popRtEvent();
			}

			//BrowserClient writes html inserted by user to the screen using document.write(...).
			//The screen finishes to load before HTML insertion by user.
			//If we use onLoad event of body, then the HTML insert mechanism will not work.
			//We execute HTML insert events at the time client manager stops executing
			guiManager.execJSqueue();
		}

		/*
		This method forces exit after a given event.
		The given event may be a user event or a server event.
		*/
		private bool handleForceExitBefore(Event handlerEvt, RunTimeEvent rtEvt) {
			// Carries out the exits a user event's force-exit setting asks for, before its handler
			// runs. '\0', FORCE_EXIT_NONE and non-immediate events return false with no side
			// effect; every other case sets bHandlingForceExit and returns true.
			char forceExit = handlerEvt.userEvt.forceExit();
			Control curCtrl;
			Task curTask;
			bool isNewRec = false;
			int prevId = 0;

			switch (forceExit) {
				case '\0':
				case FORCE_EXIT_NONE:
					return (false);
				default :
					if (!rtEvt.isImmediate()) {
						return (false);
					} // if
					break;
			} // switch

			bHandlingForceExit = true;
			curTask = rtEvt.getTask();

			// Remembers whether the current record is a new insert, so a stopped record suffix
			// below can restart that same record in insert mode.
			Record rec = curTask.getDataView().getCurrRec();
			if (rec != null && rec.getMode() == REC_MODE_INSERT && rec.isNewRec()) {
				isNewRec = true;
				prevId = rec.getId();
			} // if

			// FORCE_EXIT_CONTROL and FORCE_EXIT_RECORD both leave the parked control first;
			// FORCE_EXIT_EDITING keeps the task parked on it.
			if ((forceExit != FORCE_EXIT_NONE) && (forceExit != FORCE_EXIT_EDITING) && (curTask.getLevel() == LEVEL_CONTROL)) {
				curCtrl = curTask.getLastParkedCtrl();
				handleInternalEvent(curCtrl, CONTROL_SUFFIX);
			} // if
			// For FORCE_EXIT_RECORD at record level, the record suffix runs. If it succeeds in
			// mode 'C', the task switches to 'M'.
			if ((forceExit == FORCE_EXIT_RECORD) && (curTask.getLevel() == LEVEL_RECORD)) { // Task's record exists.
				handleInternalEvent(curTask, RECORD_SUFFIX);
				if (curTask.getMode() == 'C' && !bStopExecution) {
					curTask.setProp(PROP_TASK_MODE, 'M');
				}

				// After a stopped suffix the record is still current. If it is the same new record
				// (same id) and the task is in mode 'C', its mode is cleared and it restarts in
				// insert mode.
				Record newRec = curTask.getDataView().getCurrRec();
				if (newRec != null && bStopExecution) {
					if (isNewRec && prevId == newRec.getId() && curTask.getMode() == 'C') {
						newRec.clearMode();
						newRec.restart(REC_MODE_INSERT);
					} // if
				} // if
			} // if
			// FORCE_EXIT_EDITING keeps what the user typed without leaving the control. When the
			// control was modified and its text passes validCtrlValue, the field receives the
			// parsed value and starts its recompute.
			if (forceExit == FORCE_EXIT_EDITING) {
				Control tmpCtrl = rtEvt.getCtrl();
				if (tmpCtrl != null) {
					if (tmpCtrl.getField() != null) {
						if (tmpCtrl.modifiedByUser()) {
							String value_ = guiManager.getCtrlVal(tmpCtrl);
							if (validCtrlValue(value_, tmpCtrl, true)) {
								ValidationDetails vd = tmpCtrl.buildPicture(tmpCtrl.getValue(), value_);
								vd.evaluate();
								tmpCtrl.getField().setValueAndStartRcmp(tmpCtrl.getMgValue(value_, curTask.getCompIdx()), vd.getIsNull(), true, false);
							}
						}
					}
				}
			} // if
			return (true);
		}

		/*
		This method handles spreaded force exit.
		*/
		private void handleForceExitAfter(RunTimeEvent rtEvt) {
			// Re-enters what handleForceExitBefore left. The record prefix runs if the task is
			// back at transaction level, the control prefix runs on the event's control, and for
			// FORCE_EXIT_EDITING the field display is refreshed. The code is read from
			// rtEvt.userEvt, which must be set on the event passed in.
			Control tmpCtrl;
			Task tmpTask;
			char forceExit = rtEvt.userEvt.forceExit();

			tmpTask = rtEvt.getTask();
			if (tmpTask.getLevel() == LEVEL_TRANSACTION) {
				handleInternalEvent(tmpTask, RECORD_PREFIX);
			}
			tmpCtrl = rtEvt.getCtrl();
			if (tmpCtrl != null) {
				handleInternalEvent(tmpCtrl, CONTROL_PREFIX);
			}
			if (forceExit == FORCE_EXIT_EDITING) {
				tmpCtrl = rtEvt.getCtrl();
				if (tmpCtrl != null) {
					if (tmpCtrl.getField() != null) {
						tmpCtrl.getField().updateDisplay();
					}
				}
			}
		}

		/*
			This method handles predefined events.
		*/
		protected internal virtual void handleEvents(HandlersTable handlersTab, RunTimeEvent rtEvt) {
			// Runs every handler in the table that matches the event, specifically or
			// non-specifically; for events of type 'E', every handler runs. Unlike handleEvent
			// there are no common before and after phases, no propagation check and no use of the
			// handlers' return values.
			EventHandler handler_;

			try {
				// For action expressions
				pushRtEvent(rtEvt);
				for (int i = 0; i < handlersTab.getSize(); i++) {
					handler_ = handlersTab.getHandler(i);
					if ((rtEvt.getType() == 'E') || (handler_.isSpecificHandlerOf(rtEvt) || handler_.isNonSpecificHandlerOf(rtEvt))) {
						handler_.execute(rtEvt);
					}
				} // for
			} finally {
				popRtEvent();
			}
		}

		/// <summary>
		/// Does the checks and level changes that must happen before user handlers see an internal
		/// event, and returns false to veto it. Non-internal events pass with true unless execution
		/// is stopped or the task is aborting.
		/// </summary>
		private bool commonHandlerBefore(RunTimeEvent evt) {
			Task task = evt.getTask();
			MGData tmpMGD;
			Form tmpForm;
			int line;
			Control ctrl, tmpCtrl;
			DataView tmpDataView;
			Record tmpRec, oldRec;
			String sAttribVal;
			int internalCode;
			int curRow = Int32.MinValue;
			int oldWinNum = Int32.MinValue;
			RunTimeEvent runTimEvt;
			Property prop;
			XMLparser xmlParser;
			char oldMode;
			int oldRecId;
			bool forceSuffix, forceDelete, selection;
			Control verifyCtrl;
			bool moved;
			int oldflowMode;
			int ctrlFieldId, nextFieldId;
			Control nextParkedCtrl, ctrlParent;
			Field tmpField;

			// A vetoed event still reaches commonHandlerAfter, whose cases check rcBefore before
			// doing their work.
			if (bStopExecution || task.isAborting()) {
				return false;
			} // if

			//------ USER TRIGGERS BEFORE ------
			if ((evt.getType() == 'I')) {
				// Values shared by the cases below. ctrl is the event's control and may be null
				// for task-level events.
				tmpMGD = task.getMGData();
				tmpForm = task.getForm();
				line = evt.getLineInTable();
				ctrl = evt.getCtrl();
				tmpMGD.getServerCmdsTab();
				tmpDataView = task.getDataView();
				tmpRec = tmpDataView.getCurrRec();
				internalCode = evt.getInternalCode();
				// The last focused control is read between beforeGUICommands and afterGUICommands;
				// the finally restores the saved window number even if the read throws.
				try {
					oldWinNum = guiManager.beforeGUICommands(task);
					tmpCtrl = clientManager.getLastFocusedControl();
				} finally {
					guiManager.afterGUICommands(oldWinNum);
				}
				switch (internalCode) {
					case HYPERLINK_CLICK :
					case BUTTON_PRESS :
					case BUTTON_CLICK :
						// A hyperlink control with a change-notify property refreshes that
						// property, opens its URL in a new browser window and resets the GUI's
						// pending event.
						if (internalCode == HYPERLINK_CLICK && ctrl.getType() == 'H' && ctrl.getProp(PROP_CHANGE_NOTIFY) != null) {
							ctrl.getProp(PROP_CHANGE_NOTIFY).refreshDisplay(true, Int32.MinValue);
							guiManager.openNewBrowserWindowURLctrl(ctrl);
							guiManager.setMagicEvent(null);
						}
						// A button's runtime event is built once from its PROP_BUTTON_EVENT XML
						// and cached on the control. The XML parser points at the property text
						// only while fillData reads it, then is reset. A cached type 'N' means the
						// button queues nothing; any other cached event is queued again on each
						// press.
						if (ctrl.getType() == 'B') {
							if (ctrl.isRtEvtNull()) {
								runTimEvt = new RunTimeEvent(task);
								runTimEvt.setCtrl(ctrl);
								prop = ctrl.getProp(PROP_BUTTON_EVENT);
								if (prop != null) {
									xmlParser = clientManager.getXMLParser();
									xmlParser.setXMLdata(prop.getValue());
									xmlParser.setCurrIndex(0);
									runTimEvt.fillData(task);
									xmlParser.setXMLdata(null);
									xmlParser.setCurrIndex(0);
								} else {
									runTimEvt.setType('N');
								}
								ctrl.setRtEvt(runTimEvt);
							}
							runTimEvt = ctrl.getRtEvt();
							if ('N'.CompareTo(runTimEvt.getType()) == 0) {
								break;
							}
							runTimEvt.setArgList(null);
							runTimEvt.setPublicName();
							addToTail(runTimEvt);
						}
						break;
					case CANCEL_RECORD :
						guiManager.writeToStatus("");
						break ;
					case ZOOM :
						// When selectProg starts a select program, the zoom is vetoed and no user
						// handler sees it.
						if (selectProg(ctrl, false)) {
							return false;
						}
						break ;
					// Sets transaction level and vetoes, so handleEvent skips the handler chain
					// and commonHandler for this event.
					case TASK_PREFIX :
						task.setLevel(LEVEL_TRANSACTION);
						return false;
					case TASK_SUFFIX :
						task.setLevel(LEVEL_TRANSACTION);
						break ;
					#region RECORD_PREFIX
					case RECORD_PREFIX :
						// A task that has not started vetoes its record prefix.
						task.setAfterRetry(false);
						if (!task.isStarted()) {
							return false;
						}
						if (tmpForm != null && tmpForm.getTableSize() > Int32.MinValue && line > Int32.MinValue) {
							// look for the nearest existing line
							while (!tmpDataView.recExists(tmpDataView.getTopRecIdx() + line) && line > 0) {
								line--;
							}
							if (line >= 0) {
								oldRec = tmpDataView.getCurrRec();
								oldMode = task.getMode();
								oldRecId = oldRec != null ? oldRec.getId() : Int32.MinValue;
								// Moving the current row may throw RecordOutOfDataViewException
								// when the move fails. If stop is set at that point, the prefix is
								// abandoned and the user is put back on the old row.
								try {
									curRow = tmpForm.getCurrRow();
									tmpForm.setCurrRow(line, true, false);
									if (oldRec != null && !tmpDataView.recExistsById(oldRec.getId())) {
										tmpForm.refreshDisplay('T');
										tmpForm.refreshDisplay('C');
									}
									tmpRec = tmpDataView.getCurrRec();
								} catch (RecordOutOfDataViewException) {
									// Restores the old row, one row up when the task was in mode
									// 'C' and the old record no longer exists. It then redraws,
									// re-invokes the last parked control with stop briefly
									// cleared, and vetoes with stop left set. Without a stop, only
									// a beep follows and the prefix continues.
									if (bStopExecution) {
										if (oldMode == 'C' && curRow > 0 && !tmpDataView.recExistsById(oldRecId)) {
											tmpForm.restoreOldCurrRow(curRow - 1);
										} else {
											tmpForm.restoreOldCurrRow(curRow);
										}
										tmpForm.refreshDisplay('F');
										setStopExecution(false);
										tmpCtrl = task.getLastParkedCtrl();
										tmpCtrl.invoke();
										setStopExecution(true);
										return false;
									}
									guiManager.beep();
								}
							} else {
								throw new System.ApplicationException("in EventsManager.commonHandlerBefore(): invalid line number: " + line);
							}
						}
						if (tmpRec == null) {
							throw new System.ApplicationException("in EventsManager.commonHandlerBefore(): no current record available !");
						}
						// An end condition that is true before the record is entered ends the task
						// instead.
						if (task.evalEndCond(ConstInterface.END_COND_EVAL_BEFORE)) {
							task.endTask(true, false);
							return false;
						}
						if (tmpForm != null) {
							tmpForm.refreshDisplay('C');
						}
						// The record is entered only from transaction level. At record or control
						// level the prefix is vetoed, so a repeated prefix changes nothing.
						if (task.getLevel() != LEVEL_TRANSACTION) {
							return false;
						}
						clientManager.writeDevToLog("RECORD PREFIX: " + task.queryTaskPath());
						// The data view saves its original state and, when the task asks for it,
						// recomputes sub-forms before the level becomes LEVEL_RECORD and the user
						// handlers run.
						tmpDataView.saveOriginal();
						if (task.checkRefreshSubTasks()) {
							tmpDataView.computeSubForms();
						}
						task.setLevel(LEVEL_RECORD);
						flowMonitor.addTaskFlowRec(RECORD_PREFIX, FLOW_REC_START);
						break ;
					#endregion
					#region RECORD_SUFFIX
					// Decides whether leaving the record needs suffix work, returning false when
					// it does not. No current record vetoes the suffix at once.
					case RECORD_SUFFIX :
						forceSuffix = false;
						forceDelete = false;
						if (tmpRec == null) {
							return false;
						}
						// A modified record already in delete mode while the task is in mode 'D'
						// skips every check below, so the delete goes through.
						if (tmpRec.modified() && tmpRec.getMode() == REC_MODE_DELETE && task.getMode() == 'D') {
							return true;
						}
						// At transaction level there is no record to leave, unless a forced delete
						// is under way.
						if (task.getLevel() == LEVEL_TRANSACTION && !evt.inForceDel()) {
							return false;
						}
						// The parked control is left first, moving forward. The in-suffix flag
						// makes that control's verify handler run only when the record was
						// modified; a stop there vetoes the record suffix.
						if (task.getLevel() == LEVEL_CONTROL) {
							task.setInRecordSuffix(true);
							task.setDirection(FLOW_FORWARD);
							handleInternalEvent(task.getLastParkedCtrl(), CONTROL_SUFFIX);
							task.setDirection(0);
							task.setInRecordSuffix(false);
							if (bStopExecution) {
								return false;
							}
						}
						// With PROP_FORCE_DELETE on, and neither the record in delete mode nor the
						// task in mode 'C', the suffix becomes a DELETE_RECORD on the event
						// control or else the form's first control. This suffix is then marked
						// in-force-del and vetoed, so commonHandlerAfter skips its completion.
						forceDelete = task.checkProp(PROP_FORCE_DELETE, false);
						if (forceDelete && tmpRec.getMode() != REC_MODE_DELETE && task.getMode() != 'C') {
							if (ctrl == null) {
								handleRecSuffixWithForceDel(task.getForm().getCtrl(0));
							} else {
								handleRecSuffixWithForceDel(ctrl);
							}
							evt.setInForceDel();
							return false;
						}
						// Slave tasks leave their records before this one; a stop from any of them
						// vetoes the suffix.
						task.handleEventOnSlaveTasks(RECORD_SUFFIX);
						if (bStopExecution) {
							return false;
						}
						clientManager.writeDevToLog("RECORD SUFFIX: " + task.queryTaskPath());
						// With no destination, verify handlers run from the event control's field
						// to the last field of the table.
						if (tmpRec.modified()) {
							executeVerifyHandlers(task, ctrl, null);
							if (bStopExecution) {
								return false;
							}
						}
						task.setCurrVerifyCtrl(null);
						task.setLevel(LEVEL_TRANSACTION);
						forceSuffix = task.checkProp(PROP_FORCE_SUFFIX, false);
						selection = task.checkProp(PROP_SELECTION, false);
						// In mode 'E', an unmodified record without force-suffix or selection
						// needs no suffix.
						if (task.getMode() == 'E' && !forceSuffix && !tmpRec.modified() && !selection) {
							return false;
						}
						// In any mode, an unmodified record is skipped unless force-suffix is set,
						// a selection task is selecting, or the record is in delete mode. A
						// delete-mode record goes on to the handlers.
						if (!tmpRec.modified() && !forceSuffix && (!selection || !task.inSelect())) {
							if (tmpRec.getMode() != REC_MODE_DELETE) {
								return false;
							}
							break ;
						}
						// Outside mode 'D', a modified record needs the user's confirmation when
						// PROP_CONFIRM_UPDATE is set; declining sets stop.
						if (task.getMode() != 'D' && tmpRec.modified() && !updateConfirmed(task)) {
							return false;
						}
						break ;
					#endregion
					#region CONTROL_PREFIX
					// Parking on a control first enters the record if the task is still at
					// transaction level. It then leaves the focused control when that control's
					// task is at control level.
					case CONTROL_PREFIX :
						if (task.getLevel() == LEVEL_TRANSACTION) {
							handleInternalEvent(task, RECORD_PREFIX);
							if (bStopExecution) {
								return false;
							}
						}
						if (tmpCtrl != null && tmpCtrl.getTask().getLevel() == LEVEL_CONTROL) {
							// Parking on the control already focused vetoes the prefix. A stop
							// while leaving the old control also vetoes it, and controls of type
							// 'R' or 'C' get their previous value back and are redrawn.
							if (ctrl != tmpCtrl) {
								handleInternalEvent(tmpCtrl, CONTROL_SUFFIX);
								if (bStopExecution) {
									if (ctrl.getType() == 'R' || ctrl.getType() == 'C') {
										ctrl.resetPrevVal();
										ctrl.refreshDisplay();
									}
									return false;
								}
							} else {
								// already parked on this control
								return false;
							}
						}
						// A control that cannot take focus is never entered. Focus goes to the
						// task's first control when none is focused, or back to the focused
						// control. If invoking it fails, the form moves to the next control in the
						// row, and an exception with the MSG_CANT_PARK message is thrown if even
						// that fails.
						if (!ctrl.isParkable()) {
							if (tmpCtrl == null) {
								task.moveToFirstCtrl();
							} else if (!tmpCtrl.invoke()) {
								moved = tmpForm.moveInRow('N');
								if (!moved) {
									throw new System.ApplicationException(clientManager.getMessageString(MSG_CANT_PARK));
								}
							}
							return false;
						}
						// Verify handlers between the last verified control and this one run
						// first, so jumping over controls still verifies the skipped ones; a stop
						// vetoes parking.
						verifyCtrl = ctrl.getTask().getCurrVerifyCtrl();
						if (verifyCtrl != ctrl) {
							executeVerifyHandlers(ctrl.getTask(), verifyCtrl, ctrl);
							task.setRecordSpinning(false);
							if (bStopExecution) {
								return false;
							}
						}
						// The keystroke and modified flags are reset on parking, so validCtrlValue
						// later sees only changes made while parked here.
						task.setLevel(LEVEL_CONTROL);
						ctrl.setStyle(false, false);
						ctrl.setKeyStrokeOn(false);
						ctrl.setModifiedByUser(false);
						task.setLastParkedCtrl(ctrl);
						break ;
					#endregion
					#region CONTROL_SUFFIX
					// Leaving a control requires a control event at control level. The displayed
					// text is validated under FLOW_FORMULA, and a failed validation sets stop and
					// vetoes, so the level stays LEVEL_CONTROL.
					case CONTROL_SUFFIX :
						oldflowMode = task.getFlowMode();
						if (ctrl == null) {
							return false;
						}
						if (task.getLevel() != LEVEL_CONTROL) {
							return false;
						}
						// get the value
						sAttribVal = guiManager.getCtrlVal(ctrl);
						task.setFlowMode(FLOW_FORMULA);
						if (!validCtrlValue(sAttribVal, ctrl, true)) {
							setStopExecution(true);
							return false;
						} else {
							guiManager.writeToStatus("");
						}
						// Stopping the user verify handler if not needed.
						// if the control has verify handler and the value was
						// changed or special conditions that require activation of verify.
						if (ctrl.hasVerifyHandler()) {
							// && binds tighter than ||. Verify runs on a plain leave, or when the
							// record was modified during a record suffix or a line creation. For
							// example, inRecordSuffix true with an unmodified record skips verify.
							if (!task.getInRecordSuffix() && !task.getInCreateLine() || tmpRec.modified()) {
								// The verify direction is worked out toward the next parked
								// control. In the same task, field ids are compared: leaving field
								// 5 for field 2 gives FLOW_BACK, and 2 to 5 gives forward. For
								// another task, the previous links are searched first, then the
								// next links, and if neither reaches it the direction is not set.
								ctrlFieldId = ctrl.getField().getId();
								nextParkedCtrl = clientManager.getNextParkedCtrl();
								if (nextParkedCtrl != null) {
									if (nextParkedCtrl.getTask() == ctrl.getTask()) {
										tmpField = nextParkedCtrl.getField();
										if (tmpField != null) {
											nextFieldId = tmpField.getId();
											if (ctrlFieldId > nextFieldId) {
												task.setDirection(Task.FLOW_BACK);
											} else {
												task.setDirection(FLOW_FORWARD);
											}
										}
									} else {
										ctrlParent = ctrl.getPrevCtrl();
										while (ctrlParent != nextParkedCtrl && ctrlParent != null) {
											ctrlParent = ctrlParent.getPrevCtrl();
										}
										if (ctrlParent == nextParkedCtrl) {
											task.setDirection(Task.FLOW_BACK);
										} else {
											ctrlParent = ctrl.getNextCtrl();
											while (ctrlParent != nextParkedCtrl && ctrlParent != null) {
												ctrlParent = ctrlParent.getNextCtrl();
											}
											if (ctrlParent == nextParkedCtrl) {
												task.setDirection(FLOW_FORWARD);
											}
										}
									}
								}
								handleInternalEvent(ctrl, VERIFY);
								// Restore flow and direction
								task.setDirection(0);
								task.setFlowMode(oldflowMode);
								if (stopExecution()) {
									return false;
								}
							}
						}
						// This control becomes the last verified one, which the next
						// CONTROL_PREFIX uses as the start of its verify sweep.
						task.setCurrVerifyCtrl(ctrl);
						ctrl.setStyle(true, false);
						break ;
					#endregion
				} // switch
			}
			return true;
		}

		/// <summary>
		/// Performs the built-in action for an event that the user handlers let propagate, or that
		/// handleInternalEvent sends directly. Internal non-immediate events map to form moves,
		/// record operations or server commands. Events of type 'S' translate keys into internal
		/// events that are handled as nested events.
		/// </summary>
		private void commonHandler(RunTimeEvent evt) {
			Task task = evt.getTask();
			MGData tmpMGD;
			Form tmpForm = task.getForm();
			Control ctrl = evt.getCtrl();
			CommandsTable serverCmdsTab;
			Command cmd = null;
			DataView tmpDataView;
			Record tmpRec, recAfter;
			int internalCode;
			char mode;
			KeyboardItem kbdItm;
			RunTimeEvent altEvt;
			bool doSuffix = true;
			// A stopped chain gets no built-in action at all.
			if (bStopExecution) {
				return;
			}

			/*
				A new runtime event is created to replace the user event in order to
				handle every user event in the same way. Note that the current event
				will be replace with another one, so the flow will go through server event path.
			*/
			if (evt.getType() == 'U') {
				// The replacement event is the one pushed on rtEvents and used below; the caller's
				// event object is left unchanged.
				evt = new RunTimeEvent(evt.getUserEvent(), evt);
			}

			try {
				pushRtEvent(evt);
				//------ COMMON HANDLING BEFORE ------
				if (evt.getType() == ('I') && (!evt.isImmediate())) {
					// Immediate internal events get no built-in action here; only non-immediate
					// ones reach this switch.
					tmpMGD = task.getMGData();
					serverCmdsTab = tmpMGD.getServerCmdsTab();
					cmd = null;
					tmpDataView = task.getDataView();
					tmpRec = tmpDataView.getCurrRec();
					internalCode = evt.getInternalCode();
					//----- Server Handler -----
					switch (internalCode) {
						// Ends the task, passing whether the event's exit may be reversed.
						case EXIT_SYSTEM :
						case EXIT :
							task.endTask(evt.reversibleExit(), false);
							break ;
						// Each navigation code maps to one move call with fixed character
						// arguments; every such case is a no-op for a task without a form.
						case NEXT_ROW :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('R', 'N');
							break ;
						case PREV_ROW :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('R', 'P');
							break ;
						case NEXT_PAGE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('P', 'N');
							break ;
						case PREV_PAGE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('P', 'P');
							break ;
						case START_PAGE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('P', 'B');
							break ;
						case END_PAGE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('P', 'E');
							break ;
						case TOP :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('T', 'B');
							break ;
						case END :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInView('T', 'E');
							break ;
						case START_FIELD :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInField('B');
							break ;
						case END_FIELD :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInField('E');
							break ;
						case START_LINE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInRow('B');
							break ;
						case END_LINE :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInRow('E');
							break ;
						case TAB :
							if (tmpForm == null) {
								break ;
							}
							tmpForm.moveInField('N');
							break ;
						case NEXT_FIELD :
							if (tmpForm == null) {
								break ;
							}
							// Flow mode and direction are set only around the move, so anything
							// the move runs sees a physical step in that direction; both are reset
							// to 0 afterwards.
							task.setFlowMode(FLOW_PHYSICAL);
							task.setDirection(FLOW_FORWARD);
							tmpForm.moveInRow('N');
							task.setFlowMode(0);
							task.setDirection(0);
							break ;
						case PREV_FIELD :
							if (tmpForm == null) {
								break ;
							}
							task.setFlowMode(FLOW_PHYSICAL);
							task.setDirection(Task.FLOW_BACK);
							tmpForm.moveInRow('P');
							task.setFlowMode(0);
							task.setDirection(0);
							break ;
						// Ditto only works in task mode 'C'. It then moves to the next field even
						// when the task has no form.
						case DITTO :
							if (task.getMode() != 'C') {
								break ;
							}
							if (tmpForm != null) {
								tmpForm.ditto();
							}
							handleInternalEvent(task, NEXT_FIELD);
							break ;
						// The help URL comes from the control, or else from its form. Its text is
						// parsed as an integer index for getHelpItem, so a non-numeric value makes
						// int.Parse throw FormatException.
						case HELP_REQUEST :
							String helpUrl = getHelpUrl(ctrl);
							if (helpUrl == null)
								break;
							String helpItem = task.getHelpItem(int.Parse(helpUrl));
							guiManager.showHelp(helpItem);
							break ;
						// Deleting needs task mode 'M' and a main table. A forced delete bypasses
						// PROP_ALLOW_DELETE and the confirmation.
						case DELETE_RECORD :
							if (task.getMode() != 'M' || !tmpDataView.hasMainTable()) {
								return;
							}
							bool bForceDel = evt.inForceDel();

							if (!task.checkProp(PROP_ALLOW_DELETE, true) && !bForceDel) {
								break ;
							}
							// The parked control is left first, which validates and stores its
							// value; a stop there cancels the delete.
							Control lastParkedCtrl = task.getLastParkedCtrl();
							handleInternalEvent(lastParkedCtrl, CONTROL_SUFFIX);
							if (stopExecution()) {
								break ;
							}
							if (!bForceDel) {
								// If the user declines, the control is re-entered and the record
								// is left untouched.
								if (task.mustConfirmInDeleteMode() || task.checkProp(PROP_CONFIRM_UPDATE, false)) {
									bool confirmed = guiManager.confirm(13); // Task record deletion confirmation,
									guiManager.setMagicEvent(null); // Reset event
									if (!confirmed) {
										handleInternalEvent(lastParkedCtrl, CONTROL_PREFIX);
										return;
									}
								}
							}
							// The record's previous mode is kept in mode and replaced by delete
							// mode. A record that was in insert mode is also flagged not to be
							// sent to the server.
							mode = tmpRec.getMode();
							tmpRec.clearMode();
							tmpRec.setMode(REC_MODE_DELETE);
							if (mode == REC_MODE_INSERT) {
								tmpRec.setSendToServer(false);
							}
							if (tmpRec.modified()) {
								// second delete attempt (after propagated confirmations), if we
								// used to be in modify mode
								task.setProp(PROP_TASK_MODE, 'M'); // In case suffix trigger changed mode
								handleInternalEvent(task, RECORD_SUFFIX);
								// If the suffix stopped, the record is put back in the modified
								// set when its send flag had been turned off, its old mode is
								// restored, and the record is re-entered with stop briefly
								// cleared. Stop ends set, so the caller's chain ends too.
								if (bStopExecution) {
									if (!tmpRec.sendToServer()) {
										tmpDataView.addCurrToModified();
										tmpRec.setSendToServer(true);
									} // protect record for sending 'C'-oper to server
									tmpRec.clearMode();
									tmpRec.setMode(mode);
									setStopExecution(false);
									handleInternalEvent(task, RECORD_PREFIX);
									setStopExecution(true);
									return;
								}
							} // if
							// force task record status to delete only on second attempt - after user confirmations
							task.setProp(PROP_TASK_MODE, 'D'); // In case record suffix trigger changed mode
							// The same rollback as above follows a stop in this second suffix,
							// with task mode also put back to 'M'.
							handleInternalEvent(task, RECORD_SUFFIX);
							if (bStopExecution) {
								if (!tmpRec.sendToServer()) {
									tmpDataView.addCurrToModified();
									tmpRec.setSendToServer(true);
								} // protect record for sending 'C'-oper to server
								tmpRec.clearMode();
								tmpRec.setMode(mode);
								setStopExecution(false);
								task.setProp(PROP_TASK_MODE, 'M');
								handleInternalEvent(task, RECORD_PREFIX);
								setStopExecution(true);
								return;
							}

							// record added - blow out the record
							if (mode == REC_MODE_INSERT) {
								tmpRec.clearMode();
								tmpRec.setMode(mode);
							}

							// Insure the current record is set before deleting it, otherwise when propagating to the main
							// program the wrong record may be deleted. 
							recAfter = tmpDataView.getCurrRec();
							try {
								if (tmpRec != recAfter) {
									tmpDataView.setCurrRec(tmpRec.getId(), false);
								}
								delCurrRec(task, bForceDel);
							} finally {
								// restore the current record after the delete of record that is not current.
								if (tmpRec != recAfter) {
									tmpDataView.setCurrRec(recAfter.getId(), false);

									// If, after a delete of a record that was not current, a
									// single record remains, the task switches to mode 'C'.
									if (tmpDataView.getSize() == 1) {
										task.setProp(PROP_TASK_MODE, 'C');
									}
								}
							}

							if (tmpForm == null) {
								break;
							}
							tmpForm.moveInField('B');
							break ;
						// Adding is refused while aborting, without a main table or while another
						// add is running. The in-create-line flag blocks re-entry from nested
						// events and is cleared in the finally on every early return.
						case ADD_RECORD :
							if (task.isAborting() || !tmpDataView.hasMainTable() || task.getInCreateLine()) {
								return;
							}
							task.setInCreateLine(true);
							try {
								// A new line needs a task mode other than 'E' and
								// PROP_ALLOW_CREATE. When the task's original mode was 'M', the
								// environment must also allow creation in modify mode.
								if ((task.getMode() != 'E') && (task.checkProp(PROP_ALLOW_CREATE, true))) {
									if (task.getOriginalTaskMode() != 'M' || clientManager.getEnvironment().allowCreateInModifyMode(task.getCompIdx())) {
										// Conclude record modification (if record is changed by user)
										if (task.getLevel() == LEVEL_CONTROL) {
											task.setDirection(FLOW_FORWARD);
											handleInternalEvent(task.getLastParkedCtrl(), CONTROL_SUFFIX);
											task.setDirection(0);

											// otherwise we add line without conclude the last one.
											if (stopExecution()) {
												return;
											} // conclude aborted
										} // if level()
										// In mode 'C' with an untouched current record, a line is
										// added only when force-suffix is set, and the suffix runs
										// here. Otherwise the user is put back on the parked
										// control and nothing is added.
										if (task.getMode() == 'C' && tmpRec != null && !tmpRec.modified()) {
											if (task.checkProp(PROP_FORCE_SUFFIX, false)) {
												doSuffix = false;
												handleInternalEvent(task, RECORD_SUFFIX);
												if (stopExecution()) {
													return;
												}
											} else {
												if (task.getLevel() == LEVEL_RECORD) {
													handleInternalEvent(task.getLastParkedCtrl(), CONTROL_PREFIX);
												} // if
												return;
											} // if
										} // if
										// At record level the suffix runs here, and doSuffix false
										// is passed to addRec. For example, in mode 'M' at record
										// level the order is: suffix, addRec(false), record
										// prefix, then a move to the start of the row.
										if (task.getLevel() == LEVEL_RECORD) {
											doSuffix = false;
											handleInternalEvent(task, RECORD_SUFFIX);
											if (stopExecution()) {
												return;
											} // if
										} // if

										if (tmpForm != null) {
											tmpForm.addRec(doSuffix);
										}
										if (!stopExecution()) {
											handleInternalEvent(task, RECORD_PREFIX);
											if (!stopExecution() && tmpForm != null) {
												tmpForm.moveInRow('B');
											} // if
										} // if
									} // if - full environment allows add in modify mode
								} // if
							} finally {
								task.setInCreateLine(false);
							}
							break ;
						// Nothing is undone in mode 'E' or when the record is marked updated.
						case CANCEL_RECORD :
							mode = task.getMode();
							if (mode == 'E' || tmpRec.updated()) {
								break ;
							}

							// user question before cancel really executed
							if (task.checkProp(PROP_CONFIRM_CANCEL, false)) {
								if (!guiManager.confirm(CONFIRM_CANCEL)) {
									// Undo change confirmation,
									guiManager.setMagicEvent(null); // Reset event
									break ;
								}
								guiManager.setMagicEvent(null);
							}
							// Record the undo operation, so the server can
							// execute the original context mode and also the client
							if (task.transactionFailed(COMMIT_PREFIX)) {
								handleInternalEvent(ctrl, ROLLBACK);
							}
							if (ctrl != null) {
								ctrl.setStyle(true, false);
							}
							// In mode 'C' the previous current record is restored as it is; in
							// other modes the previous-record slot is first filled with a replica
							// of the current record. The edit is then cancelled, and the task
							// drops to transaction level.
							if (tmpForm != null) {
								if (mode == 'C') {
									tmpDataView.setPrevCurrRec();
								} else {
									tmpDataView.setPrevCurrRec(tmpDataView.getCurrRec().replicate());
								}
								if (task.getLastParkedCtrl() != null) {
									task.getLastParkedCtrl().resetPrevVal();
								}
								tmpForm.cancelEdit();
								task.setLevel(LEVEL_TRANSACTION);
							}
							// A quit cancel, raised for TASK_ABORT, stops after the undo.
							// Otherwise the record is re-entered and focus goes to the task's
							// first control.
							if (evt.isQuit()) {
								break ;
							}
							handleInternalEvent(task, RECORD_PREFIX);
							task.setCurrVerifyCtrl(null);
							task.moveToFirstCtrl();
							break ;
						// The record is left, then the change is sent to the server as an event
						// command before focus moves to the first control.
						case CHANGE_ADD_MODE :
							if (!task.checkProp(PROP_ALLOW_CREATE, true)) {
								break ;
							}
							handleInternalEvent(task, RECORD_SUFFIX);
							if (stopExecution()) {
								break ;
							}
							cmd = Command.createEventCommand(task.getTaskId(), CHANGE_ADD_MODE, clientManager);
							serverCmdsTab.addCmd(cmd);
							server.callAppServer(false);
							task.moveToFirstCtrl();
							break ;
						// The original mode picks the path. From a mode other than 'C', the
						// current record is recomputed and re-entered. From 'C', the view is
						// refreshed and the task lands in 'E' if a non-insert record is current,
						// else stays in 'C'.
						case CHANGE_EDIT_MODE :
							mode = task.getOriginalTaskMode();
							handleInternalEvent(task, RECORD_SUFFIX);
							if (stopExecution()) {
								break ;
							}
							task.setProp(PROP_TASK_MODE, 'E');
							if (mode != 'C') {
								tmpDataView.currRecCompute(true);
								handleInternalEvent(task, RECORD_PREFIX);
								ctrl.invoke();
								tmpForm.refreshDisplay('C');
							} else {
								// Task was in ADD mode
								handleInternalEvent(task, VIEW_REFRESH);
								if (!tmpDataView.isEmpty() && (tmpDataView.getCurrRec().getMode() != REC_MODE_INSERT)) {
									task.setProp(PROP_TASK_MODE, 'E');
								} else {
									task.setProp(PROP_TASK_MODE, 'C');
								}
								tmpForm.refreshDisplay('C');
							}
							task.setOriginalTaskMode('E');
							break ;
						// Same flow as CHANGE_EDIT_MODE with 'M' as the target mode, gated by
						// PROP_ALLOW_MODIFY; unlike that case, the form is redrawn only on the
						// path from 'C'.
						case CHANGE_MODIFY_MODE :
							if (!task.checkProp(PROP_ALLOW_MODIFY, true)) {
								break ;
							}
							mode = task.getOriginalTaskMode();
							handleInternalEvent(task, RECORD_SUFFIX);
							if (stopExecution()) {
								break ;
							}
							task.setProp(PROP_TASK_MODE, 'M');
							if (mode != 'C') {
								tmpDataView.currRecCompute(true);
								handleInternalEvent(task, RECORD_PREFIX);
								ctrl.invoke();
							} else {
								// Task was in ADD mode
								handleInternalEvent(task, VIEW_REFRESH);
								if (!tmpDataView.isEmpty() && (tmpDataView.getCurrRec().getMode() != REC_MODE_INSERT)) {
									task.setProp(PROP_TASK_MODE, 'M');
								} else {
									task.setProp(PROP_TASK_MODE, 'C');
								}
								tmpForm.refreshDisplay('C');
							}
							task.setOriginalTaskMode('M');
							break ;
						// Only selection tasks select. The suffix runs with the in-select flag,
						// which makes the RECORD_SUFFIX checks in commonHandlerBefore and
						// commonHandlerAfter treat even an unmodified record as needing suffix
						// work; on success the task exits.
						case SELECT_RECORD :
							if (!task.checkProp(PROP_SELECTION, false)) {
								break ;
							}
							try {
								task.setInSelect(true);
								handleInternalEvent(task, RECORD_SUFFIX);
							} finally {
								task.setInSelect(false);
							}
							if (bStopExecution) {
								break ;
							}
							handleInternalEvent(task, EXIT);
							break ;
						case CHANGE_SELECT_MODE :
							selectProg(ctrl, false);
							break ;
						// A VIEW_REFRESH in mode 'C' without modify permission exits the task
						// instead. Otherwise the record is left, and the command is a plain event
						// command, a real refresh command when the event asks for one, or a screen
						// refresh command for SCREEN_REFRESH.
						case START_OVER :
						case SCREEN_REFRESH :
						case VIEW_REFRESH :
							if (internalCode == VIEW_REFRESH && task.getMode() == 'C' && (!task.checkProp(PROP_ALLOW_MODIFY, true))) {
								handleInternalEvent(task, EXIT);
								break ;
							}
							handleInternalEvent(task, RECORD_SUFFIX);
							if (stopExecution()) {
								break ;
							}
							if (internalCode != SCREEN_REFRESH) {
								if (!evt.getRefreshType()) {
									cmd = Command.createEventCommand(task.getTaskId(), internalCode, clientManager);
								} else {
									cmd = Command.createRealRefreshCommand(task.getTaskId(), internalCode, clientManager, evt);
								}
							} else {
								// We are passing the current ID
								int topId;
								// The screen refresh command carries the current record's id in
								// screen mode, the id of the top row's record for a table, and 0
								// when the task has no form.
								if (task.getForm() == null) {
									topId = 0;
								} else if (task.getForm().isScreenMode()) {
									topId = task.getDataView().getCurrRec().getId();
								} else {
									topId = task.getDataView().getRecByIdx(task.getDataView().getTopRecIdx()).getId();
								}
								cmd = Command.createScreenRefreshCommand(task.getTaskId(), internalCode, topId, clientManager);
							}
							serverCmdsTab.addCmd(cmd);
							if (internalCode != SCREEN_REFRESH) {
								// Screen refresh keeps the task cache
								task.getTaskCache().clearCache();
							}

							server.callAppServer(false);

							if (internalCode == VIEW_REFRESH && tmpForm != null && !tmpForm.isScreenMode()) {
								// return to the first row
								tmpDataView.setTopRecIdx(0);
								tmpForm.restoreOldCurrRow(0);
							}
							if (internalCode == START_OVER) {
								// in this case we need to recompute record events and set appropirate record status
								// in case we are changing mode - then client triggers are not relevant
								if (task.getMode() != 'E' && !task.getAfterRetry()) {
									if (task.getMode() == 'C') {
										task.setProp(PROP_TASK_MODE, 'M');
										task.getDataView().getCurrRec().setOldRec();
									}
									tmpDataView.currRecCompute(true);
								}
							}
							// Every refresh kind ends by re-entering the record and moving to the
							// start of the line, unless the record prefix stops.
							handleInternalEvent(task, RECORD_PREFIX);
							if (stopExecution()) {
								break ;
							}
							handleInternalEvent(task, START_LINE);
							break ;
						// Always sent as MAIN_BEFORE_REFRESH for the first task of MGData 0,
						// whichever task raised the event.
						case MAIN_REFRESH :
							cmd = Command.createEventCommand(clientManager.getMgDataTab().getMGData(0).getFirstTask().getTaskId(), MAIN_BEFORE_REFRESH, clientManager);
							serverCmdsTab.addCmd(cmd);
							server.callAppServer(false);
							break ;
						// Uses currField captured at the start of handleEvent, the field of the
						// task's last parked control. Only a field that allows null takes the
						// default value, then focus moves to the next field.
						case DEFAULT_VALUE :
							if (currField == null || !currField.nullAllowed()) {
								break ;
							}
							currField.setValueAndStartRcmp(currField.getMagicDefaultValue(), true, true, true);
							handleInternalEvent(task, NEXT_FIELD);
							break ;
						case BILINGUAL_RESIZE :
							if (ctrl != null) {
								Field f2 = ctrl.getField();
								if (f2 != null) {
									f2.updateDisplay();
								}
							}
							break ;
						// Goes back through handleInternalEvent, which turns TASK_ABORT into a
						// quit CANCEL_RECORD followed by EXIT.
						case TASK_ABORT :
							handleInternalEvent(task, TASK_ABORT);
							break ;
						// These codes have no client-side action; each becomes an event command
						// sent to the server.
						case SERVER_EVENT :
						case ROLLBACK :
							cmd = Command.createEventCommand(task.getTaskId(), internalCode, clientManager);
							serverCmdsTab.addCmd(cmd);
							server.callAppServer(false);
							break ;
					}
				}
				//------ USER HANDLING BEFORE ------
				else if (evt.getType() == ('S')) {
					// Keys are translated into internal events built as copies of the system
					// event. isInRecordUI is true when the form is not in screen mode, and it
					// picks row-based versus field-based targets.
					bool isArrow = ctrl.checkProp(PROP_ARROW, false);
					bool isInRecordUI = !tmpForm.isScreenMode();
					kbdItm = evt.getKbdItm();
					int tmpKeyCode = kbdItm.getKeyCode();
					char tmpMod = kbdItm.getModifier();
					altEvt = new RunTimeEvent(evt, evt);

					// Down arrow with no modifier, on a control without PROP_ARROW that is not a
					// text area, becomes NEXT_ROW in a table and NEXT_FIELD in screen mode. With
					// any modifier it maps to nothing.
					switch (tmpKeyCode) {
						case KEY_DOWN_ARROW :
							if (tmpMod == MOD_NONE && !isArrow && !ctrl.isTextArea()) {
								if (isInRecordUI) {
									altEvt.setInternal(NEXT_ROW);
								} else {
									altEvt.setInternal(NEXT_FIELD);
								}
							} else {
								altEvt = null;
							}
							break ;
						case KEY_UP_ARROW :
							if (tmpMod == MOD_NONE && !isArrow && !ctrl.isTextArea()) {
								if (isInRecordUI) {
									altEvt.setInternal(PREV_ROW);
								} else {
									altEvt.setInternal(PREV_FIELD);
								}
							} else {
								altEvt = null;
							}
							break ;
						// Page keys step a page in a table but only a row in screen mode; text
						// areas keep these keys.
						case KEY_PGDOWN :
							if (tmpMod == MOD_NONE && !ctrl.isTextArea()) {
								if (isInRecordUI) {
									altEvt.setInternal(NEXT_PAGE);
								} else {
									altEvt.setInternal(NEXT_ROW);
								}
							} else {
								altEvt = null;
							}
							break ;
						case KEY_PGUP :
							if (tmpMod == MOD_NONE && !ctrl.isTextArea()) {
								if (isInRecordUI) {
									altEvt.setInternal(PREV_PAGE);
								} else {
									altEvt.setInternal(PREV_ROW);
								}
							} else {
								altEvt = null;
							}
							break ;
						case KEY_HOME :
							if (tmpMod == MOD_CTRL && !ctrl.isTextArea()) {
								altEvt.setInternal(TOP);
							} else {
								altEvt = null;
							}
							break ;
						case KEY_END :
							if (tmpMod == MOD_CTRL && !ctrl.isTextArea()) {
								altEvt.setInternal(END);
							} else {
								altEvt = null;
							}
							break ;
						case KEY_RIGHT_ARROW :
							if (tmpMod == MOD_ALT) {
								altEvt.setInternal(END_LINE);
							} else {
								altEvt = null;
							}
							break ;
						case KEY_LEFT_ARROW :
							if (tmpMod == MOD_ALT) {
								altEvt.setInternal(START_LINE);
							} else {
								altEvt = null;
							}
							break ;
						// Shift+Tab becomes PREV_FIELD; Tab with any other modifier, or none,
						// becomes NEXT_FIELD.
						case KEY_TAB :
							if (tmpMod == MOD_SHIFT) {
								altEvt.setInternal(PREV_FIELD);
							} else {
								altEvt.setInternal(NEXT_FIELD);
							}
							break ;
						// Enter selects only in tasks with PROP_SELECTION; elsewhere it maps to
						// nothing.
						case KEY_ENTER :
							if (task.checkProp(PROP_SELECTION, false)) {
								altEvt.setInternal(SELECT_RECORD);
							} else {
								altEvt = null;
							}
							break ;
						default:
							// Any other key on an editable control marks it modified by the user.
							// The keystroke flag is also set for a key with no modifier that is
							// not F1 to F12, Delete, Insert, Backspace, Escape or Caps Lock,
							// unless the control is of type 'B' or 'H'.
							if (!ctrl.getCurrReadOnly()) {
								// For help variables a non preventable keystroke event occures
								// so in order to distinguish between real keystroke and other sources
								// we will check if the keycode is 112-123

								if (tmpKeyCode < ConstInterface.KEY_F1 || tmpKeyCode > ConstInterface.KEY_F12) {
									if (tmpKeyCode != ConstInterface.KEY_DELETE && tmpKeyCode != ConstInterface.KEY_INSERT && tmpKeyCode != ConstInterface.KEY_BACK && tmpKeyCode != ConstInterface.KEY_ESC && tmpKeyCode != ConstInterface.KEY_CAPS_LOCK && tmpMod == MOD_NONE) {
										// put the decimal point again at the input field
										if (ctrl.getField() != null) {
											// For numeric fields, a decimal point key is replaced
											// in the page by the environment's decimal character.
											// This happens when the change-point option is on and
											// that character is not '.'.
											if (ctrl.getField().getType() == 'N') {
												if (tmpKeyCode == ConstInterface.KEY_POINT1 || tmpKeyCode == ConstInterface.KEY_POINT2) {
													if (clientManager.getEnvironment().getChangePoint() && clientManager.getEnvironment().getDecimal() != '.') {
														guiManager.changeKeyPressed(ctrl.getTask().getMGData().getId(), ctrl.getHtmlId(), "" + clientManager.getEnvironment().getDecimal());
													}
												}
											}
										}
										if (ctrl.getType() != 'B' && ctrl.getType() != 'H') {
											ctrl.setKeyStrokeOn(true); // some funciton keys will fall also here. Is it OK?
										} // if
									}
								}
								ctrl.setModifiedByUser(true);
							} // if
							altEvt = null;
							break ;
					} // switch
					// The translated event is handled now, nested inside this one, after the GUI's
					// pending event is reset.
					if (altEvt != null) {
						guiManager.setMagicEvent(null); // Reset event
						altEvt.setArgList(null);
						handleEvent(altEvt);
					}
				}
			} finally {
				popRtEvent();
			}
		}

		/// <summary>
		/// Finishes level events after the handlers and common handling. When stopped it still runs
		/// for RECORD_SUFFIX, so a stopped suffix can put the user back. It also runs for
		/// CONTROL_SUFFIX, whose case then simply breaks.
		/// </summary>
		private void commonHandlerAfter(RunTimeEvent evt, bool rcBefore) {
			Task task = evt.getTask();
			Control tmpCtrl;
			Form tmpForm;
			DataView tmpDataView;
			Record tmpRec;
			Field f;
			bool modified, isDeleted, newRec, forceSuffix, selection;
			bool setPrevRec = true;

			if (bStopExecution && evt.getInternalCode() != RECORD_SUFFIX && evt.getInternalCode() != CONTROL_SUFFIX) {
				return;
			}

			//----- COMMON HANDLING AFTER -----
			if ((evt.getType() == 'I')) {
				tmpDataView = task.getDataView();
				tmpRec = tmpDataView.getCurrRec();
				tmpCtrl = evt.getCtrl();
				switch (evt.getInternalCode()) {
					// Record prefix completion, the trace end and the slave tasks' prefixes,
					// happens only when commonHandlerBefore did not veto.
					case RECORD_PREFIX :
						if (!rcBefore) {
							break ;
						}
						flowMonitor.addTaskFlowRec(RECORD_PREFIX, FLOW_REC_END);
						task.handleEventOnSlaveTasks(RECORD_PREFIX);
						break ;
					case RECORD_SUFFIX :
						task.isFirstRecordCycle(false);
						// A pending prevent flag is consumed here and skips this one suffix's
						// completion.
						if (task.getPreventRecordSuffix()) {
							task.setPreventRecordSuffix(false);
							break ;
						}
						if (!rcBefore && evt.inForceDel()) {
							break ;
						}
						// A stopped suffix drops any pending delete mode and re-parks on the last
						// parked control, with stop cleared for that step. Stop is set again so
						// the callers' chains still end.
						if (bStopExecution) {
							if (tmpRec.getMode() == REC_MODE_DELETE) {
								tmpRec.clearMode();
							}
							setStopExecution(false);
							Control lastParkedCtrl = task.getLastParkedCtrl();
							if (lastParkedCtrl != null) {
								handleInternalEvent(lastParkedCtrl, CONTROL_PREFIX);
							}
							setStopExecution(true);
							break ;
						}
						if (tmpRec == null) {
							break ;
						}
						modified = tmpRec.modified();
						isDeleted = tmpRec.getMode() == REC_MODE_DELETE;
						newRec = tmpRec.isNewRec();
						forceSuffix = task.checkProp(PROP_FORCE_SUFFIX, false);
						selection = task.checkProp(PROP_SELECTION, false);
						if ((isDeleted && task.getMode() == 'D') || (!isDeleted && (modified || forceSuffix))) {
							// Add the record to the modified(cache) set of records when :
							// 1. Record was to be deleted but refresh was executed
							//    (the datview size =0), and then the current record  is restored
							// 2. the record was changed or suffix trigger and it is not in delete mode
							tmpRec.setMode(REC_MODE_UPDATE);
							tmpDataView.addCurrToModified();
							// In mode 'E', when the environment disallows updates in query mode, a
							// real modification is undone. A status message and a beep follow, and
							// the form is redrawn.
							if (modified && task.getMode() == 'E' && tmpRec.realModified() && !clientManager.getEnvironment().allowUpdateInQueryMode(task.getCompIdx())) {
								tmpDataView.cancelEdit(true, false);
								// don't restore old row values
								guiManager.writeToStatus(clientManager.getMessageString(MSG_UPDATE_IN_QUERY_MODE));
								guiManager.beep();
								// impact on screen display in case the row should be deleted
								tmpCtrl.getForm().refreshDisplay('C');
							}
						}

						// Deleted records are committed here only when the task is in mode 'D'.
						if (!isDeleted || task.getMode() == 'D') {
							// If the only change made was to the selection/sort criteria
							// no update should be made for the task
							if (!tmpDataView.recInModifiedTab(tmpRec.getId())) {
								tmpRec.clearFlagsHistory();
							}

							// Commits the record. A failed commit re-runs RECORD_PREFIX on the
							// slave tasks with stop cleared, then leaves stop set. An aborting
							// task keeps stop set.
							task.checkAndCommit((evt.reversibleExit()), COMMIT_PREFIX);
							if (task.transactionFailed(COMMIT_PREFIX)) {
								try {
									setStopExecution(false);
									task.handleEventOnSlaveTasks(RECORD_PREFIX);
								} finally {
									setStopExecution(true);
								}
							} else if (task.isAborting()) {
								// restore stop execution
								setStopExecution(true);
							} else {
								if (modified) {
									tmpRec.setLateCompute(true);
								} // if
								if (!bStopExecution) {
									task.setLevel(LEVEL_TRANSACTION);
								} // if
								tmpRec.resetUpdated();
								tmpRec.resetModified();
								if (!modified && !forceSuffix && !(selection && task.inSelect())) {
									// An unchanged new record is dropped back to the previous
									// current record and kept marked as new, so setPrevCurrRec is
									// not called a second time below.
									if (newRec) {
										tmpDataView.setPrevCurrRec();
										setPrevRec = false;
										tmpRec.setNewRec();
										task.getForm().cancelEdit();
									} else {
										tmpDataView.cancelEdit(true, true);
									}
								} else {
									tmpDataView.saveOriginal();
								}
							} // if
						} // if

						// The task ends after the record only when the commit succeeded, the task
						// is not aborting and the after-end condition holds.
						if (!task.transactionFailed(COMMIT_PREFIX) && !task.isAborting() && task.evalEndCond(ConstInterface.END_COND_EVAL_AFTER)) {
							task.endTask(true, false);
						}
						if (!setPrevRec) {
							break ;
						}
						tmpDataView.setPrevCurrRec();
						break ;
					//############# CONTROL PREFIX ################
					case CONTROL_PREFIX :
						// After parking, the prompt is refreshed, the form moves within the field,
						// and the control is selected and stored as the return control. A select
						// program in prompt mode is started.
						if (!rcBefore) {
							break ;
						}
						tmpCtrl.refreshPrompt();

						tmpForm = tmpCtrl.getForm();
						tmpForm.moveInField('E');
						// If we return from a select program we need to do unselect
						guiManager.setSelect(tmpCtrl);
						clientManager.setReturnToCtrl(tmpCtrl);
						task.setFlowMode(0);
						// execute select program (if exists)
						selectProg(tmpCtrl, true);
						break ;
					//############# CONTROL SUFFIX ################
					case CONTROL_SUFFIX :
						// Leaving the control completes: the next parked control is cleared, the
						// field redrawn, the control unselected and the level dropped to record.
						if (!rcBefore) {
							break ;
						}

						if (stopExecution()) {
							break ;
						}
						clientManager.setNextParkedCtrl(null);
						f = tmpCtrl.getField();
						if (f != null) {
							f.updateDisplay();
						}
						guiManager.setUnselect(tmpCtrl);
						task.setLevel(LEVEL_RECORD);
						// Force closeWindow in case of an IMMIDIATE event while in unload mode.
						if (!task.evalEndCond(ConstInterface.END_COND_EVAL_IMMIDIATE)) {
							break ;
						}
						task.endTask(true, false);
						break ;
					//############# TASK SUFFIX ################
					case TASK_SUFFIX :
						// After the task suffix the task has no level at all.
						task.setLevel(LEVEL_NONE);
						break ;
				}
			}
		}

		/// <summary>
		/// Builds an internal event on the task's last parked control, marks it non-reversible and
		/// handles it synchronously. For EXIT and EXIT_SYSTEM, isNonReversibleExit is true for the
		/// duration and reset in the finally even if handling throws.
		/// </summary>
		protected internal virtual void handleNonReversibleEvent(Task task, int eventCode) {
			RunTimeEvent evt;
			bool nonClientEvt = (eventCode == EXIT || eventCode == EXIT_SYSTEM);

			evt = new RunTimeEvent(task);
			evt.setInternal(eventCode);
			if (nonClientEvt) {
				isNonReversibleExit = true;
			}
			try {
				evt.setNonReversibleExit();
				evt.setCtrl(task.getLastParkedCtrl());
				evt.setArgList(null);
				handleEvent(evt);
			} finally {
				if (nonClientEvt) {
					isNonReversibleExit = false;
				}
			}
		}

		/// <summary>
		/// A task with a parked control defers to the control overload. Without one, TASK_ABORT
		/// becomes a quit CANCEL_RECORD followed by EXIT, and level codes go through handleEvent.
		/// Any other code goes straight to commonHandler, skipping user handlers: NEXT_FIELD (63)
		/// is never seen by a user handler, while RECORD_SUFFIX (1004) is.
		/// </summary>
		protected internal virtual void handleInternalEvent(Task task, int eventCode) {
			Control ctrl = task.getLastParkedCtrl();
			if (ctrl != null) {
				handleInternalEvent(ctrl, eventCode);
				return;
			} // if
			RunTimeEvent evt = new RunTimeEvent(task);
			evt.setCtrl(null);
			evt.setArgList(null);
			evt.setInternal(eventCode);
			// Tasks with no controls
			if (eventCode == TASK_ABORT) {
				evt.setInternal(CANCEL_RECORD);
				evt.setQuit(true);
				handleEvent(evt);
				handleInternalEvent(task, EXIT);
				return;
			} // if
			if (eventCode >= FIRST_LEVEL_EVENT) {
				handleEvent(evt);
				return;
			} // if
			commonHandler(evt);
		}

		/// <summary>
		/// The same routing as the task overload, for an event built on the control. VIEW_REFRESH
		/// events created here are flagged as not a real refresh.
		/// </summary>
		protected internal virtual void handleInternalEvent(Control ctrl, int eventCode) {
			RunTimeEvent evt = new RunTimeEvent(ctrl, clientManager);
			evt.setArgList(null);
			if (eventCode == TASK_ABORT) {
				evt.setInternal(CANCEL_RECORD);
				evt.setQuit(true);
				handleEvent(evt);
				handleInternalEvent(ctrl, EXIT);
				return;
			} // if
			evt.setInternal(eventCode);
			if (eventCode == VIEW_REFRESH) {
				evt.setIsRealRefresh(false);
			} // if
			if (eventCode >= FIRST_LEVEL_EVENT) {
				handleEvent(evt);
				return;
			} // if
			commonHandler(evt);
		}

		/// <summary>
		/// Handles a DELETE_RECORD marked in-force-del. commonHandler then skips PROP_ALLOW_DELETE
		/// and the confirmation, and delCurrRec does not re-enter the remaining record.
		/// </summary>
		private void handleRecSuffixWithForceDel(Control ctrl) {
			RunTimeEvent psuedoRecSuffixEvt = new RunTimeEvent(ctrl, clientManager);
			psuedoRecSuffixEvt.setInternal(DELETE_RECORD);
			psuedoRecSuffixEvt.setInForceDel();
			psuedoRecSuffixEvt.setArgList(null);
			handleEvent(psuedoRecSuffixEvt);
		}

		protected internal virtual Field getCurrField() {
			return currField;
		}

		protected internal virtual Control getCurrCtrl() {
			return currCtrl;
		}

		/// <summary>
		/// No current field means no current task, even if a task is running.
		/// </summary>
		protected internal virtual Task getCurrTask() {
			if (currField == null) {
				return null;
			}
			return (currField.getTask());
		}

		protected internal virtual bool stopExecution() {
			return (bStopExecution);
		}

		/// <summary>
		/// Stopping through this overload clears the whole events queue.
		/// </summary>
		protected internal void setStopExecution(bool bStop) {
			// default behavior - clear server  commands
			setStopExecution(bStop, true);
		}

		/// <summary>
		/// With bStop true and clearSrvrEvents true, the queue is emptied. With clearSrvrEvents
		/// false, only server events survive, in the order taken out and with their from-server
		/// mark cleared: [user A, server B, user C, server D] becomes [B, D]. With bStop false the
		/// queue is untouched.
		/// </summary>
		protected internal void setStopExecution(bool bStop, bool clearSrvrEvents) {
			if (bStop) {
				if (clearSrvrEvents) {
					eventsQueue.clear();
				} else {
					ArrayList srvEvents = new ArrayList();
					while (!eventsQueue.isEmpty()) {
						RunTimeEvent evt = (RunTimeEvent) eventsQueue.get(true);
						if (evt.isFromServer()) {
							evt.resetFromServer();
							srvEvents.Add(evt);
						}
					} // if
					for (int i = 0; i < srvEvents.Count; i++) {
						eventsQueue.put(srvEvents[i]);
					}
				}
			} // if
			bStopExecution = bStop;
		}

		/// <summary>
		/// Validates the control's displayed text against its program value. A null control returns
		/// false, and unchanged text returns true unless the control must be updated with
		/// modification allowed. In that case a status message is written and false returned.
		/// </summary>
		protected internal virtual bool validCtrlValue(String value_, Control ctrl, bool updateCtrl) {
			ValidationDetails vd;
			String attribVal;
			if (ctrl == null) {
				// In case of Immdiate we can have no control defined
				return false;
			} // if
			attribVal = ctrl.getValue(); // Actually this is the program value
			// Trailing blanks are ignored: program value "abc  " and text "abc" count as
			// unchanged, unless a keystroke was typed.
			if ((!XMLparser.rtrim(value_).Equals(XMLparser.rtrim(attribVal))) || ctrl.keyStrokeOn()) {
				// A NullReferenceException from buildPicture counts as valid only when the control
				// has no picture; otherwise it is rethrown.
				try {
					vd = ctrl.buildPicture(attribVal, value_);
				} catch (System.NullReferenceException ex) {
					// No PIC
					if (ctrl.getPIC() == null) {
						return true;
					} else {
						throw ex;

					}
				}
				vd.evaluate();
				guiManager.setCtrlVal(ctrl, vd.getDispValue());
				// The display is rewritten with the formatted value before the result is checked.
				// A failure clears the modified flag; success records the task's last modified
				// control and stores the value only when updateCtrl is true.
				if (vd.validationFailed()) {
					ctrl.setModifiedByUser(false);
					return false;
				} // if
				ctrl.getTask().setLastModifiedCtrl(ctrl);
				if (updateCtrl) {
					ctrl.setValue(vd);
				} // if
			} else if (ctrl.checkProp(PROP_MUST_UPDATE, false) && ctrl.checkProp(PROP_CTRL_MODIFY, true)) {
				// Update a control (even if there was no modification)
				// when modify is enabled
				guiManager.setMagicEvent(null); // Reset event
				guiManager.writeToStatus(clientManager.getMessageString(MSG_UPDATE_NO_CHANGE));
				return false;
			} // if
			return true;
		}

		/// <summary>
		/// Sets mode 'M' and deletes through the form. If a record remains current, is not itself
		/// in delete mode and the delete was not forced, the record and then the previously parked
		/// control are re-entered; a stop there throws.
		/// </summary>
		private void delCurrRec(Task task, bool inForceDel) {
			Control prevCtrl;
			DataView tmpDataView = task.getDataView();
			task.setProp(PROP_TASK_MODE, 'M');
			task.getForm().delCurrRec();

			if (tmpDataView.getCurrRecIdx() >= 0) {
				if (tmpDataView.getCurrRec().getMode() != REC_MODE_DELETE && !inForceDel) {
					prevCtrl = task.getLastParkedCtrl();

					handleInternalEvent(task, RECORD_PREFIX);

					if (!stopExecution()) {
						handleInternalEvent(prevCtrl, CONTROL_PREFIX);
					} else {
						throw new System.ApplicationException("Cannot park on control: " + prevCtrl.getControlName());
					}

				}
			} else {
				// With no record left (current index below 0), the task exits non-reversibly,
				// except while a line is being created.
				if (!task.getInCreateLine()) {
					handleNonReversibleEvent(task, EXIT);
				}
			}
		}

		/// <summary>
		/// Moves every pending event into the message inside an events-queue element; an empty
		/// queue adds nothing, and the queue is always empty afterwards.
		/// </summary>
		protected internal virtual void buildXML(StringBuilder message) {
			if (eventsQueue.isEmpty()) {
				return;
			}
			message.Append("\n" + ConstInterface.TAG_OPEN + ConstInterface.MG_TAG_EVENTS_QUEUE + ConstInterface.TAG_CLOSE);
			while (!eventsQueue.isEmpty()) {
				RunTimeEvent evt = getEvent();
				evt.buildXML(message);
			}
			message.Append("\n</" + ConstInterface.MG_TAG_EVENTS_QUEUE + ConstInterface.TAG_CLOSE);
		}

		/// <summary>
		/// Starts the control's select program when PROP_SELECT_PROGRAM has a value and the control
		/// is parkable. Returns true when the program was started or prompted for; otherwise false,
		/// including after a failed validation, which also sets stop.
		/// </summary>
		protected internal virtual bool selectProg(Control ctrl, bool prompt) {
			Property prop, progProp;
			CommandsTable serverCmdsTab;
			Command cmd;
			String sValue;
			char progMode = '\0';
			String sAttribValue;
			String mgAttribVal;
			bool alreadyParked = false;
			Task task = ctrl.getTask();
			prop = ctrl.getProp(PROP_SELECT_PROGRAM);
			if (prop != null && prop.getValue() != null && ctrl.isParkable()) {
				progProp = ctrl.getProp(PROP_SELECT_MODE);
				sValue = progProp.getValue();
				if (sValue != null) {
					progMode = sValue[0];
				} // if
				// With prompt true, after parking, only SELECT_MODE_PROMPT acts. It raises
				// CHANGE_SELECT_MODE, whose common handler calls back here with prompt false.
				if (prompt) {
					if (progMode == SELECT_MODE_PROMPT) {
						handleInternalEvent(ctrl, CHANGE_SELECT_MODE);
						alreadyParked = true;
						guiManager.setSelect(ctrl);
					}
				} else {
					// The typed text is validated without being stored in the control, then sent
					// base64-encoded in an exec-oper command with the task's context task id. A
					// window is opened, and in SELECT_MODE_AFTER focus moves to the next field.
					sAttribValue = guiManager.getCtrlVal(ctrl);
					if (!validCtrlValue(sAttribValue, ctrl, false)) {
						setStopExecution(true);
					} else {
						mgAttribVal = ctrl.getMgValue(sAttribValue, task.getCompIdx());
						// send the value coded as base 64
						String altBase64AttribVal = Base64.encode(Record.byteStreamToString(mgAttribVal));
						serverCmdsTab = task.getMGData().getServerCmdsTab();
						cmd = Command.createExecOperCommand(task.getTaskId(), null, Int32.MinValue, ctrl.getDitIdx(), altBase64AttribVal, clientManager, task.getContextTask().getTaskId(), true);
						serverCmdsTab.addCmd(cmd);
						guiManager.openWin(task, "", null, null, false, false);
						if (ctrl.getTask().hasSubTasks()) {
							ctrl.setDoNotFocus();
						}
						if (progMode == SELECT_MODE_AFTER) {
							handleInternalEvent(ctrl, NEXT_FIELD);
						}
						alreadyParked = true;
					} // if
				} // if
			} // if
			return (alreadyParked);
		}

		/*
		Execute all the verify handlers from the current control to the destination.
		If the destination control have no verify handler or is null then execute all verifys
		until the end of fields table.
		*/
		private bool executeVerifyHandlers(Task task, Control ctrl, Control destCtrl) {
			// Walks field ids from the control's field toward destCtrl's field, or to the last
			// field, wrapping around the table and running each control's verify handler. From
			// field 2 to field 5, fields 3 and 4 are verified, and the destination's own control
			// is skipped. Returns false at the first failure, leaving the user parked there.
			bool ok = true;
			int inc = 1;
			Control tmpCurrCtrl = null;
			Control tmpPrevCtrl = null;
			Control tmpEndCtrl = null;
			Field tmpField = null;
			int start = -1, destFldId = 0;
			DataView tmpDataView = task.getDataView();
			FieldsTable ft = tmpDataView.getFieldsTab();
			Form tmpForm = task.getForm();
			String msg;
			int oldflowMode = task.getFlowMode();
			// With neither a start nor a destination there is nothing to walk. A null start begins
			// the sweep at field 0.
			if (ctrl == null && destCtrl == null) {
				return false;
			}
			tmpCurrCtrl = ctrl;
			tmpEndCtrl = destCtrl;
			if (tmpCurrCtrl != null) {
				start = tmpCurrCtrl.getField().getId();
			} // if - no control

			// set destFldId to be the id of destCtrl if it exsits
			// if there is no such control - destination is end of fields table
			if (tmpEndCtrl != null) {
				destFldId = tmpEndCtrl.getField().getId();
			} else {
				destFldId = ft.getSize() - 1;
			} // if

			// Determine the direction for verify execution
			if (tmpCurrCtrl != null && tmpEndCtrl != null && start > destFldId) {
				inc = -1;
			}
			// Record spinning always sweeps forward, wrapping when needed. With 6 fields, going
			// from 4 to 1 visits 5, then wraps to 0 and 1.
			if (task.getRecordSpinning()) {
				inc = 1;
			}
			task.setDirection(inc);

			// verify loop
			task.setFlowMode(FLOW_FORMULA);
			while (ok && start != destFldId) {
				// increase index
				start += inc;
				// get the next field
				tmpField = ft.getField(start);
				// An id past either end yields no field, and the index is reset so the next step
				// lands on the first or last field.
				if (tmpField == null) {
					// if direction is forward - go to begining of table
					if (inc == 1) {
						start = -1;
					} else {
						// if direction is backward - go to end of table
						start = ft.getSize();
					} // if
				} else {
					// save previous control only if previous is ctrl
					if (tmpCurrCtrl != null) {
						tmpPrevCtrl = tmpCurrCtrl;
					} // if
					// current ctrl is the next ctrl - may be null
					tmpCurrCtrl = tmpField.getCtrl();

					if (tmpField != null) {
						// A field with an invalid link stops the sweep. Focus returns to the
						// previous control, or the nearest parkable one in the opposite direction.
						// Stop is set and the MSG_REF_TABLE_NOT_OPENED message with the table name
						// is shown; when no control can take focus, an exception is thrown
						// instead.
						if (tmpField.isLinkInvalid()) {
							setStopExecution(false);
							// this code was added in order to support cursor stays on previous control when move on this control fail
							tmpCurrCtrl = tmpPrevCtrl;
							if (tmpCurrCtrl != null && !tmpCurrCtrl.isParkable()) {
								if (inc == 1) {
									tmpCurrCtrl = tmpForm.getPrevParkableCtrl(tmpCurrCtrl);
								} else {
									tmpCurrCtrl = tmpForm.getNextParkableCtrl(tmpCurrCtrl);
								}
							} // if
							if (tmpCurrCtrl == null) {
								throw new System.ApplicationException(clientManager.getMessageString(MSG_CANT_PARK));
							} // if
							task.setCurrVerifyCtrl(tmpCurrCtrl);
							guiManager.setFocus(tmpCurrCtrl);
							handleInternalEvent(tmpCurrCtrl, CONTROL_PREFIX);
							if (stopExecution()) {
								throw new System.ApplicationException(clientManager.getMessageString(MSG_CANT_PARK));
							} // if
							setStopExecution(true);
							msg = clientManager.getMessageString(MSG_REF_TABLE_NOT_OPENED) + tmpField.getTableName();
							guiManager.writeToStatus(msg);
							guiManager.beep();
							ok = false;
						} else {
							if (tmpCurrCtrl != null && tmpCurrCtrl != tmpEndCtrl) {
								// if verify handler is found execute it
								// check if tmpVerify is false in order to skip consecutive calls on verify handlers
								if (ok && tmpCurrCtrl.hasVerifyHandler()) {
									handleInternalEvent(tmpCurrCtrl, VERIFY);
									// check if verify event propagated
									if (stopExecution()) {
										// A failed verify re-parks on that control with stop
										// briefly cleared so the control prefix can run, then stop
										// is set again.
										setStopExecution(false);
										task.setCurrVerifyCtrl(tmpCurrCtrl);
										guiManager.setFocus(tmpCurrCtrl);
										handleInternalEvent(tmpCurrCtrl, CONTROL_PREFIX);
										setStopExecution(true);
										ok = false;
									} // if verify handler
								} // if verify true
							} // if destCtrl
						} // if - link invalid
					} else {
						throw new System.ApplicationException("Field not found. Id: " + start);
					} // if - field is null
				} // if table move forward
			} // while
			// Direction and flow mode are restored whether the sweep succeeded or not.
			task.setDirection(0);
			task.setFlowMode(0);
			task.setFlowMode(oldflowMode);
			return (ok);
		}

		/*
		If a task to be exitted has control to confirm the update
		retrieve the user confirmation
		*/
		private bool updateConfirmed(Task task) {
			// Asks for CONFIRM_UPDATE only when PROP_CONFIRM_UPDATE is set. Declining sets stop,
			// refocuses the last parked control and returns false; a null task also returns false.
			char confirmation;
			bool hasVerifyToConfirm;
			if (task == null) {
				return false;
			} // if

			hasVerifyToConfirm = task.checkProp(PROP_CONFIRM_UPDATE, false);
			if (hasVerifyToConfirm) {
				if (guiManager.confirm(CONFIRM_UPDATE)) {
					confirmation = 'Y';
				} else {
					confirmation = 'C';
				} // if
			} else {
				confirmation = 'Y';
			} // if
			switch (confirmation) {
				case 'C' :
					{
						setStopExecution(true);
						guiManager.setFocus(task.getLastParkedCtrl());
						return false;
					}

				case 'Y' :
					{
						break;
					}

				default :
					{
						clientManager.writeErrorToLog("in clientManager.updateConfirmed() illegal confirmation code: " + hasVerifyToConfirm);
						break;
					}
			}
			return true;
		}

		/* ****************************** COMMUNICATION FIELDS AND METHODS ******************************* */
		protected internal virtual void setSessionCount(long newCount) {
			// Kept here and returned by getSessionCount.
			sessionCount = newCount;
			// the count of the session's server accesses goes into the page
			guiManager.writeServerAccess(newCount);
		}

		protected internal virtual void setVer(int ver_) {
			ver = ver_;
		}

		protected internal virtual void setSubVer(int subver_) {
			subver = subver_;
		}

		protected internal virtual void setContextId(String contextId_) {
			contextId = contextId_;
		}

		protected internal virtual void setHttpReq(String httpReq_) {
			httpReq = httpReq_;
		}

		protected internal virtual void setCompMainPrgTab(CompMainPrgTable compMainPrgTable_) {
			compMainPrgTab = compMainPrgTable_;
		}

		/// <summary>
		/// Logged on every call, but the client manager is signalled only when end of work becomes
		/// true.
		/// </summary>
		protected internal virtual void setEndOfWork(bool endOfWork_) {
			clientManager.writeGuiToLog("EOW<--" + endOfWork_);
			endOfWork = endOfWork_;
			if (endOfWork) {
				clientManager.signalEOW();
			} // if
		}

		protected internal virtual bool getEndOfWork() {
			return (endOfWork);
		}

		protected internal virtual Queue getJSEventsQueue() {
			return (jsEventsQueue);
		}

		protected internal virtual Queue getGuiCmdsQueue() {
			return (guiCmdsQueue);
		}

		protected internal virtual CompMainPrgTable getCompMainPrgTab() {
			return (compMainPrgTab);
		}

		protected internal virtual String getHttpReq() {
			return (httpReq);
		}

		protected internal virtual String getContextId() {
			return (contextId);
		}

		protected internal virtual int getSubVer() {
			return (subver);
		}

		protected internal virtual int getVer() {
			return (ver);
		}

		protected internal virtual long getSessionCount() {
			return (sessionCount);
		}

		/// <summary>
		/// True only during handleNonReversibleEvent for EXIT or EXIT_SYSTEM.
		/// </summary>
		protected internal virtual bool inNonReversibleExit() {
			return isNonReversibleExit;
		}

		/* ****************************** RTEVT METHODS ******************************** */
		protected internal virtual void pushRtEvent(RunTimeEvent rtEvt) {
			// The stack holds the events being handled, with the innermost last. Every push in
			// handleEvent, commonHandler and handleEvents(HandlersTable) is balanced by a pop in a
			// finally.
			rtEvents.Add(rtEvt);
		}

		/// <summary>
		/// Removes and returns the innermost event, or null when the stack is empty.
		/// </summary>
		protected internal virtual RunTimeEvent popRtEvent() {
			int index;
			if (rtEvents.Count == 0) {
				return null;
			}
			index = rtEvents.Count - 1;
			object tmpObject;
			tmpObject = rtEvents[index];
			rtEvents.RemoveAt(index);
			return (RunTimeEvent) tmpObject;
		}

		/// <summary>
		/// Looks at the innermost event without removing it; returns null when the stack is empty.
		/// </summary>
		protected internal virtual RunTimeEvent getLastRtEvent() {
			int index;
			if (rtEvents.Count == 0) {
				return null;
			}
			index = rtEvents.Count - 1;
			return (RunTimeEvent) rtEvents[index];
		}

		private bool currHandlerHasTrigger() {
			bool result = true;
			RunTimeEvent evt = getLastRtEvent();
			if (evt == null) {
				return false;
			} // if
			if (evt.getType() == 'I') {
				switch (evt.getInternalCode()) {
					case TASK_SUFFIX :
					case RECORD_PREFIX :
					case RECORD_SUFFIX :
					case CONTROL_PREFIX :
					case CONTROL_SUFFIX :
						// we don't filter all the internal events
						result = false;
						break ;
				} // switch
			} // if
			return (result);
		}

		/// <summary>
		/// Set only for the duration of the server call in failTaskOverlay.
		/// </summary>
		protected internal virtual void setIgnoreUnknownAbort(bool val) {
			bIgnoreUnknownAbort = val;
		}

		protected internal virtual bool ignoreUnknownAbort() {
			return bIgnoreUnknownAbort;
		}

		/* ****************************** GUI QUEUE METHODS ******************************** */
		protected internal virtual FlowMonitorQueue getFlowMonitorQueue() {
			return flowMonitor;
		}

		/// <summary>
		/// Returns the control's help URL, else its form's; null for a null control or when neither
		/// has one.
		/// </summary>
		protected internal virtual String getHelpUrl(Control ctrl) {
			String helpUrl = null;
			if (ctrl != null) {
				helpUrl = ctrl.getHelpUrl();
			} // if
			if (helpUrl == null && ctrl != null) {
				Form form = ctrl.getForm();
				if (form != null) {
					helpUrl = form.getHelpUrl();
				} // if
			} // if
			return helpUrl;
		}

		// support mg_send_next_output() timeout - X.25 and sockets environmnet
		protected internal virtual void failTaskOverlay(String taskId, MGData mgd) {
			// Sends a non-reversible exit command for the given task id, with bIgnoreUnknownAbort
			// set only during the server call and reset even if it throws. A null id does nothing.
			if (taskId != null) {
				setIgnoreUnknownAbort(true);
				try {
					Command cmd = Command.createNonReversibleExitCommand(taskId, clientManager);
					mgd.getServerCmdsTab().addCmd(cmd);
					clientManager.getServer().callAppServer(false);
				} finally {
					setIgnoreUnknownAbort(false);
				}
			} // if
		}

		// This method aborts the specified mgd's conditions evaluation via endTask() and returns
		// whether the abort was succesfull or not (ie a non reversible exit was generated and 
		// rightfuly handled by user).
		// newId - if succeeded is the task id of the new task generated by the abort
		protected internal virtual bool abortMgd(MGData mgd, String newId) {
			// Ends the MGData's first task with stop cleared. If that stops, the new task id gets
			// a non-reversible exit through failTaskOverlay and false is returned with stop left
			// set. On success the earlier stop state is restored.
			bool prevStopExecution = stopExecution();

			setStopExecution(false);
			mgd.getFirstTask().endTask(true, false);
			if (stopExecution()) {
				failTaskOverlay(newId, mgd);
				return false;
			}
			setStopExecution(prevStopExecution);

			return true;
		}

		// in order to clean the GUI irrespective of MGDs state, passes over
		// the MGD tree and aborts all mgds properly (if not already doing so)
		// return value - whether all descendent mgds aborted successfully
		protected internal virtual bool abortDescendentMgds(MGData mgd, String newId) {
			// Only for MGData ids above 0: each descendant that is not aborting, and whose first
			// task is not a descendant of this MGData's first task, is aborted in turn. The first
			// failure returns false; id 0 returns true without aborting anything.
			int mgdId = mgd.getId();
			MGData[] mgds = clientManager.getMgDataTab().getDescendentMgds(mgdId);
			bool ok = true;

			if (mgdId > 0) {
				for (int i = 0; i < mgds.Length; i++) {
					// abort only non abortig mgd's who are not part of a sub program structure
					if (!mgds[i].isAborting() && !mgds[i].getFirstTask().isDescendentOf(mgd.getFirstTask())) {
						ok = abortMgd(mgds[i], newId);
						if (!ok) {
							return false;
						}
					} // if
				} // for
			} // if
			return true;
		}
		/// <summary>
		/// True only after setEventScopeTrans and before the next clearEventScope.
		/// </summary>
		protected internal virtual bool isEventScopeTrans() {
			return eventScope == EVENT_SCOPE_TRANS;
		}

		protected internal virtual void setEventScopeTrans() {
			eventScope = EVENT_SCOPE_TRANS;
		}

		protected internal virtual void clearEventScope() {
			eventScope = '\0';
		}
	} // EventsManager
}
