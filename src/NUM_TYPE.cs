using System;
using System.Globalization;

namespace browserClient
{
	/// <summary>
	/// A number in the internal form, which numeric, date and time values share: a plain
	/// invariant-culture decimal string ("1234.5", "-7", "0"). The null numeric, "FF" followed by
	/// zeros (Property.NUM_NULL), reads as 0.
	/// </summary>
	class NUM_TYPE
	{
		private readonly decimal value;

		/// <summary>
		/// reads an internal value; throws a FormatException (or ArgumentNullException) for
		/// anything else
		/// </summary>
		protected internal NUM_TYPE(string mgVal, ClientManager cm)
		{
			string val = mgVal.Trim();
			if (val.StartsWith("FF") && val.Substring(2).Trim('0').Length == 0)
				value = 0;
			else
				value = Decimal.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		protected internal virtual double to_double()
		{
			return (double)value;
		}

		protected internal virtual decimal to_decimal()
		{
			return value;
		}

		/// <summary>
		/// the internal form of a number: no exponent, no trailing zeros of the fraction
		/// </summary>
		protected internal static string toMgVal(decimal val)
		{
			if (val == 0)
				return "0";
			string str = val.ToString(CultureInfo.InvariantCulture);
			if (str.IndexOf('.') >= 0)
				str = str.TrimEnd('0').TrimEnd('.');
			return str;
		}
	}
}
