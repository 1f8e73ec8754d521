using System;

namespace browserClient
{
	/// <summary>
	/// The tasks of a window in the order they were read.
	/// </summary>
	class TasksTable
	{
		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTask(int idx)
		{
			throw new NotImplementedException();
		}
	}
}
