using System;

namespace browserClient
{
	/// <summary>
	/// The handlers of a task or of a window's expression events.
	/// </summary>
	class HandlersTable
	{
		protected internal virtual EventHandler getHandler(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}
	}
}
