using System;

namespace browserClient
{
	/// <summary>
	/// What ran, recorded for the server's flow monitor.
	/// </summary>
	class FlowMonitorQueue
	{
		private readonly ClientManager clientManager;

		protected internal FlowMonitorQueue(ClientManager cm)
		{
			this.clientManager = cm;
		}

		protected internal virtual void addTaskEvent(string brkLevel, int flowType)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void addTaskFlowRec(int internalCode, int phase)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;flwmtr_config&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			throw new NotImplementedException();
		}
	}
}
