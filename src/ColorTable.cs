using System;
using System.Collections;

namespace browserClient
{
	/// <summary>
	/// The colours of a window by their index, a foreground and a background each:
	/// &lt;colortable&gt;&lt;color id=".." fg="css colour" bg="css colour"/&gt;...&lt;/colortable&gt;.
	/// </summary>
	class ColorTable
	{
		private const string TAG_COLOR = "color";
		private const string ATTR_FG = "fg";
		private const string ATTR_BG = "bg";

		private readonly ClientManager clientManager;
		// index -> {foreground, background}
		private readonly Hashtable colors = new Hashtable();

		protected internal ColorTable(ClientManager cm)
		{
			clientManager = cm;
		}

		/// <summary>
		/// reads the &lt;colortable&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			XMLparser xmlParser = clientManager.getXMLParser();
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(TAG_COLOR))
			{
				Hashtable attrs = xmlParser.getTagAttributes();
				colors[XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ID])] = new string[]{(string)attrs[ATTR_FG], (string)attrs[ATTR_BG]};
			}
			if (("/" + ConstInterface.MG_TAG_COLORTABLE).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
		}

		/// <summary>
		/// the foreground colour of the index; "" for an unknown index, which keeps the page's
		/// </summary>
		protected internal virtual string getFG(int idx)
		{
			string[] color = (string[])colors[idx];
			return color == null || color[0] == null ? "" : color[0];
		}

		/// <summary>
		/// the background colour of the index; "" for an unknown index, which keeps the page's
		/// </summary>
		protected internal virtual string getBG(int idx)
		{
			string[] color = (string[])colors[idx];
			return color == null || color[1] == null ? "" : color[1];
		}
	}
}
