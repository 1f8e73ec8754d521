using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// What ran, recorded for the server's flow monitor while the server has it on
	/// (&lt;flwmtr_config enabled="1" taskflw="1" .../&gt;): the events handled and the record
	/// cycles of the tasks. The records go to the server with the next request.
	/// </summary>
	class FlowMonitorQueue
	{
		private const int FLOW_REC_START = 0;

		private readonly ClientManager clientManager;
		private readonly ArrayList items = new ArrayList();
		private bool enabled = false;
		private bool taskFlow = false;

		protected internal FlowMonitorQueue(ClientManager cm)
		{
			this.clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;flwmtr_config .../&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			Hashtable attrs = clientManager.getXMLParser().getTagAttributes();
			enabled = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_ENABLED]);
			taskFlow = XMLparser.getBoolean((string)attrs[ConstInterface.MG_ATTR_TASKFLW]);
		}

		/// <summary>
		/// records an event handled, at its level
		/// </summary>
		protected internal virtual void addTaskEvent(string brkLevel, int flowType)
		{
			if (enabled)
				add(flowType, brkLevel);
		}

		/// <summary>
		/// records the start (FLOW_REC_START) or end of a task's record cycle
		/// </summary>
		protected internal virtual void addTaskFlowRec(int internalCode, int phase)
		{
			if (enabled && taskFlow)
				add(internalCode, phase == FLOW_REC_START ? ConstInterface.MG_ATTR_START : ConstInterface.MG_ATTR_END);
		}

		/// <summary>
		/// appends the records to a request, &lt;flwmtr_msg&gt;&lt;act type=".." info=".."/&gt;...,
		/// and empties the queue
		/// </summary>
		protected internal virtual void buildXML(System.Text.StringBuilder message)
		{
			lock (items)
			{
				if (items.Count == 0)
					return;
				message.Append(ConstInterface.START_TAG + ConstInterface.MG_TAG_FLWMTR_MSG + ConstInterface.TAG_CLOSE);
				foreach (Object[] item in items)
					message.Append(ConstInterface.TAG_OPEN + ConstInterface.MG_TAG_FLWMTR_ACT + " " + ConstInterface.MG_ATTR_TYPE + "=\"" + item[0]
						+ "\" " + ConstInterface.MG_ATTR_INFO + "=\"" + System.Security.SecurityElement.Escape((string)item[1]) + "\"" + ConstInterface.TAG_TERM);
				message.Append(ConstInterface.START_TAG + "/" + ConstInterface.MG_TAG_FLWMTR_MSG + ConstInterface.TAG_CLOSE);
				items.Clear();
			}
		}

		private void add(int type, string info)
		{
			lock (items)
				items.Add(new Object[]{type, info});
		}
	}
}
