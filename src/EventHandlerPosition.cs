using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// Walks the handlers that may handle an event, in the order they are tried: in the event's
	/// task, then in its parents and in the main program of its component; in each task the
	/// handlers bound to the event's control first, then the others. A level event (internal code
	/// 1000 or more) is looked for in its own task only.
	/// </summary>
	class EventHandlerPosition
	{
		private const int FIRST_LEVEL_EVENT = 1000;

		private readonly ClientManager clientManager;
		private RunTimeEvent rtEvt;
		private readonly ArrayList tasks = new ArrayList();
		private int taskIdx;
		private int handlerIdx;
		private bool specificPhase;

		protected internal EventHandlerPosition(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// starts the walk for the event
		/// </summary>
		protected internal virtual void init(RunTimeEvent evt)
		{
			rtEvt = evt;
			tasks.Clear();
			Task task = evt.getTask();
			bool levelEvent = evt.getType() == ConstInterface.EVENT_TYPE_INTERNAL && evt.getInternalCode() >= FIRST_LEVEL_EVENT;
			for (; task != null; task = levelEvent ? null : task.getParent())
				tasks.Add(task);
			CompMainPrgTable mainPrgs = clientManager.getEventsManager().getCompMainPrgTab();
			Task mainPrg = (levelEvent || mainPrgs == null) ? null : mainPrgs.getMainPrg(evt.getTask().getCompIdx());
			if (mainPrg != null && !tasks.Contains(mainPrg))
				tasks.Add(mainPrg);
			taskIdx = 0;
			handlerIdx = 0;
			specificPhase = true;
		}

		/// <summary>
		/// the next handler of the event; null when there are no more
		/// </summary>
		protected internal virtual EventHandler getNext()
		{
			while (taskIdx < tasks.Count)
			{
				HandlersTable handlersTab = ((Task)tasks[taskIdx]).getHandlersTab();
				while (handlerIdx < handlersTab.getSize())
				{
					EventHandler handler = handlersTab.getHandler(handlerIdx++);
					if (specificPhase ? handler.isSpecificHandlerOf(rtEvt) : handler.isNonSpecificHandlerOf(rtEvt))
						return handler;
				}
				handlerIdx = 0;
				if (specificPhase)
					specificPhase = false;
				else
				{
					specificPhase = true;
					taskIdx++;
				}
			}
			return null;
		}

		/// <summary>
		/// the next handler, from where the walk is, of an event that replaced the first one
		/// </summary>
		protected internal virtual EventHandler getNext(RunTimeEvent evt)
		{
			rtEvt = evt;
			return getNext();
		}
	}
}
