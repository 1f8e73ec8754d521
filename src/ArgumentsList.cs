using System;
using System.Collections;
using System.Web;

namespace browserClient
{
	/// <summary>
	/// The arguments of a hyperlink, a style or a raised event: a comma separated list whose items
	/// are a field of the task ("F" and its index), an expression of the task ("E" and its id) or
	/// a value ("V" and the text, "\," for a comma in it).
	/// </summary>
	class ArgumentsList
	{
		private const int MAX_LEN = 255;

		private readonly ClientManager clientManager;
		private Task task;
		private string[] args = new string[0];

		protected internal ArgumentsList(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// reads the list of the task's arguments
		/// </summary>
		protected internal virtual void fillList(string argsStr, Task task)
		{
			this.task = task;
			args = argsStr.Replace("\\,", "\0").Split(',');
			for (int i = 0; i < args.Length; i++)
				args[i] = args[i].Replace('\0', ',');
		}

		/// <summary>
		/// the value of the argument of the index, in the internal form of the type
		/// </summary>
		protected internal virtual string getArgValue(int idx, char expType, int expSize)
		{
			string arg = args[idx];
			string rest = arg.Substring(1);
			switch (arg[0])
			{
				case ConstInterface.ARG_TYPE_FIELD:
					return task.getDataView().getFieldsTab().getField(XMLparser.getInt(rest)).getValue(true);
				case ConstInterface.ARG_TYPE_EXP:
					return task.getExpById(XMLparser.getInt(rest)).evaluate(expType, expSize);
				default:
					return rest;
			}
		}

		/// <summary>
		/// the values of the arguments for a URL: URL-encoded and separated by commas
		/// </summary>
		protected internal virtual string toURL(bool isMagicURL)
		{
			string[] values = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				values[i] = HttpUtility.UrlEncode(XMLparser.rtrim(getArgValue(i, ' ', MAX_LEN)));
			return String.Join(",", values);
		}
	}
}
