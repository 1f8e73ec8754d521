using System;

namespace browserClient
{
	/// <summary>
	/// A handler of a task: the event it handles and the operations it runs.
	/// </summary>
	class EventHandler
	{
		/// <summary>
		/// what execute tells its caller: whether the handler ran, and whether the event goes on to
		/// the next handlers
		/// </summary>
		internal class RetVals
		{
			protected internal bool propagate;
			protected internal bool enabled;
		}

		protected internal virtual RetVals execute(RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Event getEvent()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isNonSpecificHandlerOf(RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isSpecificHandlerOf(RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}
	}
}
