using System;
using System.Collections;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// A task of a window: its properties, expressions, data view, form, handlers and run-time
	/// state. It is read from &lt;task taskid=".." ctl_idx=".." level=".."&gt; holding, in this order,
	/// &lt;exptable&gt;, the task's &lt;prop&gt;s, &lt;dvheader&gt;, &lt;form&gt;, &lt;dataview&gt;,
	/// &lt;userevents&gt;, &lt;eventhandlers&gt; and its sub-tasks.
	/// </summary>
	class Task
	{
		protected internal const int FLOW_BACK = -1;

		private const int PROP_NAME = 46;
		private const int PROP_TASK_MODE = 197;
		private const int PROP_END_COND = 198;
		private const int PROP_END_COND_EVAL = 199;
		private const int TASK_PREFIX = 1001;
		private const int TASK_SUFFIX = 1002;
		private const int RECORD_PREFIX = 1003;
		private const int RECORD_SUFFIX = 1004;
		private const int CONTROL_SUFFIX = 1006;

		private readonly ClientManager clientManager;
		private readonly XMLparser xmlParser;
		private readonly PropTable propTab;
		private readonly DataView dataView;
		private readonly TaskCache taskCache = new TaskCache();
		private readonly Hashtable expTab = new Hashtable();
		private readonly HandlersTable handlersTab = new HandlersTable();
		private readonly ArrayList userEvents = new ArrayList();
		private readonly ArrayList subTasks = new ArrayList();
		private string taskId;
		private int compIdx = 0;
		private MGData mgd;
		private Task parent;
		private Task contextTask;
		private Form form;

		private char level = ' ';
		private char originalTaskMode = ' ';
		// where the task's transaction ends: 'P' each record, 'T' the task, 'O' it has none
		private char transLevel = ConstInterface.TRANS_NONE;
		private bool transFailed = false;
		private int flowMode = 0;
		private int direction = 0;
		private bool started = false;
		private bool aborting = false;
		private bool tryingToStop = false;
		private bool execEndTask = false;
		private bool inRecordSuffix = false;
		private bool inCreateLine = false;
		private bool inSelect_ = false;
		private bool recordSpinning = false;
		private bool afterRetry = false;
		private bool preventRecordSuffix = false;
		private bool firstRecordCycle = true;
		private Control lastParkedCtrl;
		private Control currVerifyCtrl;
		private Control lastModifiedCtrl;

		protected internal Task(ClientManager cm)
		{
			clientManager = cm;
			xmlParser = cm.getXMLParser();
			propTab = new PropTable(cm);
			dataView = new DataView(this, cm);
			contextTask = this;
		}

		/* ------------------------------ parsing ------------------------------ */

		/// <summary>
		/// reads the &lt;task&gt; at the parser's cursor: a task the client has is read anew (a
		/// reply that refreshes it), another is a new task of the window
		/// </summary>
		protected internal static void fillTask(ClientManager cm, MGData mgd, Task parent)
		{
			XMLparser xmlParser = cm.getXMLParser();
			int tagStart = xmlParser.getCurrIndex();
			string taskId = (string)xmlParser.getTagAttributes()[ConstInterface.MG_ATTR_TASKID];
			xmlParser.setCurrIndex(tagStart);
			Task task = taskId == null ? null : cm.getMgDataTab().getTaskByID(taskId);
			(task == null ? new Task(cm) : task).fillData(mgd, parent);
		}

		/// <summary>
		/// reads the &lt;task&gt; at the parser's cursor into the window's tasks, with its sub-tasks
		/// </summary>
		protected internal virtual void fillData(MGData mgd, Task parent)
		{
			Hashtable attrs = xmlParser.getTagAttributes();
			if (this.mgd == null)
			{
				this.mgd = mgd;
				this.parent = parent;
				mgd.getTaskTab().addTask(this);
				if (parent != null)
					parent.subTasks.Add(this);
			}
			taskId = (string)attrs[ConstInterface.MG_ATTR_TASKID];
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_CTL_IDX))
				compIdx = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_CTL_IDX]);
			string transLevelAttr = (string)attrs[ConstInterface.MG_ATTR_TRANS_LEVEL];
			if (transLevelAttr != null && transLevelAttr.Length > 0)
				transLevel = transLevelAttr[0];

			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_EXPTABLE))
					fillExpTable();
				else if (tag.Equals(ConstInterface.MG_TAG_PROP))
					propTab.fillData(this, Property.PARENT_TYPE_TASK, this);
				else if (tag.Equals(ConstInterface.MG_TAG_DVHEADER))
					dataView.fillHeaderData();
				else if (tag.Equals(ConstInterface.MG_TAG_FORM))
				{
					form = new Form(clientManager);
					form.fillData(this);
				}
				else if (tag.Equals(ConstInterface.MG_TAG_DATAVIEW))
					dataView.fillData();
				else if (tag.Equals(ConstInterface.MG_TAG_EVENTHANDLERS))
					handlersTab.fillData(this);
				else if (tag.Equals(ConstInterface.MG_TAG_USER_EVENTS))
					fillUserEvents();
				else if (tag.Equals(ConstInterface.MG_TAG_TASK))
					fillTask(clientManager, mgd, this);
				else if (tag.Equals("/" + ConstInterface.MG_TAG_TASK))
				{
					xmlParser.setCurrIndex2EndOfTag();
					break;
				}
				else
				{
					clientManager.writeErrorToLog("There is no such tag in Task, Task.fillData skips " + tag);
					xmlParser.setCurrIndex2EndOfTag();
				}
			}
		}

		/// <summary>
		/// reads the &lt;exptable&gt; of &lt;exp .../&gt;s at the parser's cursor
		/// </summary>
		private void fillExpTable()
		{
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_EXP))
			{
				Expression exp = new Expression(this, clientManager);
				exp.fillData();
				expTab[exp.getId()] = exp;
			}
			if (("/" + ConstInterface.MG_TAG_EXPTABLE).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		/// <summary>
		/// reads the &lt;userevents&gt; of &lt;event .../&gt;s at the parser's cursor: the user
		/// events that the task defines, by their index
		/// </summary>
		private void fillUserEvents()
		{
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_EVENT))
			{
				Event evt = new Event();
				evt.fillData(this);
				userEvents.Add(evt);
			}
			if (("/" + ConstInterface.MG_TAG_USER_EVENTS).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		/* ------------------------------ identity and lookups ------------------------------ */

		protected internal virtual ClientManager getClientManager()
		{
			return clientManager;
		}

		protected internal virtual string getTaskId()
		{
			return taskId;
		}

		/// <summary>
		/// the index of the task's component, which chooses its environment settings
		/// </summary>
		protected internal virtual int getCompIdx()
		{
			return compIdx;
		}

		protected internal virtual MGData getMGData()
		{
			return mgd;
		}

		protected internal virtual int getWinNum()
		{
			return mgd.getId();
		}

		/// <summary>
		/// the task this one runs in: the owner of its subform, or the task that called it; null
		/// for a root task
		/// </summary>
		protected internal virtual Task getParent()
		{
			return parent;
		}

		protected internal virtual ArrayList getSubTasks()
		{
			return subTasks;
		}

		protected internal virtual bool hasSubTasks()
		{
			return subTasks.Count > 0;
		}

		/// <summary>
		/// whether the task is the given one or one of its descendants
		/// </summary>
		protected internal virtual bool isDescendentOf(Task task)
		{
			for (Task t = this; t != null; t = t.parent)
			{
				if (t == task)
					return true;
			}
			return false;
		}

		/// <summary>
		/// whether the task is shown in a subform control of its parent
		/// </summary>
		protected internal virtual bool isSubForm()
		{
			return parent != null && parent.form != null && parent.form.getSubFormControl(taskId) != null;
		}

		/// <summary>
		/// the task whose context expressions and handlers run in; the task itself by default
		/// </summary>
		protected internal virtual Task getContextTask()
		{
			return contextTask;
		}

		protected internal virtual void setContextTask(Task context)
		{
			contextTask = context;
		}

		/// <summary>
		/// the names of the tasks from the root down to this one, for the log
		/// </summary>
		protected internal virtual string queryTaskPath()
		{
			StringBuilder path = new StringBuilder();
			for (Task t = this; t != null; t = t.parent)
			{
				Property name = t.getProp(PROP_NAME);
				path.Insert(0, (path.Length > 0 ? "/" : "") + (name == null ? t.taskId : name.getValue()));
			}
			return path.ToString();
		}

		protected internal virtual Form getForm()
		{
			return form;
		}

		protected internal virtual DataView getDataView()
		{
			return dataView;
		}

		protected internal virtual TaskCache getTaskCache()
		{
			return taskCache;
		}

		protected internal virtual HandlersTable getHandlersTab()
		{
			return handlersTab;
		}

		/// <summary>
		/// the user event the task defines at the index; null when it has none
		/// </summary>
		protected internal virtual Event getUserEvent(int idx)
		{
			return (idx < 0 || idx >= userEvents.Count) ? null : (Event)userEvents[idx];
		}

		/// <summary>
		/// the user event of the reference: "index" of this task's, "task id,index" of another's
		/// </summary>
		protected internal virtual Event findUserEvent(string reference)
		{
			int comma = reference.IndexOf(',');
			if (comma < 0)
				return getUserEvent(XMLparser.getInt(reference));
			Task owner = clientManager.getMgDataTab().getTaskByID(reference.Substring(0, comma));
			return owner == null ? null : owner.getUserEvent(XMLparser.getInt(reference.Substring(comma + 1)));
		}

		/// <summary>
		/// the field of a data property "taskIdx,fieldIdx": taskIdx 0 is this task, n its n-th
		/// ancestor; null when there is none
		/// </summary>
		protected internal virtual Field getField(int taskIdx, int fldIdx, bool flag)
		{
			Task task = this;
			for (int i = 0; i < taskIdx && task != null; i++)
				task = task.parent;
			return task == null ? null : task.dataView.getFieldsTab().getField(fldIdx);
		}

		/// <summary>
		/// the field of the control last parked on; null before the first park
		/// </summary>
		protected internal virtual Field getCurrField()
		{
			return lastParkedCtrl == null ? null : lastParkedCtrl.getField();
		}

		protected internal virtual Expression getExpById(int id)
		{
			return (Expression)expTab[id];
		}

		/// <summary>
		/// the text of the help item of the index in the window's help table; null when it has
		/// none
		/// </summary>
		protected internal virtual string getHelpItem(int idx)
		{
			return mgd.getHelpItem(idx);
		}

		/* ------------------------------ properties and mode ------------------------------ */

		protected internal virtual Property getProp(int id)
		{
			return propTab.getPropById(id);
		}

		protected internal virtual bool checkProp(int propId, bool defaultRet)
		{
			Property prop = getProp(propId);
			return prop == null ? defaultRet : prop.getValueBoolean();
		}

		/// <summary>
		/// sets the task's mode (the only property set at run time); a mode given by an
		/// expression becomes a plain value
		/// </summary>
		protected internal virtual void setProp(int propId, char val)
		{
			propTab.setProp(new Property(propId, this, Property.PARENT_TYPE_TASK, "" + val, clientManager));
		}

		/// <summary>
		/// 'E' query, 'M' modify, 'C' create, 'D' delete
		/// </summary>
		protected internal virtual char getMode()
		{
			Property mode = getProp(PROP_TASK_MODE);
			string val = mode == null ? null : mode.getValue();
			return (val == null || val.Length == 0) ? ConstInterface.TASK_MODE_MODIFY : val[0];
		}

		protected internal virtual char getOriginalTaskMode()
		{
			return originalTaskMode;
		}

		protected internal virtual void setOriginalTaskMode(char mode)
		{
			originalTaskMode = mode;
		}

		/// <summary>
		/// whether a deletion must be confirmed because the task runs in delete mode
		/// </summary>
		protected internal virtual bool mustConfirmInDeleteMode()
		{
			return originalTaskMode == ConstInterface.TASK_MODE_DELETE;
		}

		/// <summary>
		/// whether the task takes the property from its parent, so that it is not its own
		/// </summary>
		protected internal virtual bool inheritPropertyFromParent(int propId)
		{
			return parent != null && getProp(propId) == null && parent.getProp(propId) != null;
		}

		/* ------------------------------ run-time state ------------------------------ */

		/// <summary>
		/// ' ' none, 'T' transaction, 'R' record, 'C' control
		/// </summary>
		protected internal virtual char getLevel()
		{
			return level;
		}

		protected internal virtual void setLevel(char level)
		{
			this.level = level;
		}

		protected internal virtual int getFlowMode()
		{
			return flowMode;
		}

		protected internal virtual void setFlowMode(int flowMode)
		{
			this.flowMode = flowMode;
		}

		/// <summary>
		/// the direction of the flow: 1 forward, FLOW_BACK, 0 none
		/// </summary>
		protected internal virtual void setDirection(int direction)
		{
			this.direction = direction;
		}

		protected internal virtual bool getInRecordSuffix()
		{
			return inRecordSuffix;
		}

		protected internal virtual void setInRecordSuffix(bool val)
		{
			inRecordSuffix = val;
		}

		protected internal virtual bool getInCreateLine()
		{
			return inCreateLine;
		}

		protected internal virtual void setInCreateLine(bool val)
		{
			inCreateLine = val;
		}

		protected internal virtual bool inSelect()
		{
			return inSelect_;
		}

		protected internal virtual void setInSelect(bool val)
		{
			inSelect_ = val;
		}

		protected internal virtual bool getRecordSpinning()
		{
			return recordSpinning;
		}

		protected internal virtual void setRecordSpinning(bool val)
		{
			recordSpinning = val;
		}

		protected internal virtual bool getAfterRetry()
		{
			return afterRetry;
		}

		protected internal virtual void setAfterRetry(bool val)
		{
			afterRetry = val;
		}

		protected internal virtual bool getPreventRecordSuffix()
		{
			return preventRecordSuffix;
		}

		protected internal virtual void setPreventRecordSuffix(bool val)
		{
			preventRecordSuffix = val;
		}

		/// <summary>
		/// sets whether the task is still in its first record cycle
		/// </summary>
		protected internal virtual void isFirstRecordCycle(bool val)
		{
			firstRecordCycle = val;
		}

		protected internal virtual Control getLastParkedCtrl()
		{
			return lastParkedCtrl;
		}

		protected internal virtual void setLastParkedCtrl(Control ctrl)
		{
			lastParkedCtrl = ctrl;
		}

		protected internal virtual Control getCurrVerifyCtrl()
		{
			return currVerifyCtrl;
		}

		protected internal virtual void setCurrVerifyCtrl(Control ctrl)
		{
			currVerifyCtrl = ctrl;
		}

		protected internal virtual void setLastModifiedCtrl(Control ctrl)
		{
			lastModifiedCtrl = ctrl;
		}

		/* ------------------------------ life cycle ------------------------------ */

		/// <summary>
		/// starts the task on its window's engine thread: task prefix, the first display of the
		/// form, record prefix and the cursor on the first control that takes it; then the
		/// subform tasks
		/// </summary>
		protected internal virtual void start()
		{
			EventsManager eventsManager = clientManager.getEventsManager();
			eventsManager.handleInternalEvent(this, TASK_PREFIX);
			originalTaskMode = getMode();
			started = true;
			startTimers();
			if (!dataView.isEmpty())
			{
				if (form != null)
				{
					form.setFormRefreshed();
					form.refreshDisplay('F');
				}
				eventsManager.handleInternalEvent(this, RECORD_PREFIX);
				if (form != null && !isSubForm())
					moveToFirstCtrl();
			}
			foreach (Task subTask in subTasks)
			{
				if (subTask.isSubForm())
					subTask.start();
			}
		}

		protected internal virtual bool isStarted()
		{
			return started;
		}

		/// <summary>
		/// whether the task's start has begun
		/// </summary>
		protected internal virtual bool startProcess()
		{
			return started;
		}

		protected internal virtual bool isAborting()
		{
			return aborting;
		}

		protected internal virtual bool isTryingToStop()
		{
			return tryingToStop;
		}

		protected internal virtual bool getExecEndTask()
		{
			return execEndTask;
		}

		/// <summary>
		/// whether the task's end condition holds and is evaluated at this time ('B' before the
		/// record, 'A' after it, 'I' immediately)
		/// </summary>
		protected internal virtual bool evalEndCond(string evalTime)
		{
			Property when = getProp(PROP_END_COND_EVAL);
			string whenVal = when == null ? null : when.getValue();
			if (whenVal == null || !whenVal.StartsWith(evalTime))
				return false;
			return checkProp(PROP_END_COND, false);
		}

		/// <summary>
		/// parks the cursor on the first control of the task's form that takes it
		/// </summary>
		protected internal virtual void moveToFirstCtrl()
		{
			if (form != null && form.getFirstParkableCtrl() != null)
				form.moveToFirstCtrl(false);
		}

		/// <summary>
		/// shows the task's form again
		/// </summary>
		protected internal virtual void refreshDisplay(bool flag)
		{
			if (form != null && !isAborting() && dataView.getCurrRec() != null)
				form.refreshDisplay('F');
		}

		/// <summary>
		/// whether the subform tasks must be shown again for the record entered
		/// </summary>
		protected internal virtual bool checkRefreshSubTasks()
		{
			foreach (Task subTask in subTasks)
			{
				if (subTask.isSubForm())
					return true;
			}
			return false;
		}

		/// <summary>
		/// raises the record-level event on the subform tasks, until one stops the execution
		/// </summary>
		protected internal virtual void handleEventOnSlaveTasks(int internalEvtCode)
		{
			EventsManager eventsManager = clientManager.getEventsManager();
			foreach (Task subTask in subTasks)
			{
				if (eventsManager.stopExecution())
					break;
				if (subTask.isSubForm() && subTask.isStarted())
					eventsManager.handleInternalEvent(subTask, internalEvtCode);
			}
		}

		/// <summary>
		/// starts the timers of the task's timer handlers, gives the window its expression
		/// handlers, and starts the window's idle timer (the environment's idletime, or a second)
		/// that runs both
		/// </summary>
		private void startTimers()
		{
			GUIManager guiManager = clientManager.getGUIManager();
			bool idleNeeded = false;
			for (int i = 0; i < handlersTab.getSize(); i++)
			{
				Event evt = handlersTab.getHandler(i).getEvent();
				if (evt.getType() == ConstInterface.EVENT_TYPE_TIMER)
					guiManager.startTimer(evt.seconds, false, this);
				else if (evt.getType() == ConstInterface.EVENT_TYPE_EXPRESSION)
					mgd.getExpHandlers().add(handlersTab.getHandler(i));
				else
					continue;
				idleNeeded = true;
			}
			if (idleNeeded)
				guiManager.startTimer(Math.Max(1, clientManager.getEnvironment().getIdleTime(compIdx)), true, this);
		}

		/// <summary>
		/// ends the task: the suffixes of its control and record, its sub-tasks, its task suffix;
		/// a reversible exit that one of them stops does not end it. The task that opened the
		/// window ends the window too. It tells whether the task ended.
		/// </summary>
		protected internal virtual bool endTask(bool reversibleExit, bool onlyDescs)
		{
			if (aborting)
				return true;
			EventsManager eventsManager = clientManager.getEventsManager();
			tryingToStop = true;
			execEndTask = false;
			try
			{
				if (level == ConstInterface.TASK_LEVEL_CONTROL && lastParkedCtrl != null)
					eventsManager.handleInternalEvent(lastParkedCtrl, CONTROL_SUFFIX);
				if (!(eventsManager.stopExecution() && reversibleExit) && level == ConstInterface.TASK_LEVEL_RECORD)
					eventsManager.handleInternalEvent(this, RECORD_SUFFIX);
				if (eventsManager.stopExecution() && reversibleExit)
					return false;
				foreach (Task subTask in subTasks.ToArray())
				{
					if (!subTask.endTask(reversibleExit, onlyDescs) && reversibleExit)
						return false;
				}
				eventsManager.handleInternalEvent(this, TASK_SUFFIX);
				if (eventsManager.stopExecution() && reversibleExit)
					return false;
				// a transaction at the task level ends with the task
				if (!checkAndCommit(reversibleExit, ConstInterface.TRANS_TASK_PREFIX) && reversibleExit)
					return false;
				aborting = true;
				clientManager.getGUIManager().removeTimers(this);
				if (form != null)
					form.removeRefsToCtrls();
				if (this == mgd.getFirstTask())
					mgd.abort();
				return true;
			}
			finally
			{
				tryingToStop = false;
			}
		}

		/// <summary>
		/// commits the changed records to the server when the task's transaction ends at this
		/// level ('P' each record, 'T' the task); a task with no transaction commits nothing. The
		/// reply's transaction command tells whether the commit failed.
		/// </summary>
		protected internal virtual bool checkAndCommit(bool reversibleExit, char when)
		{
			transFailed = false;
			bool changed = when == ConstInterface.TRANS_TASK_PREFIX ? dataView.changedSinceCommit()
				: dataView.hasModifiedRecs();
			if (transLevel != when || !changed)
				return true;
			mgd.getServerCmdsTab().addCmd(Command.createTransactionCommand(taskId, clientManager));
			clientManager.getServer().callAppServer(false);
			if (!transFailed)
				dataView.setCommitted();
			return !transFailed;
		}

		/// <summary>
		/// the server's answer to a commit of the task
		/// </summary>
		protected internal virtual void setTransactionFailed(bool failed)
		{
			transFailed = failed;
		}

		/// <summary>
		/// whether the last commit of the transaction at this level failed
		/// </summary>
		protected internal virtual bool transactionFailed(char level)
		{
			return transFailed && level == transLevel;
		}
	}
}
