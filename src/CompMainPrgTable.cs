using System;

namespace browserClient
{
	/// <summary>
	/// The main programs of the components, whose handlers are tried after the tasks' own.
	/// </summary>
	class CompMainPrgTable
	{
	}
}
