using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The tasks of a window in the order they were read.
	/// </summary>
	class TasksTable
	{
		private readonly ArrayList tasks = new ArrayList();

		protected internal virtual void addTask(Task task)
		{
			tasks.Add(task);
		}

		protected internal virtual int getSize()
		{
			return tasks.Count;
		}

		protected internal virtual Task getTask(int idx)
		{
			return (Task)tasks[idx];
		}
	}
}
