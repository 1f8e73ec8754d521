using System;
using System.Collections;
using System.Security;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// An event raised at run time, with the task, control and table line it came from.
	/// </summary>
	class RunTimeEvent : Event
	{
		private const int TASK_PREFIX = 1001;
		private const int TASK_SUFFIX = 1002;
		private const int RECORD_PREFIX = 1003;
		private const int RECORD_SUFFIX = 1004;
		private const int CONTROL_PREFIX = 1005;
		private const int CONTROL_SUFFIX = 1006;
		private const int VERIFY = 1007;
		private const int MAX_LEN = 255;

		private Task task;
		private Control ctrl;
		private int lineInTable = Int32.MinValue;
		private ArgumentsList argList;
		private bool immediate = false;
		private bool fromServer = false;
		private bool quit = false;
		private bool realRefresh = true;
		private bool reversibleExit_ = true;
		private bool inForceDel_ = false;

		/// <summary>
		/// an event of the task, with no control
		/// </summary>
		protected internal RunTimeEvent(Task task)
		{
			this.task = task;
		}

		/// <summary>
		/// an event of the control, on the table line the control's form is on
		/// </summary>
		protected internal RunTimeEvent(Control ctrl, ClientManager cm)
		{
			this.task = ctrl.getTask();
			this.ctrl = ctrl;
			if (ctrl.isRepeatable())
				lineInTable = ctrl.getForm().getCurrRow();
		}

		/// <summary>
		/// a new event of the definition, in the context (task, control, line, arguments) of the
		/// run-time event
		/// </summary>
		protected internal RunTimeEvent(Event evt, RunTimeEvent rtEvt)
		{
			type = evt.getType();
			internalCode = evt.getInternalCode();
			kbdItm = evt.getKbdItm();
			seconds = evt.seconds;
			exp = evt.exp;
			publicName = evt.publicName;
			forceExit_ = evt.forceExit();
			userEvt = evt.userEvt;
			task = rtEvt.task;
			ctrl = rtEvt.ctrl;
			lineInTable = rtEvt.lineInTable;
			argList = rtEvt.argList;
		}

		/// <summary>
		/// reads the &lt;eventsqueue&gt; at the parser's cursor: the events the server queues for
		/// the client
		/// </summary>
		protected internal static void fillEventsQueue(ClientManager cm)
		{
			XMLparser xmlParser = cm.getXMLParser();
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_EVENT))
			{
				Hashtable attrs = xmlParser.getTagAttributes();
				Task task = cm.getMgDataTab().getTaskByID((string)attrs[ConstInterface.MG_ATTR_TASKID]);
				if (task == null)
					continue;
				RunTimeEvent evt = new RunTimeEvent(task);
				evt.fillData(task, attrs);
				evt.fromServer = true;
				cm.getEventsManager().addToTail(evt);
			}
			if (("/" + ConstInterface.MG_TAG_EVENTS_QUEUE).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		protected internal virtual Task getTask()
		{
			return task;
		}

		protected internal virtual void setTask(Task task)
		{
			this.task = task;
		}

		protected internal virtual Control getCtrl()
		{
			return ctrl;
		}

		protected internal virtual void setCtrl(Control ctrl)
		{
			this.ctrl = ctrl;
		}

		/// <summary>
		/// the table line of the event; Int32.MinValue when it has none
		/// </summary>
		protected internal virtual int getLineInTable()
		{
			return lineInTable;
		}

		protected internal virtual void setLineInTable(int line)
		{
			lineInTable = line;
		}

		/// <summary>
		/// makes the event the system event of the key
		/// </summary>
		protected internal virtual void setKbdItm(KeyboardItem kbdItm)
		{
			type = ConstInterface.EVENT_TYPE_SYSTEM;
			this.kbdItm = kbdItm;
		}

		/// <summary>
		/// makes the event the timer event of the seconds
		/// </summary>
		protected internal virtual void setTimer(int seconds)
		{
			type = ConstInterface.EVENT_TYPE_TIMER;
			this.seconds = seconds;
		}

		/// <summary>
		/// makes the event the internal event of the code
		/// </summary>
		protected internal virtual void setInternal(int code)
		{
			type = ConstInterface.EVENT_TYPE_INTERNAL;
			internalCode = code;
		}

		/// <summary>
		/// the definition of the user event that the event raises
		/// </summary>
		protected internal virtual Event getUserEvent()
		{
			return userEvt;
		}

		protected internal virtual void setArgList(ArgumentsList argList)
		{
			this.argList = argList;
		}

		/// <summary>
		/// makes the event the one a handler raises: a user event of the task (eventValue its
		/// index, or "task id,index" for another task's), or an internal event (its code)
		/// </summary>
		protected internal virtual void raise(string eventType, string eventValue)
		{
			if (ConstInterface.EVENT_TYPE_USER.ToString().Equals(eventType))
			{
				type = ConstInterface.EVENT_TYPE_USER;
				userEvt = task.findUserEvent(eventValue);
			}
			else
				setInternal(XMLparser.getInt(eventValue));
		}

		/// <summary>
		/// marks the event as raised to run at once
		/// </summary>
		protected internal virtual void setImmediate()
		{
			immediate = true;
		}

		/// <summary>
		/// whether the event was raised to run at once, which lets a user event force its exit
		/// </summary>
		protected internal virtual bool isImmediate()
		{
			return immediate;
		}

		protected internal virtual bool isFromServer()
		{
			return fromServer;
		}

		protected internal virtual void resetFromServer()
		{
			fromServer = false;
		}

		/// <summary>
		/// whether a cancel of the record comes from quitting the task, so that the record is
		/// not entered again
		/// </summary>
		protected internal virtual bool isQuit()
		{
			return quit;
		}

		protected internal virtual void setQuit(bool val)
		{
			quit = val;
		}

		/// <summary>
		/// whether a refresh asks the server for the data again
		/// </summary>
		protected internal virtual bool getRefreshType()
		{
			return realRefresh;
		}

		protected internal virtual void setIsRealRefresh(bool val)
		{
			realRefresh = val;
		}

		protected internal virtual bool reversibleExit()
		{
			return reversibleExit_;
		}

		protected internal virtual void setNonReversibleExit()
		{
			reversibleExit_ = false;
		}

		/// <summary>
		/// whether the event is a deletion that the task's force delete made
		/// </summary>
		protected internal virtual bool inForceDel()
		{
			return inForceDel_;
		}

		protected internal virtual void setInForceDel()
		{
			inForceDel_ = true;
		}

		/// <summary>
		/// the flow monitor's name of the level the event runs at: its code, or with fullName its
		/// full name
		/// </summary>
		protected internal virtual string getBrkLevel(bool fullName)
		{
			switch (type)
			{
				case ConstInterface.EVENT_TYPE_INTERNAL:
					switch (internalCode)
					{
						case TASK_PREFIX:
							return fullName ? ConstInterface.BRK_LEVEL_TASK_PREFIX_FM : ConstInterface.BRK_LEVEL_TASK_PREFIX;
						case TASK_SUFFIX:
							return fullName ? ConstInterface.BRK_LEVEL_TASK_SUFFIX_FM : ConstInterface.BRK_LEVEL_TASK_SUFFIX;
						case RECORD_PREFIX:
							return fullName ? ConstInterface.BRK_LEVEL_REC_PREFIX_FM : ConstInterface.BRK_LEVEL_REC_PREFIX;
						case RECORD_SUFFIX:
							return fullName ? ConstInterface.BRK_LEVEL_REC_SUFFIX_FM : ConstInterface.BRK_LEVEL_REC_SUFFIX;
						case CONTROL_PREFIX:
							return fullName ? ConstInterface.BRK_LEVEL_CTRL_PREFIX_FM : ConstInterface.BRK_LEVEL_CTRL_PREFIX;
						case CONTROL_SUFFIX:
							return fullName ? ConstInterface.BRK_LEVEL_CTRL_SUFFIX_FM : ConstInterface.BRK_LEVEL_CTRL_SUFFIX;
						case VERIFY:
							return fullName ? ConstInterface.BRK_LEVEL_CTRL_VERIFICATION_FM : ConstInterface.BRK_LEVEL_CTRL_VERIFICATION;
						default:
							return fullName ? ConstInterface.BRK_LEVEL_HANDLER_INTERNAL_FM + internalCode : ConstInterface.BRK_LEVEL_HANDLER_INTERNAL;
					}
				case ConstInterface.EVENT_TYPE_SYSTEM:
					return fullName ? ConstInterface.BRK_LEVEL_HANDLER_SYSTEM_FM + kbdItm.getKeyCode() : ConstInterface.BRK_LEVEL_HANDLER_SYSTEM;
				case ConstInterface.EVENT_TYPE_TIMER:
					return fullName ? ConstInterface.BRK_LEVEL_HANDLER_TIMER_FM + seconds : ConstInterface.BRK_LEVEL_HANDLER_TIMER;
				case ConstInterface.EVENT_TYPE_EXPRESSION:
					return fullName ? ConstInterface.BRK_LEVEL_HANDLER_EXPRESSION_FM : ConstInterface.BRK_LEVEL_HANDLER_EXPRESSION;
				default:
					return fullName ? ConstInterface.BRK_LEVEL_HANDLER_USER_FM : ConstInterface.BRK_LEVEL_HANDLER_USER;
			}
		}

		/// <summary>
		/// the event in a request to the server: &lt;event .../&gt; with the attributes fillData
		/// reads, and its task and control
		/// </summary>
		protected internal virtual void buildXML(StringBuilder message)
		{
			message.Append(ConstInterface.START_TAG + ConstInterface.MG_TAG_EVENT);
			appendAttr(message, ConstInterface.MG_ATTR_TYPE, "" + type);
			if (type == ConstInterface.EVENT_TYPE_INTERNAL)
				appendAttr(message, ConstInterface.MG_ATTR_INTERNALEVENT, "" + internalCode);
			if (kbdItm != null)
			{
				appendAttr(message, ConstInterface.MG_ATTR_KEYCODE, "" + kbdItm.getKeyCode());
				appendAttr(message, ConstInterface.MG_ATTR_MODIFIER, "" + kbdItm.getModifier());
			}
			if (type == ConstInterface.EVENT_TYPE_TIMER)
				appendAttr(message, ConstInterface.MG_ATTR_SECONDS, "" + seconds);
			if (exp != null)
				appendAttr(message, ConstInterface.MG_ATTR_EXP, "" + exp.getId());
			if (publicName != null)
				appendAttr(message, ConstInterface.MG_ATTR_PUBLIC, publicName);
			if (task != null)
				appendAttr(message, ConstInterface.MG_ATTR_TASKID, task.getTaskId());
			if (ctrl != null)
				appendAttr(message, ConstInterface.MG_ATTR_DITIDX, "" + ctrl.getDitIdx());
			message.Append(ConstInterface.TAG_TERM);
		}

		private static void appendAttr(StringBuilder message, string name, string val)
		{
			message.Append(" " + name + "=" + ConstInterface.XML_ATTR_DELIM + SecurityElement.Escape(val) + ConstInterface.XML_ATTR_DELIM);
		}

		/// <summary>
		/// takes the name of a public event anew from its expression when it is raised
		/// </summary>
		protected internal virtual void setPublicName()
		{
			if (type == ConstInterface.EVENT_TYPE_PUBLIC && exp != null)
				publicName = XMLparser.rtrim(exp.evaluate(ConstInterface.DATA_TYPE_ALPHA, MAX_LEN));
		}
	}
}
