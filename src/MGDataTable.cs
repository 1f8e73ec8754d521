using System;

namespace browserClient
{
	/// <summary>
	/// The windows of the client; a window's number is its index.
	/// </summary>
	class MGDataTable
	{
		protected internal virtual MGData getMGData(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getMgDataIdx(MGData mgd)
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

		protected internal virtual int getSize()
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
