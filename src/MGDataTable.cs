using System;

namespace browserClient
{
	/// <summary>
	/// The windows of the client; a window's number is its index.
	/// </summary>
	class MGDataTable
	{
		private readonly System.Collections.ArrayList mgDatas = new System.Collections.ArrayList();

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
			throw new NotImplementedException();
		}

		protected internal virtual MGData[] getDescendentMgds(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getNextTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTaskByID(string taskId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int locateFrame(string frame)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int locateWindow(string winName)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void startTasksIteration()
		{
			throw new NotImplementedException();
		}
	}
}
