using System;

namespace browserClient
{
	/// <summary>
	/// The link to the application server: requests, replies and recovery.
	/// </summary>
	class Server
	{
		private FlowMonitorQueue flowMonitor;

		protected internal virtual void callAppServer(bool flag)
		{
			throw new NotImplementedException();
		}

		protected internal virtual long generateReqId()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getServerURL()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string pingSrvr(string url, long reqId)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setFlowMonitor(FlowMonitorQueue flowMonitor)
		{
			this.flowMonitor = flowMonitor;
		}

		protected internal virtual void setIsFormCanceled(bool canceled)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setProxyParams(string username, string password, string domain, string extra)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setServerParams(string username, string password, string domain, string extra)
		{
			throw new NotImplementedException();
		}
	}
}
