using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The main programs of the components, whose handlers are tried after the tasks' own:
	/// &lt;compmainprg component=".." mainprg="task id"/&gt;.
	/// </summary>
	class CompMainPrgTable
	{
		private readonly ClientManager clientManager;
		// component index -> the task id of its main program
		private readonly Hashtable mainPrgs = new Hashtable();

		protected internal CompMainPrgTable(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;compmainprg .../&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			Hashtable attrs = clientManager.getXMLParser().getTagAttributes();
			mainPrgs[XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_COMPONENT])] = attrs[ConstInterface.MG_ATTR_MAINPRG];
		}

		/// <summary>
		/// the main program's task of the component; null when it has none
		/// </summary>
		protected internal virtual Task getMainPrg(int compIdx)
		{
			string taskId = (string)mainPrgs[compIdx];
			return taskId == null ? null : clientManager.getMgDataTab().getTaskByID(taskId);
		}
	}
}
