using System;

namespace browserClient
{
	/// <summary>
	/// The timers of the tasks, polled by the window's idle timer.
	/// </summary>
	class TimersTable
	{
		private readonly ClientManager clientManager;

		protected internal TimersTable(ClientManager cm)
		{
			this.clientManager = cm;
		}

		protected internal virtual void add(int seconds, string taskId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void execute()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void removeByTaskId(string taskId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool willExecute()
		{
			throw new NotImplementedException();
		}
	}
}
