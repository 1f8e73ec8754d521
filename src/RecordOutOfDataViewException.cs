using System;

namespace browserClient
{
	/// <summary>
	/// A record asked for outside the records that the data view has fetched. It is a
	/// SystemException, as the callers catch it.
	/// </summary>
	class RecordOutOfDataViewException : SystemException
	{
		protected internal RecordOutOfDataViewException(string message) : base(message)
		{
		}
	}
}
