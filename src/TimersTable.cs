using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The timers of the tasks: every so many seconds a timer event for its task. The window's idle
	/// timer polls the table on the GUI thread; the events that are due go to the engine like the
	/// page's own timer events.
	/// </summary>
	class TimersTable
	{
		private readonly ClientManager clientManager;
		// {seconds, task id, next due time in milliseconds}
		private readonly ArrayList timers = new ArrayList();

		protected internal TimersTable(ClientManager cm)
		{
			this.clientManager = cm;
		}

		private static long now()
		{
			return (DateTime.Now.Ticks - 621355968000000000) / 10000;
		}

		protected internal virtual void add(int seconds, string taskId)
		{
			lock (timers)
				timers.Add(new object[]{seconds, taskId, now() + seconds * 1000L});
		}

		protected internal virtual void removeByTaskId(string taskId)
		{
			lock (timers)
			{
				for (int i = timers.Count - 1; i >= 0; i--)
				{
					if (taskId.Equals(((object[])timers[i])[1]))
						timers.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// whether a timer is due
		/// </summary>
		protected internal virtual bool willExecute()
		{
			lock (timers)
			{
				foreach (object[] timer in timers)
				{
					if ((long)timer[2] <= now())
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// raises the timer event of each timer that is due, and sets when it is due next
		/// </summary>
		protected internal virtual void execute()
		{
			ArrayList due = new ArrayList();
			lock (timers)
			{
				foreach (object[] timer in timers)
				{
					if ((long)timer[2] <= now())
					{
						timer[2] = now() + (int)timer[0] * 1000L;
						due.Add(timer);
					}
				}
			}
			foreach (object[] timer in due)
			{
				Task task = clientManager.getMgDataTab().getTaskByID((string)timer[1]);
				if (task == null)
					continue;
				int winNum = task.getWinNum();
				clientManager.getEventProcessor().callProcessEvent(ConstInterface.TIMER, "", "" + timer[0], "",
					task.getTaskId(), "" + winNum, "", "", winNum);
			}
		}
	}
}
