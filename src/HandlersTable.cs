using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The handlers of a task, in the order they are tried.
	/// </summary>
	class HandlersTable
	{
		private readonly ArrayList handlers = new ArrayList();

		/// <summary>
		/// reads the &lt;eventhandlers&gt; of &lt;handler&gt;s at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(Task task)
		{
			XMLparser xmlParser = task.getClientManager().getXMLParser();
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_HANDLER))
			{
				EventHandler handler = new EventHandler();
				handler.fillData(task);
				handlers.Add(handler);
			}
			if (("/" + ConstInterface.MG_TAG_EVENTHANDLERS).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		protected internal virtual void add(EventHandler handler)
		{
			handlers.Add(handler);
		}

		protected internal virtual int getSize()
		{
			return handlers.Count;
		}

		protected internal virtual EventHandler getHandler(int idx)
		{
			return (EventHandler)handlers[idx];
		}
	}
}
