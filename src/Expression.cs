using System;

namespace browserClient
{
	/// <summary>
	/// An expression of a task's exptable, evaluated by the client or by the server.
	/// </summary>
	class Expression
	{
		protected internal virtual bool computedByClientOnly()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string evaluate(char resType, int length)
		{
			throw new NotImplementedException();
		}
	}
}
