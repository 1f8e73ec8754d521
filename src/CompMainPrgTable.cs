using System;

namespace browserClient
{
	/// <summary>
	/// The main programs of the components, whose handlers are tried after the tasks' own.
	/// </summary>
	class CompMainPrgTable
	{
		protected internal CompMainPrgTable(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;compmainprg&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			throw new NotImplementedException();
		}
	}
}
