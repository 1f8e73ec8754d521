using System;

namespace browserClient
{
	/// <summary>
	/// The records of a task kept by the client between server requests.
	/// </summary>
	class TaskCache
	{
		protected internal virtual void clearCache()
		{
			throw new NotImplementedException();
		}
	}
}
