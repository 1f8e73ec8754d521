using System;

namespace browserClient
{
	/// <summary>
	/// The properties of a task, form or control.
	/// </summary>
	class PropTable
	{
		protected internal PropTable(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillCSSClass(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillCSSStyle(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillData(Object parentRef, char parType, Task task)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Property getProp(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Property getPropById(int id)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void refreshDisplay(bool forceRefresh, bool onlyRepeatable)
		{
			throw new NotImplementedException();
		}
	}
}
