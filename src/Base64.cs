using System;
using System.Text;

namespace browserClient
{
	/// <summary>
	/// Base64 of strings whose characters are bytes (ISO-8859-1), as the values sent to the server
	/// and the scrambled replies are.
	/// </summary>
	class Base64
	{
		private static readonly Encoding BYTES = Encoding.GetEncoding("ISO-8859-1");

		protected internal static string encode(string str)
		{
			return Convert.ToBase64String(BYTES.GetBytes(str));
		}

		protected internal static string decode(string str)
		{
			return BYTES.GetString(Convert.FromBase64String(str));
		}
	}
}
