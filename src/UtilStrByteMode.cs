using System;
using System.Globalization;

namespace browserClient
{
	/// <summary>
	/// The language environment of the user, which chooses the language of the messages.
	/// </summary>
	class UtilStrByteMode
	{
		/// <summary>
		/// true when the default language of the user interface is Japanese
		/// </summary>
		protected internal virtual bool isLocaleDefLangJPN()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("ja");
		}
	}
}
