using System;

namespace browserClient
{
	/// <summary>
	/// The controls of a form by their index.
	/// </summary>
	class ControlTable
	{
		protected internal ControlTable(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillData(Task task)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getControlFromTable(Control table)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getControlIdx(Control ctrl, bool includeSubs)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getCtrl(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getCtrl(string ctrlName)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}
	}
}
