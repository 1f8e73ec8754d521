using System;

namespace browserClient
{
	/// <summary>
	/// An event definition: what raises a handler or a user event.
	/// </summary>
	class Event
	{
		protected internal Event userEvt;

		protected internal virtual char forceExit()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getType()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setType(char type)
		{
			throw new NotImplementedException();
		}
	}
}
