using System;

namespace browserClient
{
	/// <summary>
	/// The values of a selection list: what it shows and the values they link to.
	/// </summary>
	class DcValues
	{
		protected internal virtual string[] getDispVals()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getIndexOf(string mgVal, bool isNull, string[] choiceLinks, NUM_TYPE[] choiceNums)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getLinkValue(int idx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isNull(int idx)
		{
			throw new NotImplementedException();
		}
	}
}
