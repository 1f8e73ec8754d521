using System;

namespace browserClient
{
	/// <summary>
	/// The fields of a task by their index.
	/// </summary>
	class FieldsTable
	{
		protected internal virtual Field getField(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}
	}
}
