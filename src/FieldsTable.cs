using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The fields of a task by their index.
	/// </summary>
	class FieldsTable
	{
		private readonly ArrayList fields = new ArrayList();

		protected internal virtual void addField(Field field)
		{
			fields.Add(field);
		}

		/// <summary>
		/// the field of the index; null outside the table
		/// </summary>
		protected internal virtual Field getField(int idx)
		{
			return (idx < 0 || idx >= fields.Count) ? null : (Field)fields[idx];
		}

		protected internal virtual int getSize()
		{
			return fields.Count;
		}
	}
}
