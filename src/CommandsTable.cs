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

		/// <summary>
		/// reads the &lt;command&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// appends the commands to the request and empties the table
		/// </summary>
		protected internal virtual void buildXML(System.Text.StringBuilder message)
		{
			throw new NotImplementedException();
		}
	}
}
