using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The controls of a form by their index, which is the control's ditidx.
	/// </summary>
	class ControlTable
	{
		private const int PROP_CONTAINER_TABLE = 208;

		private readonly ClientManager clientManager;
		private readonly ArrayList controls = new ArrayList();

		protected internal ControlTable(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;control&gt;s that follow at the parser's cursor, then joins each control to
		/// the table control that property 208 names
		/// </summary>
		protected internal virtual void fillData(Task task)
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			while (ConstInterface.MG_TAG_CONTROL.Equals(xmlParser.getNextTag()))
			{
				Control ctrl = new Control(clientManager);
				ctrl.fillData(task, controls.Count);
				controls.Add(ctrl);
			}
			foreach (Control ctrl in controls)
			{
				Property container = ctrl.getProp(PROP_CONTAINER_TABLE);
				string tableName = container == null ? null : container.getContainerTable();
				if (tableName != null)
					ctrl.setParentMagicTable(getCtrl(tableName));
			}
		}

		protected internal virtual int getSize()
		{
			return controls.Count;
		}

		protected internal virtual Control getCtrl(int idx)
		{
			return (Control)controls[idx];
		}

		/// <summary>
		/// the control of the name; null when the form has none
		/// </summary>
		protected internal virtual Control getCtrl(string ctrlName)
		{
			foreach (Control ctrl in controls)
			{
				if (ctrlName.Equals(ctrl.getControlName()))
					return ctrl;
			}
			return null;
		}

		/// <summary>
		/// the first control shown in the table control; null when there is none
		/// </summary>
		protected internal virtual Control getControlFromTable(Control table)
		{
			foreach (Control ctrl in controls)
			{
				if (ctrl.getParentTable() == table)
					return ctrl;
			}
			return null;
		}

		/// <summary>
		/// the index of the control; -1 when it is not on the form
		/// </summary>
		protected internal virtual int getControlIdx(Control ctrl, bool includeSubs)
		{
			return controls.IndexOf(ctrl);
		}
	}
}
