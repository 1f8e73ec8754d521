using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The data of a task's sub-tasks that the client keeps between requests, by the sub-task's
	/// id, so that a refresh of the screen shows them without asking the server again. A refresh
	/// of the view, or the server's &lt;cacheDelList&gt;, drops it.
	/// </summary>
	class TaskCache
	{
		private readonly Hashtable entries = new Hashtable();

		protected internal virtual void remove(string taskId)
		{
			entries.Remove(taskId);
		}

		protected internal virtual void clearCache()
		{
			entries.Clear();
		}
	}
}
