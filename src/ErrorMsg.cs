using System;
namespace browserClient
{
	
	/// <summary>Hold course application error messages in two languages.
	/// </summary>
	class ErrorMsg
	{
		private readonly UtilStrByteMode utilStrByteMode;

		/// <summary> Create a new ErrorMsg class.
		/// </summary>
		/// <param name="utilStrByteMode_">for determining if native language is English or Japanese
		/// </param>
		protected internal ErrorMsg(UtilStrByteMode utilStrByteMode_)
		{
			utilStrByteMode = utilStrByteMode_;
		}

		/// <summary> Get text for specified msgId in the current language environment.
		/// </summary>
		/// <param name="msgId">message id of message needed
		/// </param>
		/// <returns> null if the message id is not found in the message table,
		/// otherwise the message text in the current language.
		/// </returns>
		protected internal virtual System.String getMessageString(int msgId)
		{
			System.String msgText;
			
			// Every locale that is not Japanese gets English.
			int lang = ErrorMsgInferface.MSG_IN_ENG;
			
			// Determine the language environment, then look up the 
			// message id according to language environment.
			
			if (utilStrByteMode.isLocaleDefLangJPN())
			{
				lang = ErrorMsgInferface.MSG_IN_JPN;
			}
			try
			{
				// First index is the message number, second the language. Any number outside the
				// table's rows, negative ones included, throws IndexOutOfRangeException and yields
				// null.
				msgText = message_tbl[msgId][lang];
			}
			catch (System.IndexOutOfRangeException)
			{
				return null;                    // not found - shouldn't get here!
			}
			return msgText;
		}
		
		/// <summary> Message table consists of the message text in English and Japanese
		/// posititioned in a 2-D array with the following coordinates:
		/// 
		/// 1st number is the message id and is referenced by ErrorMsgInferface.
		/// 2nd number is 0 = English, 1 = Japanese hardcode values
		/// were provided by Unicode Main Code Table
		/// </summary>
		private static System.String[][] message_tbl;
		/// <summary>
		/// The static constructor fills the table once, before any instance exists. Each row must
		/// keep English at index 0 and Japanese at index 1.
		/// </summary>
		static ErrorMsg()
		{
			// Allocate message table based on number of messages times number of languages
			message_tbl = new System.String[][]{new System.String[]{"Valid control input range is: ", "入力範囲: "}, new System.String[]{"Bad number", "数字を入力してください."}, new System.String[]{"Bad date", "日付が不正です."}, new System.String[]{"Bad time", "時間が不正です."}, new System.String[]{"Bad logical", "論理型が不正です."}, new System.String[]{"Control must be updated", "データを入力してください."}, new System.String[]{"Invalid number", "数字を入力してください."}, new System.String[]{"Warning - modify operation canceled due to task Query mode", "警告：照会モードのためレコードは修正できません."}, new System.String[]{"Row not found in table: ", "レコードが見つかりません: "}, new System.String[]{"Cursor cannot park on any control", "カーソルがパークできる項目がありません."}};
		}
	}
}
