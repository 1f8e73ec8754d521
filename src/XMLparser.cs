using System;
using System.Collections;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// A cursor over one XML string, which the parsers of the tasks, forms, controls and properties
	/// share, and the string helpers they use. getNextTag leaves the cursor at the '&lt;' of the tag
	/// it names, so the caller reads the tag's attributes from there.
	/// </summary>
	class XMLparser
	{
		private static readonly string[] SPECIAL_CODES = {"&lt;", "&gt;", "&quot;", "&apos;", "&amp;"};
		private static readonly string[] SPECIAL_CHARS = {"<", ">", "\"", "'", "&"};

		private string xmlData;
		private int currIndex;

		protected internal XMLparser()
		{
		}

		protected internal virtual string getXMLdata()
		{
			return xmlData;
		}

		/// <summary>
		/// sets the data to parse and moves the cursor to its start
		/// </summary>
		protected internal virtual void setXMLdata(string data)
		{
			xmlData = data;
			currIndex = 0;
		}

		protected internal virtual int getCurrIndex()
		{
			return currIndex;
		}

		protected internal virtual void setCurrIndex(int index)
		{
			currIndex = index;
		}

		protected internal virtual void add2CurrIndex(int add)
		{
			currIndex += add;
		}

		/// <summary>
		/// the data from the cursor up to endIdx, not included
		/// </summary>
		protected internal virtual string getXMLsubstring(int endIdx)
		{
			return xmlData.Substring(currIndex, endIdx - currIndex);
		}

		/// <summary>
		/// moves the cursor to the next tag and returns its name ("/form" for a closing tag), or null
		/// when no tag follows. The cursor stays on the tag's '&lt;'.
		/// </summary>
		protected internal virtual string getNextTag()
		{
			if (xmlData == null || currIndex >= xmlData.Length)
				return null;
			int start = xmlData.IndexOf('<', currIndex);
			if (start == -1)
				return null;
			currIndex = start;
			int end = start + 1;
			while (end < xmlData.Length && !Char.IsWhiteSpace(xmlData[end]) && xmlData[end] != '>'
				&& !(xmlData[end] == '/' && end > start + 1))
				end++;
			return xmlData.Substring(start + 1, end - start - 1);
		}

		/// <summary>
		/// the attributes of the tag at the cursor by name, their values decoded; the cursor moves
		/// past the tag
		/// </summary>
		protected internal virtual Hashtable getTagAttributes()
		{
			int nameEnd = currIndex + 1;
			while (nameEnd < xmlData.Length && !Char.IsWhiteSpace(xmlData[nameEnd]) && xmlData[nameEnd] != '>' && xmlData[nameEnd] != '/')
				nameEnd++;
			int end = xmlData.IndexOf(ConstInterface.TAG_CLOSE, nameEnd);
			ArrayList tokens = getTokens(xmlData.Substring(nameEnd, end - nameEnd), ConstInterface.XML_ATTR_DELIM);
			Hashtable attrs = new Hashtable();
			for (int i = 0; i + 1 < tokens.Count; i += 2)
				attrs[tokens[i]] = ChangeSpecial((string)tokens[i + 1]);
			currIndex = end + 1;
			return attrs;
		}

		/// <summary>
		/// the text of the element at the cursor, decoded; the cursor moves past its closing tag
		/// </summary>
		protected internal virtual string getTagText(string tagName)
		{
			setCurrIndex2EndOfTag();
			if (xmlData[currIndex - 2] == '/')
				return "";
			string closing = ConstInterface.TAG_OPEN + "/" + tagName + ConstInterface.TAG_CLOSE;
			int end = xmlData.IndexOf(closing, currIndex);
			string text = xmlData.Substring(currIndex, end - currIndex);
			currIndex = end + closing.Length;
			return ChangeSpecial(text);
		}

		/// <summary>
		/// moves the cursor past the end of the current tag
		/// </summary>
		protected internal virtual void setCurrIndex2EndOfTag()
		{
			int end = xmlData.IndexOf(ConstInterface.TAG_CLOSE, currIndex);
			currIndex = (end == -1 ? xmlData.Length : end + 1);
		}

		/// <summary>
		/// splits the attributes of a tag on the attribute delimiter into name and value pairs: the
		/// names trimmed and without their '=', the values as they are, empty ones kept. What follows
		/// the last delimiter is dropped.
		/// </summary>
		protected internal static ArrayList getTokens(string str, string delimiter)
		{
			ArrayList tokens = new ArrayList();
			string[] parts = str.Split(new string[]{delimiter}, StringSplitOptions.None);
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string token = parts[i];
				if (i % 2 == 0)
				{
					token = token.Trim();
					if (token.EndsWith("="))
						token = token.Substring(0, token.Length - 1).Trim();
				}
				tokens.Add(token);
			}
			return tokens;
		}

		/// <summary>
		/// splits a string on the whole delimiter string. Empty tokens at both ends are dropped, the
		/// ones between are kept so that positional lists stay aligned.
		/// </summary>
		protected internal static string[] tokenize(string str, string delimiter)
		{
			if (str == null)
				return new string[0];
			string[] parts = str.Split(new string[]{delimiter}, StringSplitOptions.None);
			int first = 0, last = parts.Length - 1;
			while (first <= last && parts[first].Length == 0)
				first++;
			while (last >= first && parts[last].Length == 0)
				last--;
			string[] tokens = new string[last - first + 1];
			Array.Copy(parts, first, tokens, 0, tokens.Length);
			return tokens;
		}

		/// <summary>
		/// removes the trailing blanks; null gives an empty string
		/// </summary>
		protected internal static string rtrim(string str)
		{
			return str == null ? "" : str.TrimEnd(' ');
		}

		/// <summary>
		/// replaces every occurrence of from by to
		/// </summary>
		protected internal static string searchAndReplace(string str, string from, string to)
		{
			if (str == null || from == null || from.Length == 0)
				return str;
			return str.Replace(from, to);
		}

		/// <summary>
		/// replaces in one pass from left to right: at each place the patterns are tried in their
		/// order, and replaced text is never scanned again
		/// </summary>
		protected internal virtual string searchAndReplace(string str, string[] from, string[] to)
		{
			if (str == null)
				return null;
			StringBuilder result = new StringBuilder(str.Length);
			int i = 0;
			while (i < str.Length)
			{
				int found = -1;
				for (int p = 0; p < from.Length && found == -1; p++)
				{
					if (from[p].Length > 0 && String.CompareOrdinal(str, i, from[p], 0, from[p].Length) == 0)
						found = p;
				}
				if (found == -1)
				{
					result.Append(str[i]);
					i++;
				}
				else
				{
					result.Append(to[found]);
					i += from[found].Length;
				}
			}
			return result.ToString();
		}

		protected internal static int getInt(string str)
		{
			return Int32.Parse(str.Trim());
		}

		/// <summary>
		/// "1" is true, any other value false
		/// </summary>
		protected internal static bool getBoolean(string str)
		{
			return str != null && str.Trim().Equals("1");
		}

		/// <summary>
		/// decodes the XML escapes of the special characters; the numeric escapes of list texts stay
		/// </summary>
		protected internal virtual string ChangeSpecial(string str)
		{
			return searchAndReplace(str, SPECIAL_CODES, SPECIAL_CHARS);
		}

		/// <summary>
		/// the tokens of str between the delimiters, empty ones kept; the token after the first
		/// maxSplits delimiters holds the rest of the string whole
		/// </summary>
		protected internal virtual IEnumerator getReflist(string str, char delimiter, bool flag, int maxSplits)
		{
			return str.Split(new char[]{delimiter}, maxSplits + 1).GetEnumerator();
		}

		/// <summary>
		/// a scrambled reply is the Base64 of the XML's bytes, which may come wrapped in the island's
		/// comment (XML_ISLAND_ENCRY_OPEN ... XML_ISLAND_ENCRY_CLOSE)
		/// </summary>
		protected internal virtual string unScramble(string str)
		{
			string data = str.Trim();
			if (data.StartsWith(ConstInterface.XML_ISLAND_ENCRY_OPEN) && data.EndsWith(ConstInterface.XML_ISLAND_ENCRY_CLOSE))
				data = data.Substring(ConstInterface.XML_ISLAND_ENCRY_OPEN.Length,
					data.Length - ConstInterface.XML_ISLAND_ENCRY_OPEN.Length - ConstInterface.XML_ISLAND_ENCRY_CLOSE.Length);
			return Base64.decode(data.Trim());
		}
	}
}
