using System;

namespace browserClient
{
	/// <summary>
	/// What ran, recorded for the server's flow monitor.
	/// </summary>
	class FlowMonitorQueue
	{
		protected internal FlowMonitorQueue(ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void addTaskEvent(string brkLevel, int flowType)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void addTaskFlowRec(int internalCode, int phase)
		{
			throw new NotImplementedException();
		}
	}
}
