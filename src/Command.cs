using System;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// A command sent to the server in a request.
	/// </summary>
	class Command
	{
		protected internal static Command createEventCommand(string taskId, int magicEvent, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal static Command createExecOperCommand(string taskId, string handlerId, int operIdx, int ditIdx, string val, ClientManager cm, string callingTaskId, bool flag)
		{
			throw new NotImplementedException();
		}

		protected internal static Command createNonReversibleExitCommand(string taskId, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal static Command createRealRefreshCommand(string taskId, int magicEvent, ClientManager cm, RunTimeEvent evt)
		{
			throw new NotImplementedException();
		}

		protected internal static Command createScreenRefreshCommand(string taskId, int magicEvent, int topRecId, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal static Command createUnloadCommand(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void buildXML(StringBuilder message, bool standAlone)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void execTopWindowOverlay(string overlayingTaskId)
		{
			throw new NotImplementedException();
		}
	}
}
