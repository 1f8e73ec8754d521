using System;

namespace browserClient
{
	/// <summary>
	/// The colours of a window by their index: foreground and background.
	/// </summary>
	class ColorTable
	{
		protected internal virtual string getBG(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getFG(int idx)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// reads the &lt;colortable&gt; at the parser's cursor
		/// </summary>
		protected internal virtual void fillData()
		{
			throw new NotImplementedException();
		}
	}
}
