using System;

namespace browserClient
{
	/// <summary>
	/// The arguments of a hyperlink, style or raised event.
	/// </summary>
	class ArgumentsList
	{
		protected internal ArgumentsList(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillList(string argsStr, Task task)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getArgValue(int idx, char expType, int expSize)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string toURL(bool isMagicURL)
		{
			throw new NotImplementedException();
		}
	}
}
