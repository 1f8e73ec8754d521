using System;

namespace browserClient
{
	/// <summary>
	/// Walks the handlers that may handle an event, in the order they are tried.
	/// </summary>
	class EventHandlerPosition
	{
		protected internal EventHandlerPosition(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void init(RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}

		protected internal virtual EventHandler getNext()
		{
			throw new NotImplementedException();
		}

		protected internal virtual EventHandler getNext(RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}
	}
}
