using System;
using System.Collections;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// The commands of a window waiting to be sent to the server.
	/// </summary>
	class CommandsTable
	{
		private readonly ArrayList commands = new ArrayList();

		protected internal virtual void addCmd(Command cmd)
		{
			lock (commands)
				commands.Add(cmd);
		}

		/// <summary>
		/// appends the commands to the request and empties the table
		/// </summary>
		protected internal virtual void buildXML(StringBuilder message)
		{
			lock (commands)
			{
				foreach (Command cmd in commands)
					cmd.buildXML(message, false);
				commands.Clear();
			}
		}
	}
}
