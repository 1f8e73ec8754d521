using System;

namespace browserClient
{
	/// <summary>
	/// The data of one window or frame: its tasks, server commands and the GUI commands its engine
	/// thread sends to the GUI thread.
	/// </summary>
	class MGData
	{
		private readonly ClientManager clientManager;
		private readonly int id;
		private readonly MGData parent;
		private readonly bool modal;
		private readonly TasksTable taskTab = new TasksTable();
		// the GUI commands of the engine thread, which the GUI thread runs
		private readonly Queue guiCmds = new Queue(0);
		private char unloadState_ = ConstInterface.UNLOAD_STATE_NONE;
		private bool aborting = false;
		private string frameName;
		private string winName;
		// the modal window opened from this one
		private MGData son;
		private readonly ColorTable colorTable;
		private readonly CommandsTable serverCmdsTab = new CommandsTable();
		// the handlers of expression events of the window's tasks, which the idle timer runs
		private readonly HandlersTable expHandlers = new HandlersTable();
		// help item index -> its text
		private readonly System.Collections.Hashtable helpItems = new System.Collections.Hashtable();

		protected internal MGData(ClientManager clientManager, int id, MGData parent, bool modal)
		{
			this.clientManager = clientManager;
			this.id = id;
			this.parent = parent;
			this.modal = modal;
			colorTable = new ColorTable(clientManager);
		}

		/// <summary>
		/// the window's number
		/// </summary>
		protected internal virtual int getId()
		{
			return id;
		}

		/// <summary>
		/// the window of the task that opened this one; null for the main window
		/// </summary>
		protected internal virtual MGData getParentMGdata()
		{
			return parent;
		}

		protected internal virtual bool isModal()
		{
			return modal;
		}

		protected internal virtual bool isAborting()
		{
			return aborting;
		}

		protected internal virtual char unloadState()
		{
			return unloadState_;
		}

		protected internal virtual void putGuiCmd(Object guiCmd)
		{
			guiCmds.put(guiCmd);
		}

		/// <summary>
		/// takes the next GUI command; null when there is none
		/// </summary>
		protected internal virtual Object getGuiCmd()
		{
			return guiCmds.get(false);
		}

		protected internal virtual string getFrameName()
		{
			return frameName;
		}

		protected internal virtual void setFrameName(string frameName)
		{
			this.frameName = frameName;
		}

		protected internal virtual string getWinName()
		{
			return winName;
		}

		protected internal virtual void setWinName(string winName)
		{
			this.winName = winName;
		}

		protected internal virtual TasksTable getTaskTab()
		{
			return taskTab;
		}

		/// <summary>
		/// the task the window was opened for; null before a task is read
		/// </summary>
		protected internal virtual Task getFirstTask()
		{
			return taskTab.getSize() == 0 ? null : taskTab.getTask(0);
		}

		/// <summary>
		/// the task of the id; null when the window has none
		/// </summary>
		protected internal virtual Task getTask(string taskId)
		{
			for (int i = 0; i < taskTab.getSize(); i++)
			{
				if (taskTab.getTask(i).getTaskId().Equals(taskId))
					return taskTab.getTask(i);
			}
			return null;
		}

		protected internal virtual ColorTable getColorTable()
		{
			return colorTable;
		}

		protected internal virtual HandlersTable getExpHandlers()
		{
			return expHandlers;
		}

		/// <summary>
		/// ends the window: it drops its GUI commands from now on, and the page closes it (the
		/// main window's page is emptied)
		/// </summary>
		protected internal virtual void abort()
		{
			aborting = true;
			unloadState_ = ConstInterface.UNLOAD_STATE_INPROCESS;
			GUIManager guiManager = clientManager.getGUIManager();
			int prevWnd = guiManager.getCurrWnd();
			guiManager.setCurrWnd(id);
			try
			{
				guiManager.abort();
			}
			finally
			{
				guiManager.setCurrWnd(prevWnd);
			}
		}

		/// <summary>
		/// the commands of the window waiting to be sent to the server
		/// </summary>
		protected internal virtual CommandsTable getServerCmdsTab()
		{
			return serverCmdsTab;
		}

		/// <summary>
		/// reads the &lt;helptable&gt; at the parser's cursor: &lt;helpitem id=".." val="text"/&gt;s
		/// </summary>
		protected internal virtual void fillHelpTable()
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_HELPITEM))
			{
				System.Collections.Hashtable attrs = xmlParser.getTagAttributes();
				helpItems[XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ID])] = attrs[ConstInterface.MG_ATTR_VALUE];
			}
			if (("/" + ConstInterface.MG_TAG_HELPTABLE).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		/// <summary>
		/// the text of the help item of the index; null when the window has none
		/// </summary>
		protected internal virtual string getHelpItem(int idx)
		{
			return (string)helpItems[idx];
		}

		/// <summary>
		/// starts the window's program on its engine thread: the forms' subforms and tabbing
		/// order, the page's ids of every control, then the first task
		/// </summary>
		protected internal virtual void start()
		{
			GUIManager guiManager = clientManager.getGUIManager();
			System.Collections.ArrayList controls = new System.Collections.ArrayList();
			System.Text.StringBuilder names = new System.Text.StringBuilder();
			for (int i = 0; i < taskTab.getSize(); i++)
			{
				Form form = taskTab.getTask(i).getForm();
				if (form == null)
					continue;
				form.init();
				for (int c = 0; c < form.getCtrlCount(); c++)
				{
					Control ctrl = form.getCtrl(c);
					controls.Add(ctrl);
					names.Append(ctrl.getHtmlNames());
				}
			}
			for (int i = 0; i < taskTab.getSize(); i++)
			{
				Task task = taskTab.getTask(i);
				if (task.getForm() != null && !task.isSubForm())
					task.getForm().combineTabbingOrder(null);
			}
			string[] ids = XMLparser.tokenize(guiManager.getCtrlIds(names.ToString(), id), ConstInterface.COM_DELIMITER);
			foreach (Control ctrl in controls)
			{
				ctrl.setHtmlId(ids);
				guiManager.setNumToCtrl(ctrl);
			}
			if (getFirstTask() != null)
				getFirstTask().start();
		}

		/// <summary>
		/// shows the modal window that the last reply opened from this one
		/// </summary>
		protected internal virtual void startSon()
		{
			son = clientManager.startSon(this);
		}

		/// <summary>
		/// runs the modal window until it ends
		/// </summary>
		protected internal virtual void waitForSon()
		{
			clientManager.waitForSon(son);
			son = null;
		}
	}
}
