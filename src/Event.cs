using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// An event definition: what raises a handler or a user event. It is read from
	/// &lt;event type=".." .../&gt;: type 'I' internal (internalevent="code"), 'S' a key
	/// (keycode, modifier), 'T' a timer (seconds), 'E' an expression (exp="id"), 'U' a user event
	/// of the task (user="index"), 'P' a public event (public_name); force_exit says what a user
	/// event leaves first: 'N' nothing, 'E' the editing, 'C' the control, 'R' the record.
	/// </summary>
	class Event
	{
		protected internal char type = ConstInterface.EVENT_TYPE_NOTINITED;
		protected internal int internalCode = 0;
		protected internal KeyboardItem kbdItm;
		protected internal int seconds = 0;
		protected internal Expression exp;
		protected internal string publicName;
		protected internal char forceExit_ = '\0';
		// the definition of a user event
		protected internal Event userEvt;

		protected internal Event()
		{
		}

		/// <summary>
		/// reads the &lt;event .../&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(Task task)
		{
			fillData(task, task.getClientManager().getXMLParser().getTagAttributes());
		}

		/// <summary>
		/// takes the event's definition from the attributes of its &lt;event .../&gt;
		/// </summary>
		protected internal virtual void fillData(Task task, Hashtable attrs)
		{
			string val = (string)attrs[ConstInterface.MG_ATTR_TYPE];
			if (val != null && val.Length > 0)
				type = val[0];
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_INTERNALEVENT))
				internalCode = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_INTERNALEVENT]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_KEYCODE))
			{
				string modifier = (string)attrs[ConstInterface.MG_ATTR_MODIFIER];
				kbdItm = new KeyboardItem(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_KEYCODE]),
					(modifier == null || modifier.Length == 0) ? ' ' : modifier[0]);
			}
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_SECONDS))
				seconds = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_SECONDS]);
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_EXP))
				exp = task.getExpById(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_EXP]));
			if (attrs.ContainsKey(ConstInterface.MG_ATTR_USER))
				userEvt = task.findUserEvent((string)attrs[ConstInterface.MG_ATTR_USER]);
			publicName = (string)attrs[ConstInterface.MG_ATTR_PUBLIC];
			val = (string)attrs[ConstInterface.MG_ATTR_FORCE_EXIT];
			if (val != null && val.Length > 0)
				forceExit_ = val[0];
		}

		protected internal virtual char getType()
		{
			return type;
		}

		protected internal virtual void setType(char type)
		{
			this.type = type;
		}

		protected internal virtual int getInternalCode()
		{
			return internalCode;
		}

		protected internal virtual KeyboardItem getKbdItm()
		{
			return kbdItm;
		}

		/// <summary>
		/// what a user event leaves before its handlers run: 'N' or '\0' nothing, 'E' the
		/// editing, 'C' the control, 'R' the record
		/// </summary>
		protected internal virtual char forceExit()
		{
			return forceExit_;
		}

		/// <summary>
		/// whether the event is the same as this one: the same type and the same internal code,
		/// key, seconds, expression, user event or public name
		/// </summary>
		protected internal virtual bool equals(Event evt)
		{
			if (evt == null || evt.type != type)
				return false;
			switch (type)
			{
				case ConstInterface.EVENT_TYPE_INTERNAL:
					return evt.internalCode == internalCode;
				case ConstInterface.EVENT_TYPE_SYSTEM:
					return kbdItm != null && kbdItm.equals(evt.kbdItm);
				case ConstInterface.EVENT_TYPE_TIMER:
					return evt.seconds == seconds;
				case ConstInterface.EVENT_TYPE_EXPRESSION:
					return evt.exp == exp;
				case ConstInterface.EVENT_TYPE_USER:
					return evt.userEvt == userEvt;
				case ConstInterface.EVENT_TYPE_PUBLIC:
					return publicName != null && publicName.Equals(evt.publicName);
				default:
					return true;
			}
		}
	}
}
