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
		/// reads the &lt;kbdmap&gt; at the parser's cursor: the keys that raise events
		/// </summary>
		protected internal static System.Collections.ArrayList fillKbdMap(ClientManager cm)
		{
			throw new NotImplementedException();
		}
	}
}
