using System;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// An event raised at run time, with the task, control and line it came from.
	/// </summary>
	class RunTimeEvent : Event
	{
		protected internal RunTimeEvent(Task task)
		{
			throw new NotImplementedException();
		}

		protected internal RunTimeEvent(Control ctrl, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal RunTimeEvent(Event evt, RunTimeEvent rtEvt)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void buildXML(StringBuilder message)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool equals(Event evt)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void fillData(Task task)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getBrkLevel(bool fullName)
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getCtrl()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getInternalCode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual KeyboardItem getKbdItm()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getLineInTable()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getRefreshType()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Event getUserEvent()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool inForceDel()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isFromServer()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isImmediate()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isQuit()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void resetFromServer()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool reversibleExit()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setArgList(ArgumentsList argList)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setCtrl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setInForceDel()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setInternal(int code)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setIsRealRefresh(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setNonReversibleExit()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setPublicName()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setQuit(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setTask(Task task)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// the event that an event of the page stands for in the task
		/// </summary>
		protected internal RunTimeEvent(JSeventDetails jsed, Task task, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;eventsqueue&gt; at the parser's cursor: the events the server queues for the client
		/// </summary>
		protected internal static void fillEventsQueue(ClientManager cm)
		{
			throw new NotImplementedException();
		}
	}
}
