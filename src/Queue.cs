using System;

namespace browserClient
{
	/// <summary>
	/// A first-in first-out queue that threads share: the GUI thread puts the page's events and the
	/// engine thread of a window takes them.
	/// </summary>
	class Queue
	{
		private System.Collections.Queue items;

		protected internal Queue(int capacity)
		{
			items = new System.Collections.Queue(capacity);
		}

		/// <summary>
		/// adds an object at the tail and wakes the threads that wait for one
		/// </summary>
		protected internal virtual void put(Object obj)
		{
			lock (this)
			{
				items.Enqueue(obj);
				System.Threading.Monitor.PulseAll(this);
			}
		}

		/// <summary>
		/// removes and returns the head. When the queue is empty: with wait, blocks until an object
		/// is put; without, returns null.
		/// </summary>
		protected internal virtual Object get(bool wait)
		{
			lock (this)
			{
				while (items.Count == 0)
				{
					if (!wait)
						return null;
					System.Threading.Monitor.Wait(this);
				}
				return items.Dequeue();
			}
		}

		protected internal virtual bool isEmpty()
		{
			lock (this)
			{
				return items.Count == 0;
			}
		}

		protected internal virtual void clear()
		{
			lock (this)
			{
				items.Clear();
			}
		}
	}
}
