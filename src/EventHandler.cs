using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// A handler of a task: the event it handles, the control or field it is bound to, and the
	/// operations it runs. It is read from &lt;handler ditidx=".." fld=".." propagate=".."
	/// enabled=".."&gt; holding an &lt;event .../&gt; and its &lt;oper .../&gt;s.
	/// </summary>
	class EventHandler
	{
		/// <summary>
		/// what execute tells its caller: whether the handler ran, and whether the event goes on to
		/// the next handlers
		/// </summary>
		internal class RetVals
		{
			protected internal bool propagate;
			protected internal bool enabled;
		}

		private Task task;
		private Event evt;
		private int ditIdx = -1;
		private int fieldId = -1;
		// the attributes of each operation, in order
		private readonly ArrayList operations = new ArrayList();
		private Hashtable attrs;

		/// <summary>
		/// reads the &lt;handler&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(Task task)
		{
			this.task = task;
			XMLparser xmlParser = task.getClientManager().getXMLParser();
			attrs = xmlParser.getTagAttributes();
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_DITIDX))
				ditIdx = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_DITIDX]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_FLD))
				fieldId = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_FLD]);
			string tag;
			while ((tag = xmlParser.getNextTag()) != null)
			{
				if (tag.Equals(ConstInterface.MG_TAG_EVENT))
				{
					evt = new Event();
					evt.fillData(task);
				}
				else if (tag.Equals(ConstInterface.MG_TAG_OPER))
					operations.Add(xmlParser.getTagAttributes());
				else
				{
					if (tag.Equals("/" + ConstInterface.MG_TAG_HANDLER))
						xmlParser.setCurrIndex2EndOfTag();
					break;
				}
			}
		}

		protected internal virtual Task getTask()
		{
			return task;
		}

		protected internal virtual Event getEvent()
		{
			return evt;
		}

		/// <summary>
		/// whether the handler's event is the run-time event, or is a user event defined by it
		/// </summary>
		private bool handles(RunTimeEvent rtEvt)
		{
			if (rtEvt.equals(evt))
				return true;
			return evt.getType() == ConstInterface.EVENT_TYPE_USER && evt.userEvt != null && rtEvt.equals(evt.userEvt);
		}

		private bool isBound()
		{
			return ditIdx >= 0 || fieldId >= 0;
		}

		/// <summary>
		/// whether the handler handles the event and is bound to the event's control or its field
		/// </summary>
		protected internal virtual bool isSpecificHandlerOf(RunTimeEvent rtEvt)
		{
			Control ctrl = rtEvt.getCtrl();
			if (!isBound() || ctrl == null || ctrl.getTask() != task || !handles(rtEvt))
				return false;
			return ctrl.getDitIdx() == ditIdx || (ctrl.getField() != null && ctrl.getField().getId() == fieldId);
		}

		/// <summary>
		/// whether the handler handles the event and is bound to no control
		/// </summary>
		protected internal virtual bool isNonSpecificHandlerOf(RunTimeEvent rtEvt)
		{
			return !isBound() && handles(rtEvt);
		}

		protected internal virtual RetVals execute(RunTimeEvent rtEvt)
		{
			throw new NotImplementedException();
		}
	}
}
