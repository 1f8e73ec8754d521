using System;

namespace browserClient
{
	/// <summary>
	/// The windows of the client; a window's number is its index.
	/// </summary>
	class MGDataTable
	{
		private readonly ClientManager clientManager;
		private readonly System.Collections.ArrayList mgDatas = new System.Collections.ArrayList();
		private System.Collections.IEnumerator tasksIteration;

		protected internal MGDataTable(ClientManager clientManager)
		{
			this.clientManager = clientManager;
		}

		/// <summary>
		/// the tasks of every window, in the windows' order
		/// </summary>
		private System.Collections.ArrayList allTasks()
		{
			System.Collections.ArrayList tasks = new System.Collections.ArrayList();
			for (int i = 0; i < getSize(); i++)
			{
				MGData mgd = getMGData(i);
				for (int t = 0; mgd != null && t < mgd.getTaskTab().getSize(); t++)
					tasks.Add(mgd.getTaskTab().getTask(t));
			}
			return tasks;
		}

		/// <summary>
		/// puts the window's data at its number, in place of the one there
		/// </summary>
		protected internal virtual void addMGData(MGData mgd, int idx)
		{
			lock (mgDatas)
			{
				while (mgDatas.Count <= idx)
					mgDatas.Add(null);
				mgDatas[idx] = mgd;
			}
		}

		/// <summary>
		/// the data of the window; null for a number no window has
		/// </summary>
		protected internal virtual MGData getMGData(int idx)
		{
			lock (mgDatas)
				return (idx < 0 || idx >= mgDatas.Count) ? null : (MGData)mgDatas[idx];
		}

		protected internal virtual int getMgDataIdx(MGData mgd)
		{
			lock (mgDatas)
				return mgDatas.IndexOf(mgd);
		}

		protected internal virtual int getSize()
		{
			lock (mgDatas)
				return mgDatas.Count;
		}

		/// <summary>
		/// reads the &lt;cacheDelList&gt; at the parser's cursor: the cached tasks to forget
		/// </summary>
		protected internal virtual void fillCacheDelList()
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			foreach (string taskId in XMLparser.tokenize(xmlParser.getTagText(ConstInterface.MG_TAG_DEL_LIST), ","))
			{
				Task task = getTaskByID(taskId.Trim());
				if (task != null)
					task.getTaskCache().clearCache();
			}
		}

		protected internal virtual MGData[] getDescendentMgds(int id)
		{
			System.Collections.ArrayList descendents = new System.Collections.ArrayList();
			for (int i = getSize() - 1; i >= 0; i--)
			{
				MGData mgd = getMGData(i);
				if (mgd == null || mgd.getId() == id)
					continue;
				for (MGData parent = mgd.getParentMGdata(); parent != null; parent = parent.getParentMGdata())
				{
					if (parent.getId() == id)
					{
						descendents.Add(mgd);
						break;
					}
				}
			}
			return (MGData[])descendents.ToArray(typeof(MGData));
		}

		protected internal virtual Task getNextTask()
		{
			return tasksIteration.MoveNext() ? (Task)tasksIteration.Current : null;
		}

		protected internal virtual Task getTaskByID(string taskId)
		{
			foreach (Task task in allTasks())
			{
				if (taskId.Equals(task.getTaskId()))
					return task;
			}
			return null;
		}

		protected internal virtual int locateFrame(string frame)
		{
			for (int i = 0; i < getSize(); i++)
			{
				MGData mgd = getMGData(i);
				if (mgd != null && frame.Equals(mgd.getFrameName()))
					return i;
			}
			return -1;
		}

		protected internal virtual int locateWindow(string winName)
		{
			for (int i = 0; i < getSize(); i++)
			{
				MGData mgd = getMGData(i);
				if (mgd != null && winName.Equals(mgd.getWinName()))
					return i;
			}
			return -1;
		}

		protected internal virtual void startTasksIteration()
		{
			tasksIteration = allTasks().GetEnumerator();
		}
	}
}
