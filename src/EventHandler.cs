using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// A handler of a task: the event it handles, the control or field it is bound to, and the
	/// operations it runs. It is read from &lt;handler id=".." ditidx=".." fld=".." propagate="1"
	/// enabled="1" cnd="exp id"&gt; holding an &lt;event .../&gt; and its
	/// &lt;oper type=".." cnd="exp id" .../&gt;s: block (5), else (98), loop (97) and endblock (6);
	/// verify (2: text or exp, mode 'E' error or 'W' warning, display 'B' box or the status line);
	/// evaluate (8: exp); update (9: fld, exp); call (7: frame); raise event (14: eventtype,
	/// eventvalue, wait="1" to run it at once); server (99).
	/// </summary>
	class EventHandler
	{
		/// <summary>
		/// what execute tells its caller: whether the handler ran, and whether the event goes on to
		/// the next handlers
		/// </summary>
		internal class RetVals
		{
			protected internal bool propagate;
			protected internal bool enabled;
		}

		private const int MAX_LEN = 255;
		// the control verification event
		private const int VERIFY = 1007;

		private Task task;
		private Event evt;
		private int ditIdx = -1;
		private int fieldId = -1;
		// the attributes of each operation, in order
		private readonly ArrayList operations = new ArrayList();
		private Hashtable attrs;
		private ClientManager clientManager;

		/// <summary>
		/// reads the &lt;handler&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(Task task)
		{
			this.task = task;
			clientManager = task.getClientManager();
			XMLparser xmlParser = clientManager.getXMLParser();
			attrs = xmlParser.getTagAttributes();
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_DITIDX))
				ditIdx = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_DITIDX]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_FLD))
				fieldId = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_FLD]);
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_EVENT))
				{
					evt = new Event();
					evt.fillData(task);
				}
				else if (tag.Equals(ConstInterface.MG_TAG_OPER))
					operations.Add(xmlParser.getTagAttributes());
				else
				{
					if (tag.Equals("/" + ConstInterface.MG_TAG_HANDLER))
						xmlParser.setCurrIndex2EndOfTag();
					break;
				}
			}
			// a handler of the control verification event marks the controls it is bound to
			if (evt != null && evt.getType() == ConstInterface.EVENT_TYPE_INTERNAL && evt.getInternalCode() == VERIFY
				&& task.getForm() != null)
			{
				for (int i = 0; i < task.getForm().getCtrlCount(); i++)
				{
					if (isBoundTo(task.getForm().getCtrl(i)))
						task.getForm().getCtrl(i).setVerifyHandler(true);
				}
			}
		}

		protected internal virtual Task getTask()
		{
			return task;
		}

		protected internal virtual Event getEvent()
		{
			return evt;
		}

		/// <summary>
		/// whether the handler's event is the run-time event, or is a user event defined by it
		/// </summary>
		private bool handles(RunTimeEvent rtEvt)
		{
			if (rtEvt.equals(evt))
				return true;
			return evt.getType() == ConstInterface.EVENT_TYPE_USER && evt.userEvt != null && rtEvt.equals(evt.userEvt);
		}

		private bool isBound()
		{
			return ditIdx >= 0 || fieldId >= 0;
		}

		/// <summary>
		/// whether the handler handles the event and is bound to the event's control or its field
		/// </summary>
		protected internal virtual bool isSpecificHandlerOf(RunTimeEvent rtEvt)
		{
			Control ctrl = rtEvt.getCtrl();
			return isBound() && ctrl != null && handles(rtEvt) && isBoundTo(ctrl);
		}

		/// <summary>
		/// whether the handler is bound to the control of its task or to its field
		/// </summary>
		private bool isBoundTo(Control ctrl)
		{
			return ctrl.getTask() == task && (ctrl.getDitIdx() == ditIdx || (ctrl.getField() != null && ctrl.getField().getId() == fieldId));
		}

		/// <summary>
		/// whether the handler handles the event and is bound to no control
		/// </summary>
		protected internal virtual bool isNonSpecificHandlerOf(RunTimeEvent rtEvt)
		{
			return !isBound() && handles(rtEvt);
		}

		/// <summary>
		/// runs the handler for the event when it is enabled (and for an expression event, when
		/// its expression is true): its operations in order, until one stops the execution.
		/// </summary>
		protected internal virtual RetVals execute(RunTimeEvent rtEvt)
		{
			RetVals retVals = new RetVals();
			EventsManager eventsManager = clientManager.getEventsManager();
			retVals.enabled = !eventsManager.stopExecution() && getFlag(ConstInterface.MG_ATTR_ENABLED, true)
				&& isTrue((string)attrs[ConstInterface.MG_ATTR_CND])
				&& (evt.getType() != ConstInterface.EVENT_TYPE_EXPRESSION || isTrue(evt.exp));
			if (!retVals.enabled)
			{
				retVals.propagate = true;
				return retVals;
			}
			runOperations(0, operations.Count, rtEvt);
			retVals.propagate = getFlag(ConstInterface.MG_ATTR_PROPAGATE, false) && !eventsManager.stopExecution();
			return retVals;
		}

		private bool getFlag(string name, bool defaultVal)
		{
			string val = (string)attrs[name];
			return val == null ? defaultVal : XMLparser.getBoolean(val);
		}

		/// <summary>
		/// whether the condition of the expression id holds; no condition holds
		/// </summary>
		private bool isTrue(string expId)
		{
			return expId == null || isTrue(task.getExpById(XMLparser.getInt(expId)));
		}

		private bool isTrue(Expression exp)
		{
			return DisplayConvertor.toBoolean(exp.evaluate(ConstInterface.DATA_TYPE_LOGICAL, 1));
		}

		private int getType(int idx)
		{
			return XMLparser.getInt((string)((Hashtable)operations[idx])[ConstInterface.MG_ATTR_TYPE]);
		}

		/// <summary>
		/// the index of the operation that closes the block opened at idx (its endblock), or with
		/// stopAtElse the else of the same block, when there is one
		/// </summary>
		private int blockEnd(int idx, bool stopAtElse)
		{
			int depth = 0;
			for (int i = idx + 1; i < operations.Count; i++)
			{
				int type = getType(i);
				if (type == ConstInterface.MG_OPER_BLOCK || type == ConstInterface.MG_OPER_LOOP)
					depth++;
				else if (type == ConstInterface.MG_OPER_ENDBLOCK && depth-- == 0)
					return i;
				else if (type == ConstInterface.MG_OPER_ELSE && depth == 0 && stopAtElse)
					return i;
			}
			return operations.Count;
		}

		/// <summary>
		/// runs the operations from first up to end, not included
		/// </summary>
		private void runOperations(int first, int end, RunTimeEvent rtEvt)
		{
			EventsManager eventsManager = clientManager.getEventsManager();
			for (int i = first; i < end && !eventsManager.stopExecution() && !task.getExecEndTask(); i++)
			{
				Hashtable oper = (Hashtable)operations[i];
				int type = getType(i);
				bool cnd = isTrue((string)oper[ConstInterface.MG_ATTR_CND]);
				switch (type)
				{
					case ConstInterface.MG_OPER_BLOCK:
					{
						// the block runs up to its else or endblock; an else runs when no branch
						// before it ran and its own condition holds
						int branchEnd = blockEnd(i, true);
						bool done = cnd;
						if (cnd)
							runOperations(i + 1, branchEnd, rtEvt);
						while (branchEnd < end && getType(branchEnd) == ConstInterface.MG_OPER_ELSE)
						{
							int elseIdx = branchEnd;
							branchEnd = blockEnd(elseIdx, true);
							if (!done && isTrue((string)((Hashtable)operations[elseIdx])[ConstInterface.MG_ATTR_CND]))
							{
								done = true;
								runOperations(elseIdx + 1, branchEnd, rtEvt);
							}
						}
						i = branchEnd;
						break;
					}
					case ConstInterface.MG_OPER_LOOP:
					{
						int loopEnd = blockEnd(i, false);
						while (isTrue((string)oper[ConstInterface.MG_ATTR_CND]) && !eventsManager.stopExecution() && !task.getExecEndTask())
							runOperations(i + 1, loopEnd, rtEvt);
						i = loopEnd;
						break;
					}
					default:
						if (cnd)
							runOperation(i, oper, rtEvt);
						break;
				}
			}
		}

		/// <summary>
		/// a verify, of a handler or from the server: the message in a box (display 'B') or on the
		/// status line, a beep, and unless it is a warning (mode 'W') the execution stops
		/// </summary>
		protected internal static void verify(ClientManager clientManager, string msg, Hashtable attrs)
		{
			GUIManager guiManager = clientManager.getGUIManager();
			if ("B".Equals(attrs[ConstInterface.MG_ATTR_DISPLAY]))
				guiManager.writeToMessageBox(msg);
			else
				guiManager.writeToStatus(msg);
			guiManager.beep();
			if (!"W".Equals(attrs[ConstInterface.MG_ATTR_MODE]))
				clientManager.getEventsManager().setStopExecution(true);
		}

		private void runOperation(int idx, Hashtable oper, RunTimeEvent rtEvt)
		{
			EventsManager eventsManager = clientManager.getEventsManager();
			GUIManager guiManager = clientManager.getGUIManager();
			string expId = (string)oper[ConstInterface.MG_ATTR_EXP];
			Expression exp = expId == null ? null : task.getExpById(XMLparser.getInt(expId));
			switch (getType(idx))
			{
				case ConstInterface.MG_OPER_VERIFY:
					verify(clientManager, exp != null ? XMLparser.rtrim(exp.evaluate(ConstInterface.DATA_TYPE_ALPHA, MAX_LEN)) : (string)oper[ConstInterface.MG_ATTR_TEXT], oper);
					break;
				case ConstInterface.MG_OPER_EVALUATE:
					exp.evaluate(' ', MAX_LEN);
					break;
				case ConstInterface.MG_OPER_UPDATE:
				{
					Field field = task.getDataView().getFieldsTab().getField(XMLparser.getInt((string)oper[ConstInterface.MG_ATTR_FLD]));
					string val = exp.evaluate(field.getType(), MAX_LEN);
					field.setValueAndStartRcmp(val == null ? field.getMagicDefaultValue() : val, val == null, true, true);
					field.updateDisplay();
					break;
				}
				case ConstInterface.MG_OPER_RAISE_EVENT:
				{
					RunTimeEvent raised = new RunTimeEvent(task);
					raised.setCtrl(rtEvt.getCtrl());
					raised.raise((string)oper[ConstInterface.MG_ATTR_EVENTTYPE], (string)oper[ConstInterface.MG_ATTR_EVENTVALUE]);
					if (XMLparser.getBoolean((string)oper[ConstInterface.MG_ATTR_WAIT]))
					{
						raised.setImmediate();
						eventsManager.handleEvent(raised);
					}
					else
						eventsManager.addToTail(raised);
					break;
				}
				case ConstInterface.MG_OPER_CALL:
				case ConstInterface.MG_OPER_SERVER:
				{
					Command cmd = Command.createExecOperCommand(task.getTaskId(), (string)attrs[ConstInterface.MG_ATTR_ID], idx,
						Int32.MinValue, null, clientManager, task.getContextTask().getTaskId(), false);
					task.getMGData().getServerCmdsTab().addCmd(cmd);
					if (getType(idx) == ConstInterface.MG_OPER_CALL)
					{
						string frame = (string)oper[ConstInterface.MG_ATTR_FRAME];
						guiManager.openWin(task, frame == null ? "" : frame, null, null, false, false);
					}
					else
						clientManager.getServer().callAppServer(false);
					break;
				}
			}
		}
	}
}
