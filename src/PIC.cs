using System;

namespace browserClient
{
	/// <summary>
	/// A picture: how a value of a data type is shown and typed. The data type given with the
	/// picture rules; the picture string says the width. Its grammar:
	///   numeric  N [-] digits [. decimals] [C]   "N6", "N12.5", "N-7.2C": '-' allows negative
	///            input (a negative value is shown with a leading '-' whatever the picture), 'C'
	///            groups the thousands. Mask: digits + decimals + point + sign + separators.
	///   alpha    A digits | X digits | digits     "A30", "30" (memo M the same)
	///   date     D digits                         "D10": four-digit year, "D8": two digits. The
	///            parts' order and separator are the environment's (date mode E DD/MM/YYYY,
	///            A MM/DD/YYYY, B YYYY/MM/DD). Mask 10 or 8.
	///   time     T digits                         "T8": HH:MM:SS, "T5": HH:MM. Mask 8 or 5.
	///   logical  L digits                         the mask; shown as True/False or the range.
	///   blob     O/V digits                       the mask only.
	/// The letter may be left out; any other character is ignored. Without digits the width is
	/// the type's default: N10, D10, T8, L5, alpha 255. An 'H' means right to left, which the
	/// caller sets with setHebrew. getSize, the internal length an expression is cut to, is the
	/// mask length.
	/// </summary>
	class PIC
	{
		private const int ALPHA_DEFAULT = 255;

		private readonly char attr;
		private readonly int maskLength;
		private int wholes;
		private int dec;
		private bool negative;
		private bool grouped;
		private bool hebrew;

		protected internal PIC(string picStr, char dataType, ClientManager cm, int compIdx)
		{
			attr = dataType;
			if (picStr == null)
				picStr = "";
			if (attr == ConstInterface.DATA_TYPE_NUMERIC)
			{
				maskLength = parseNumeric(picStr);
				return;
			}
			string digits = "";
			foreach (char c in picStr)
				if (Char.IsDigit(c))
					digits += c;
			int width = digits.Length == 0 ? -1 : Int32.Parse(digits);
			switch (attr)
			{
				case ConstInterface.DATA_TYPE_DATE:
					maskLength = (width == -1 || width >= 10) ? 10 : 8;
					break;
				case ConstInterface.DATA_TYPE_TIME:
					maskLength = (width == -1 || width >= 8) ? 8 : 5;
					break;
				case ConstInterface.DATA_TYPE_LOGICAL:
					maskLength = width == -1 ? 5 : width;
					break;
				default:
					maskLength = width == -1 ? ALPHA_DEFAULT : width;
					break;
			}
		}

		/// <summary>
		/// reads a numeric picture and returns its mask length
		/// </summary>
		private int parseNumeric(string picStr)
		{
			bool inDec = false, anyDigit = false;
			foreach (char c in picStr)
			{
				if (c == '-')
					negative = true;
				else if (c == 'C')
					grouped = true;
				else if (c == '.')
					inDec = true;
				else if (Char.IsDigit(c))
				{
					anyDigit = true;
					if (inDec)
						dec = dec * 10 + (c - '0');
					else
						wholes = wholes * 10 + (c - '0');
				}
			}
			if (!anyDigit)
				wholes = 10;
			return wholes + dec + (dec > 0 ? 1 : 0) + (negative ? 1 : 0) + (grouped && wholes > 0 ? (wholes - 1) / 3 : 0);
		}

		/// <summary>
		/// the date or time picture that reads display values like sampleDisp: a four-digit year
		/// when the sample has one, seconds when it has them
		/// </summary>
		protected internal static PIC buildPicture(char dataType, string sampleDisp, int compIdx, ClientManager cm)
		{
			string[] groups = DisplayConvertor.getDigitGroups(sampleDisp);
			string picStr = "";
			if (dataType == ConstInterface.DATA_TYPE_DATE)
				picStr = Array.Exists(groups, g => g.Length > 2) ? "D10" : "D8";
			else if (dataType == ConstInterface.DATA_TYPE_TIME)
				picStr = groups.Length > 2 ? "T8" : "T5";
			return new PIC(picStr, dataType, cm, compIdx);
		}

		/// <summary>
		/// the data type of the picture (ConstInterface.DATA_TYPE_*)
		/// </summary>
		protected internal virtual char getAttr()
		{
			return attr;
		}

		/// <summary>
		/// the width of the display value
		/// </summary>
		protected internal virtual int getMaskLength()
		{
			return maskLength;
		}

		/// <summary>
		/// the length of the internal value
		/// </summary>
		protected internal virtual int getSize()
		{
			return maskLength;
		}

		/// <summary>
		/// the digits of a number's integer part
		/// </summary>
		protected internal virtual int getWholes()
		{
			return wholes;
		}

		/// <summary>
		/// the digits of a number's fraction
		/// </summary>
		protected internal virtual int getDec()
		{
			return dec;
		}

		/// <summary>
		/// whether a negative number may be typed
		/// </summary>
		protected internal virtual bool isNegative()
		{
			return negative;
		}

		/// <summary>
		/// whether the thousands of a number are separated
		/// </summary>
		protected internal virtual bool isGrouped()
		{
			return grouped;
		}

		protected internal virtual bool isHebrew()
		{
			return hebrew;
		}

		/// <summary>
		/// shows the value right to left
		/// </summary>
		protected internal virtual void setHebrew()
		{
			hebrew = true;
		}
	}
}
