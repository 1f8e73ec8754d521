using System;

namespace browserClient
{
	/// <summary>
	/// Converts values between their internal and their display forms.
	/// </summary>
	class DisplayConvertor
	{
		protected internal virtual string disp2mg(string dispVal, string range, PIC pic, int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string mg2disp(string mgVal, string range, PIC pic, int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string mg2disp(string mgVal, string range, PIC pic, bool isSelectCtrl, int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal static bool toBoolean(string val)
		{
			throw new NotImplementedException();
		}
	}
}
