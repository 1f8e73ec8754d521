using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// Converts values between their internal and their display forms, through a picture and with
	/// the separators, date mode and century of the task's component. A date is shown empty for
	/// the empty date "0"; logical values show as True/False, or as the range's first and second
	/// entries ("Yes,No"). Typed text that does not fit the picture throws a WrongFormatException
	/// whose type is the row of ErrorMsg's table that tells what is wrong.
	/// </summary>
	class DisplayConvertor
	{
		// rows of ErrorMsg's table
		private const int BAD_NUMBER = 1;
		private const int BAD_DATE = 2;
		private const int BAD_TIME = 3;
		private const int BAD_LOGICAL = 4;
		private static readonly DateTime FIRST_DAY = new DateTime(1, 1, 1);

		private readonly ClientManager clientManager;

		protected internal DisplayConvertor(ClientManager clientManager)
		{
			this.clientManager = clientManager;
		}

		/// <summary>
		/// the display form of an internal value
		/// </summary>
		protected internal virtual string mg2disp(string mgVal, string range, PIC pic, int compIdx)
		{
			return mg2disp(mgVal, range, pic, false, compIdx);
		}

		/// <summary>
		/// the display form of an internal value; for a select control the value that its options
		/// are matched with, which is the internal value without trailing blanks
		/// </summary>
		protected internal virtual string mg2disp(string mgVal, string range, PIC pic, bool isSelectCtrl, int compIdx)
		{
			if (mgVal == null)
				return "";
			if (isSelectCtrl)
				return XMLparser.rtrim(mgVal);
			if (pic == null)
				return mgVal;
			switch (pic.getAttr())
			{
				case ConstInterface.DATA_TYPE_NUMERIC:
					return num2disp(new NUM_TYPE(mgVal, clientManager).to_decimal(), pic, compIdx);
				case ConstInterface.DATA_TYPE_DATE:
					return date2disp((long)new NUM_TYPE(mgVal, clientManager).to_decimal(), pic, compIdx);
				case ConstInterface.DATA_TYPE_TIME:
					return time2disp((long)new NUM_TYPE(mgVal, clientManager).to_decimal(), pic, compIdx);
				case ConstInterface.DATA_TYPE_LOGICAL:
					return getLogicalTexts(range)[toBoolean(mgVal) ? 0 : 1];
				default:
					return mgVal;
			}
		}

		/// <summary>
		/// the internal form of a display value
		/// </summary>
		protected internal virtual string disp2mg(string dispVal, string range, PIC pic, int compIdx)
		{
			if (dispVal == null)
				dispVal = "";
			if (pic == null)
				return dispVal;
			switch (pic.getAttr())
			{
				case ConstInterface.DATA_TYPE_NUMERIC:
					return disp2num(dispVal, pic, compIdx);
				case ConstInterface.DATA_TYPE_DATE:
					return disp2date(dispVal, compIdx);
				case ConstInterface.DATA_TYPE_TIME:
					return disp2time(dispVal);
				case ConstInterface.DATA_TYPE_LOGICAL:
					string[] texts = getLogicalTexts(range);
					string val = dispVal.Trim();
					if (val.Length == 0 || String.Compare(val, texts[1], true) == 0)
						return "0";
					if (String.Compare(val, texts[0], true) == 0)
						return "1";
					throw new WrongFormatException(BAD_LOGICAL);
				default:
					return dispVal;
			}
		}

		/// <summary>
		/// "1" is true; anything else, null too, is false
		/// </summary>
		protected internal static bool toBoolean(string val)
		{
			return "1".Equals(val);
		}

		/// <summary>
		/// the runs of digits in a display value, in their order
		/// </summary>
		protected internal static string[] getDigitGroups(string str)
		{
			ArrayList groups = new ArrayList();
			StringBuilder group = new StringBuilder();
			foreach (char c in (str == null ? "" : str) + " ")
			{
				if (c >= '0' && c <= '9')
					group.Append(c);
				else if (group.Length > 0)
				{
					groups.Add(group.ToString());
					group.Length = 0;
				}
			}
			return (string[])groups.ToArray(typeof(string));
		}

		private Environment getEnvironment()
		{
			return clientManager.getEnvironment();
		}

		/// <summary>
		/// the texts of true and false: the range's first two entries, else True and False
		/// </summary>
		private static string[] getLogicalTexts(string range)
		{
			string[] texts = range == null ? new string[0] : range.Split(',');
			if (texts.Length < 2)
				return new string[]{"True", "False"};
			return new string[]{texts[0].Trim(), texts[1].Trim()};
		}

		private string num2disp(decimal num, PIC pic, int compIdx)
		{
			num = Math.Round(num, pic.getDec(), MidpointRounding.AwayFromZero);
			string digits = Math.Abs(num).ToString("F" + pic.getDec(), CultureInfo.InvariantCulture);
			int point = digits.IndexOf('.');
			string wholes = point >= 0 ? digits.Substring(0, point) : digits;
			StringBuilder disp = new StringBuilder(num < 0 ? "-" : "");
			for (int i = 0; i < wholes.Length; i++)
			{
				if (pic.isGrouped() && i > 0 && (wholes.Length - i) % 3 == 0)
					disp.Append(getEnvironment().getThousands(compIdx));
				disp.Append(wholes[i]);
			}
			if (point >= 0)
				disp.Append(getEnvironment().getDecimal(compIdx)).Append(digits.Substring(point + 1));
			return disp.ToString();
		}

		/// <summary>
		/// reads a number typed with the environment's separators, rounded to the picture's
		/// decimals; an empty text is 0
		/// </summary>
		private string disp2num(string dispVal, PIC pic, int compIdx)
		{
			char dec = getEnvironment().getDecimal(compIdx), thousands = getEnvironment().getThousands(compIdx);
			StringBuilder str = new StringBuilder();
			foreach (char c in dispVal)
			{
				if (c == dec)
					str.Append('.');
				else if (c != thousands && c != ' ')
					str.Append(c);
			}
			if (str.Length == 0)
				return "0";
			decimal num;
			if (!Decimal.TryParse(str.ToString(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out num)
				|| (num < 0 && !pic.isNegative()))
				throw new WrongFormatException(BAD_NUMBER);
			num = Math.Round(num, pic.getDec(), MidpointRounding.AwayFromZero);
			if (Math.Truncate(Math.Abs(num)).ToString(CultureInfo.InvariantCulture).Length > Math.Max(pic.getWholes(), 1))
				throw new WrongFormatException(BAD_NUMBER);
			return NUM_TYPE.toMgVal(num);
		}

		private string date2disp(long day, PIC pic, int compIdx)
		{
			if (day <= 0)
				return "";
			DateTime date = FIRST_DAY.AddDays(day - 1);
			string year = pic.getMaskLength() >= 10 ? date.Year.ToString("D4") : (date.Year % 100).ToString("D2");
			string month = date.Month.ToString("D2"), dayOfMonth = date.Day.ToString("D2");
			char sep = getEnvironment().getDate(compIdx);
			switch (getEnvironment().getDateMode(compIdx))
			{
				case 'A':
					return month + sep + dayOfMonth + sep + year;
				case 'B':
					return year + sep + month + sep + dayOfMonth;
				default:
					return dayOfMonth + sep + month + sep + year;
			}
		}

		/// <summary>
		/// reads a date typed in the date mode's order with any separators; a year of one or two
		/// digits falls in the century's hundred years. An empty or all-zero text is the empty date.
		/// </summary>
		private string disp2date(string dispVal, int compIdx)
		{
			string[] groups = getDigitGroups(dispVal);
			if (String.Concat(groups).Trim('0').Length == 0)
				return "0";
			if (groups.Length != 3)
				throw new WrongFormatException(BAD_DATE);
			int y, m, d;
			switch (getEnvironment().getDateMode(compIdx))
			{
				case 'A':
					m = 0; d = 1; y = 2;
					break;
				case 'B':
					y = 0; m = 1; d = 2;
					break;
				default:
					d = 0; m = 1; y = 2;
					break;
			}
			try
			{
				int year = Int32.Parse(groups[y]);
				if (groups[y].Length <= 2)
				{
					int century = getEnvironment().getCentury(compIdx);
					year += century - century % 100;
					if (year < century)
						year += 100;
				}
				DateTime date = new DateTime(year, Int32.Parse(groups[m]), Int32.Parse(groups[d]));
				return ((date - FIRST_DAY).Days + 1).ToString(CultureInfo.InvariantCulture);
			}
			catch (SystemException)
			{
				throw new WrongFormatException(BAD_DATE);
			}
		}

		private string time2disp(long seconds, PIC pic, int compIdx)
		{
			char sep = getEnvironment().getTime(compIdx);
			string disp = (seconds / 3600).ToString("D2") + sep + (seconds / 60 % 60).ToString("D2");
			if (pic.getMaskLength() >= 8)
				disp += sep + (seconds % 60).ToString("D2");
			return disp;
		}

		/// <summary>
		/// reads a time typed as hours, minutes and seconds with any separators, the last two
		/// optional; an empty text is midnight
		/// </summary>
		private string disp2time(string dispVal)
		{
			string[] groups = getDigitGroups(dispVal);
			if (groups.Length > 3 || Array.Exists(groups, g => g.Length > 2))
				throw new WrongFormatException(BAD_TIME);
			int[] parts = new int[3];
			for (int i = 0; i < groups.Length; i++)
				parts[i] = Int32.Parse(groups[i]);
			if (parts[0] > 23 || parts[1] > 59 || parts[2] > 59)
				throw new WrongFormatException(BAD_TIME);
			return (parts[0] * 3600 + parts[1] * 60 + parts[2]).ToString(CultureInfo.InvariantCulture);
		}
	}
}
