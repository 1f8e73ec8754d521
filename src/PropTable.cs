using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The properties of a task, form or control, in the order they were read; a property read
	/// again for the same id replaces the earlier one.
	/// </summary>
	class PropTable
	{
		private const int PROP_CSS_CLASS = 261;
		private const int PROP_STYLE = 264;
		private const int PROP_STYLE_MOUSE_DOWN = 266;

		private readonly ClientManager clientManager;
		private readonly ArrayList props = new ArrayList();

		protected internal PropTable(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;prop .../&gt;s that follow at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(Object parentRef, char parType, Task task)
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			while (ConstInterface.MG_TAG_PROP.Equals(xmlParser.getNextTag()))
			{
				Property prop = new Property(clientManager);
				prop.fillData(parentRef, parType, task);
				setProp(prop);
			}
		}

		/// <summary>
		/// adds the property, in place of the one of the same id
		/// </summary>
		protected internal virtual void setProp(Property prop)
		{
			for (int i = 0; i < props.Count; i++)
			{
				if (((Property)props[i]).getID() == prop.getID())
				{
					props[i] = prop;
					return;
				}
			}
			props.Add(prop);
		}

		/// <summary>
		/// the property of the id; null when there is none
		/// </summary>
		protected internal virtual Property getPropById(int id)
		{
			foreach (Property prop in props)
			{
				if (prop.getID() == id)
					return prop;
			}
			return null;
		}

		protected internal virtual Property getProp(int idx)
		{
			return (Property)props[idx];
		}

		protected internal virtual int getSize()
		{
			return props.Count;
		}

		/// <summary>
		/// shows each property in the page
		/// </summary>
		protected internal virtual void refreshDisplay(bool forceRefresh, bool onlyRepeatable)
		{
			foreach (Property prop in props.ToArray())
				prop.refreshDisplay(forceRefresh);
		}

		/// <summary>
		/// keeps the control's class in the page as its default class, so that the mouse's
		/// classes can be undone
		/// </summary>
		protected internal virtual void fillCSSClass(Control ctrl)
		{
			if (getPropById(PROP_CSS_CLASS) == null)
				setProp(new Property(PROP_CSS_CLASS, ctrl, Property.PARENT_TYPE_CONTROL, clientManager.getGUIManager().getCurrClass(ctrl), clientManager));
		}

		/// <summary>
		/// gives the style properties the control's style in the page, adding the default style
		/// property when it is missing
		/// </summary>
		protected internal virtual void fillCSSStyle(Control ctrl)
		{
			if (getPropById(PROP_STYLE) == null)
				setProp(new Property(PROP_STYLE, ctrl, Property.PARENT_TYPE_CONTROL, clientManager));
			string style = clientManager.getGUIManager().getCurrStyle(ctrl);
			for (int id = PROP_STYLE; id <= PROP_STYLE_MOUSE_DOWN; id++)
			{
				Property prop = getPropById(id);
				if (prop != null)
					prop.setExternalStyle(style);
			}
		}
	}
}
