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

		protected internal MGData(ClientManager clientManager, int id, MGData parent, bool modal)
		{
			this.clientManager = clientManager;
			this.id = id;
			this.parent = parent;
			this.modal = modal;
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
			throw new NotImplementedException();
		}

		protected internal virtual HandlersTable getExpHandlers()
		{
			throw new NotImplementedException();
		}

		protected internal virtual CommandsTable getServerCmdsTab()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;helptable&gt; at the parser's cursor: the help items of the window's tasks
		/// </summary>
		protected internal virtual void fillHelpTable()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void startSon()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void waitForSon()
		{
			throw new NotImplementedException();
		}
	}
}
