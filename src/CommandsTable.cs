using System;

namespace browserClient
{
	/// <summary>
	/// The commands of a window waiting to be sent to the server.
	/// </summary>
	class CommandsTable
	{
		protected internal virtual void addCmd(Command cmd)
		{
			throw new NotImplementedException();
		}
	}
}
