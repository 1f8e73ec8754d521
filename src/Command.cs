using System;
using System.Collections;
using System.Security;
using System.Text;
using System.Web;

namespace browserClient
{
	/// <summary>
	/// A command of a request to the server, &lt;command type=".." .../&gt;, or one that a reply
	/// brings: a verify ('V' with text, mode and display, as a handler's verify), the result of an
	/// expression the server evaluated ('S' with val), the end of a task ('A' with taskid), or the
	/// answer to a commit ('T' with taskid and ack="1" when it succeeded).
	/// </summary>
	class Command
	{
		private const int EXIT = 14;

		private readonly ClientManager clientManager;
		private char type;
		// the command's attributes, by name, in the order they are written
		private readonly ArrayList names = new ArrayList();
		private readonly Hashtable attrs = new Hashtable();

		private Command(char type, ClientManager cm)
		{
			this.type = type;
			clientManager = cm;
		}

		private Command set(string name, object val)
		{
			if (val == null || (val is int && (int)val == Int32.MinValue))
				return this;
			if (!attrs.ContainsKey(name))
				names.Add(name);
			attrs[name] = val.ToString();
			return this;
		}

		/// <summary>
		/// the internal event of the task, for the server to handle
		/// </summary>
		protected internal static Command createEventCommand(string taskId, int magicEvent, ClientManager cm)
		{
			return new Command(ConstInterface.CMD_TYPE_EVENT, cm).set(ConstInterface.MG_ATTR_TASKID, taskId)
				.set(ConstInterface.MG_ATTR_MAGICEVENT, magicEvent);
		}

		/// <summary>
		/// a refresh of the task's data that the server reads anew
		/// </summary>
		protected internal static Command createRealRefreshCommand(string taskId, int magicEvent, ClientManager cm, RunTimeEvent evt)
		{
			return createEventCommand(taskId, magicEvent, cm).set(ConstInterface.MG_ATTR_REALREFRESH, "1");
		}

		/// <summary>
		/// a refresh of the task's screen from the record of the id at its top
		/// </summary>
		protected internal static Command createScreenRefreshCommand(string taskId, int magicEvent, int topRecId, ClientManager cm)
		{
			return createEventCommand(taskId, magicEvent, cm).set(ConstInterface.MG_ATTR_TOP_REC_ID, topRecId);
		}

		/// <summary>
		/// the operation of a handler that the server runs (a call, a server operation, or with
		/// selectProgram the control's select program, with the value typed in Base64)
		/// </summary>
		protected internal static Command createExecOperCommand(string taskId, string handlerId, int operIdx, int ditIdx,
			string val, ClientManager cm, string callingTaskId, bool selectProgram)
		{
			return new Command(ConstInterface.CMD_TYPE_EXECOPER, cm).set(ConstInterface.MG_ATTR_TASKID, taskId)
				.set(ConstInterface.MG_ATTR_HANDLERID, handlerId).set(ConstInterface.MG_ATTR_OPER_IDX, operIdx)
				.set(ConstInterface.MG_ATTR_DITIDX, ditIdx).set(ConstInterface.MG_ATTR_VALUE, val)
				.set(ConstInterface.MG_ATTR_CALLINGTASK, callingTaskId).set(ConstInterface.MG_ATTR_SUBTYPE, selectProgram ? "1" : null);
		}

		/// <summary>
		/// an exit of the task that cannot be taken back
		/// </summary>
		protected internal static Command createNonReversibleExitCommand(string taskId, ClientManager cm)
		{
			return createEventCommand(taskId, EXIT, cm).set(ConstInterface.MG_ATTR_REVERSIBLE, "0");
		}

		/// <summary>
		/// the commit of the task's transaction, with the records changed in the request
		/// </summary>
		protected internal static Command createTransactionCommand(string taskId, ClientManager cm)
		{
			return new Command(ConstInterface.CMD_TYPE_TRANSACTION, cm).set(ConstInterface.MG_ATTR_TASKID, taskId);
		}

		/// <summary>
		/// the unload of the client's windows
		/// </summary>
		protected internal static Command createUnloadCommand(ClientManager cm)
		{
			return new Command(ConstInterface.CMD_TYPE_UNLOAD, cm);
		}

