using System;

namespace browserClient
{
	/// <summary>
	/// A number in the internal form, which numeric, date and time values share.
	/// </summary>
	class NUM_TYPE
	{
		protected internal NUM_TYPE(string mgVal, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual double to_double()
		{
			throw new NotImplementedException();
		}
	}
}
