using System;

namespace browserClient
{
	/// <summary>
	/// A key with its modifier: 'A' alt, 'C' ctrl, 'S' shift or ' ' none. Only one modifier is
	/// kept, in the order alt, ctrl, shift.
	/// </summary>
	class KeyboardItem
	{
		private int keyCode;
		private char modifier;
		// the internal event that the key raises, in the keyboard map
		private int actionId;

		protected internal KeyboardItem(int keyCode, char modifier)
		{
			this.keyCode = keyCode;
			this.modifier = modifier;
		}

		protected internal virtual int getKeyCode()
		{
			return keyCode;
		}

		protected internal virtual char getModifier()
		{
			return modifier;
		}

		/// <summary>
		/// true when the other item is the same key with the same modifier
		/// </summary>
		protected internal virtual bool equals(KeyboardItem other)
		{
			return other != null && other.keyCode == keyCode && other.modifier == modifier;
		}

		/// <summary>
		/// the internal event that the key raises; 0 for a key of no map
		/// </summary>
		protected internal virtual int getActionId()
		{
			return actionId;
		}

		/// <summary>
		/// reads the &lt;kbdmap&gt; at the parser's cursor: &lt;kbditm keycode=".." modifier=".."
		/// actionid=".."/&gt;s, the keys and the internal events they raise
		/// </summary>
		protected internal static System.Collections.ArrayList fillKbdMap(ClientManager cm)
		{
			XMLparser xmlParser = cm.getXMLParser();
			System.Collections.ArrayList kbdMap = new System.Collections.ArrayList();
			xmlParser.setCurrIndex2EndOfTag();
			string tag;
			while ((tag = xmlParser.getNextTag()) != null && tag.Equals(ConstInterface.MG_TAG_KBDITM))
			{
				System.Collections.Hashtable attrs = xmlParser.getTagAttributes();
				string modifier = (string)attrs[ConstInterface.MG_ATTR_MODIFIER];
				KeyboardItem item = new KeyboardItem(XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_KEYCODE]),
					(modifier == null || modifier.Length == 0) ? ' ' : modifier[0]);
				item.actionId = XMLparser.getInt((string)attrs[ConstInterface.MG_ATTR_ACTIONID]);
				kbdMap.Add(item);
			}
			if (("/" + ConstInterface.MG_TAG_KBDMAP).Equals(tag))
				xmlParser.setCurrIndex2EndOfTag();
			return kbdMap;
		}
	}
}
