using System;

namespace browserClient
{
	/// <summary>
	/// The data of one window or frame: its tasks, server commands and the GUI commands its engine thread waits for.
	/// </summary>
	class MGData
	{
		protected internal virtual ColorTable getColorTable()
		{
			throw new NotImplementedException();
		}

		protected internal virtual HandlersTable getExpHandlers()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getFirstTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getFrameName()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Object getGuiCmd()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getId()
		{
			throw new NotImplementedException();
		}

		protected internal virtual MGData getParentMGdata()
		{
			throw new NotImplementedException();
		}

		protected internal virtual CommandsTable getServerCmdsTab()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTask(string taskId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual TasksTable getTaskTab()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getWinName()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isAborting()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isModal()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void putGuiCmd(Object guiCmd)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setFrameName(string frameName)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setWinName(string winName)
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

		protected internal virtual char unloadState()
		{
			throw new NotImplementedException();
		}
	}
}
