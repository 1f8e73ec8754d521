using System;

namespace browserClient
{
	/// <summary>
	/// A picture: how a value of a data type is shown and typed.
	/// </summary>
	class PIC
	{
		protected internal PIC(string picStr, char dataType, ClientManager cm, int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal static PIC buildPicture(char dataType, string sampleDisp, int compIdx, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getAttr()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getMaskLength()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getSize()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isHebrew()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setHebrew()
		{
			throw new NotImplementedException();
		}
	}
}
