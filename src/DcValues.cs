using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The values of a selection list that the server sends with the data:
	/// &lt;dc_vals id=".." disp="a,b,c" linked="1,2,3" nulls="0,0,1"/&gt;. The options show the
	/// display texts and stand for the linked values; a list without linked values links to its
	/// display texts. A comma inside a text is written "\,".
	/// </summary>
	class DcValues
	{
		private readonly ClientManager clientManager;
		private int id = -1;
		private string[] dispVals;
		private string[] linkVals;
		private bool[] nulls;

		protected internal DcValues(ClientManager clientManager)
		{
			this.clientManager = clientManager;
		}

		/// <summary>
		/// reads the &lt;dc_vals .../&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData(XMLparser xmlParser)
		{
			Hashtable attrs = xmlParser.getTagAttributes();
			id = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ID]);
			dispVals = splitList((string)attrs[ConstInterface.MG_ATTR_DISP]);
			string linked = (string)attrs[ConstInterface.MG_ATTR_LINKED];
			linkVals = linked == null ? dispVals : splitList(linked);
			nulls = new bool[dispVals.Length];
			string[] nullFlags = splitList((string)attrs[ConstInterface.MG_ATTR_NULLS]);
			for (int i = 0; i < nulls.Length && i < nullFlags.Length; i++)
				nulls[i] = XMLparser.getBoolean(nullFlags[i]);
		}

		/// <summary>
		/// the items of a comma separated list; "\," is a comma inside an item
		/// </summary>
		private static string[] splitList(string list)
		{
			if (list == null || list.Length == 0)
				return new string[0];
			string[] items = list.Replace("\\,", "\0").Split(',');
			for (int i = 0; i < items.Length; i++)
				items[i] = items[i].Replace('\0', ',');
			return items;
		}

		protected internal virtual int getId()
		{
			return id;
		}

		/// <summary>
		/// the display texts of the options; null when there are none
		/// </summary>
		protected internal virtual string[] getDispVals()
		{
			return (dispVals == null || dispVals.Length == 0) ? null : dispVals;
		}

		protected internal virtual string getLinkValue(int idx)
		{
			return linkVals[idx];
		}

		protected internal virtual bool isNull(int idx)
		{
			return nulls[idx];
		}

		/// <summary>
		/// the option that stands for the value: the index of an option of the list, else -(j+1)
		/// for the static choice j (compared as numbers where the choice has one), else a value
		/// no option has
		/// </summary>
		protected internal virtual int getIndexOf(string mgVal, bool isNull, string[] choiceLinks, NUM_TYPE[] choiceNums)
		{
			string val = XMLparser.rtrim(mgVal);
			for (int i = 0; linkVals != null && i < linkVals.Length; i++)
			{
				if (isNull ? nulls[i] : (!nulls[i] && XMLparser.rtrim(linkVals[i]).Equals(val)))
					return i;
			}
			for (int j = 0; choiceLinks != null && j < choiceLinks.Length; j++)
			{
				bool same;
				if (choiceNums != null && choiceNums[j] != null)
					same = new NUM_TYPE(mgVal, clientManager).to_double() == choiceNums[j].to_double();
				else
					same = XMLparser.rtrim(choiceLinks[j]).Equals(val);
				if (same)
					return -(j + 1);
			}
			return Int32.MinValue;
		}
	}
}