		/// <summary>
		/// the evaluation of the task's expression by the server, its result of the type and length
		/// </summary>
		protected internal static Command createEvaluateCommand(string taskId, int expId, char expType, int length, ClientManager cm)
		{
			return new Command(ConstInterface.CMD_TYPE_EVALUATE, cm).set(ConstInterface.MG_ATTR_TASKID, taskId)
				.set(ConstInterface.MG_ATTR_EXP_IDX, expId).set(ConstInterface.MG_ATTR_EXP_TYPE, expType)
				.set(ConstInterface.MG_ATTR_LEN, length);
		}

		/// <summary>
		/// appends the command; a stand-alone one is a whole request
		/// </summary>
		protected internal virtual void buildXML(StringBuilder message, bool standAlone)
		{
			if (standAlone)
			{
				set(ConstInterface.MG_ATTR_STANDALONE, "1");
				message.Append(ConstInterface.MG_TAG_OPEN);
			}
			message.Append(ConstInterface.START_TAG + ConstInterface.MG_TAG_COMMAND + " " + ConstInterface.MG_ATTR_TYPE + "=\"" + type + "\"");
			foreach (string name in names)
				message.Append(" " + name + "=\"" + SecurityElement.Escape((string)attrs[name]) + "\"");
			message.Append(ConstInterface.TAG_TERM);
			if (standAlone)
				message.Append(ConstInterface.TAG_OPEN + "/" + ConstInterface.MG_TAG_XML + ConstInterface.TAG_CLOSE);
		}

		/// <summary>
		/// sends the unload with the id of the task that opens over the top window; the server's
		/// answer is the page that replaces the top window, and the client ends
		/// </summary>
		protected internal virtual void execTopWindowOverlay(string overlayingTaskId)
		{
			set(ConstInterface.MG_ATTR_OVERLAY, overlayingTaskId);
			StringBuilder request = new StringBuilder();
			buildXML(request, true);
			EventsManager eventsManager = clientManager.getEventsManager();
			string url = clientManager.getServer().getServerURL() + "?CTX=" + HttpUtility.UrlEncode(eventsManager.getContextId())
				+ "&SESSION=" + eventsManager.getSessionCount() + "&DATA=" + HttpUtility.UrlEncode(request.ToString());
			GUIManager guiManager = clientManager.getGUIManager();
			guiManager.abort(url, true, true, "_top");
			guiManager.setAborting();
		}

		/// <summary>
		/// reads a command of a reply at the parser's cursor
		/// </summary>
		protected internal static Command fillData(ClientManager cm)
		{
			Hashtable attrs = cm.getXMLParser().getTagAttributes();
			string type = (string)attrs[ConstInterface.MG_ATTR_TYPE];
			Command cmd = new Command(type == null || type.Length == 0 ? ' ' : type[0], cm);
			foreach (DictionaryEntry attr in attrs)
				cmd.set((string)attr.Key, attr.Value);
			return cmd;
		}

		/// <summary>
		/// runs a command of a reply
		/// </summary>
		protected internal virtual void execute()
		{
			switch (type)
			{
				case ConstInterface.CMD_TYPE_VERIFY:
					EventHandler.verify(clientManager, (string)attrs[ConstInterface.MG_ATTR_TEXT], attrs);
					break;
				case ConstInterface.CMD_TYPE_RESULT:
					clientManager.getServer().setResult((string)attrs[ConstInterface.MG_ATTR_VALUE]);
					break;
				case ConstInterface.CMD_TYPE_ABORT:
				case ConstInterface.CMD_TYPE_TRANSACTION:
					Task task = clientManager.getMgDataTab().getTaskByID((string)attrs[ConstInterface.MG_ATTR_TASKID]);
					if (task != null && type == ConstInterface.CMD_TYPE_ABORT)
						task.endTask(false, false);
					else if (type == ConstInterface.CMD_TYPE_ABORT && !clientManager.getEventsManager().ignoreUnknownAbort())
						clientManager.writeErrorToLog("in Command.execute(): abort of an unknown task: " + attrs[ConstInterface.MG_ATTR_TASKID]);
					else if (task != null)
						task.setTransactionFailed(!XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_ACK]));
					break;
				default:
					clientManager.writeErrorToLog("in Command.execute(): no such command type from the server: " + type);
					break;
			}
		}
	}
}
