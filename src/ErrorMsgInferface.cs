namespace browserClient
{
	/// <summary>  Defines constants for native language English and Japanese. These
	/// constants can then be used in conjunction with message table directly to retrieve the
	/// messages directly and use within the application.
	/// 
	/// Constants for Error Messages
	/// </summary>	
	internal class ErrorMsgInferface
	{
		
		/// <summary>  Constant for message language English
		/// 
		/// </summary>
		public const int MSG_IN_ENG = 0;
		
		/// <summary>  Constant for message language Japanese
		/// 
		/// </summary>
		public const int MSG_IN_JPN = 1;
		
		/// <summary>  Constant for message: Valid control input range is:
		/// 
		/// </summary>
		public const int WRONG_FORMAT_RANGE = 0;
		
		/// <summary>  Constant for message: Bad number
		/// 
		/// </summary>
		public const int WRONG_FORMAT_NUMBER = 1;
		
		/// <summary>  Constant for message: Bad date
		/// 
		/// </summary>
		public const int WRONG_FORMAT_DATE = 2;
		
		/// <summary>  Constant for indexing into date block getDateLabels string array. 
		/// Obtains the month strings for the month control.
		/// 
		/// </summary>
		public const int MONTHS_PTR = 3;
		
		/// <summary>  Constant for indexing into getDateLabels string array.
		/// Obtains the day of week strings for day control on screen.
		/// 
		/// </summary>
		public const int DAYS_PTR = 4;
		
		/// <summary>  Constant for message: Bad time
		/// 
		/// </summary>
		public const int WRONG_FORMAT_TIME = 5;
		
		/// <summary>  Constant for message: Bad Logical
		/// 
		/// </summary>
		public const int WRONG_FORMAT_LOGICAL = 6;
		
		/// <summary>  Constant for message: Control must be updated
		/// 
		/// </summary>
		public const int CONTROL_MUST_BE_UPDATED = 7;
		
		/// <summary>  Constant for message: Invalid number
		/// 
		/// </summary>
		public const int INVALID_NUMBER = 8;
		
		/// <summary>  Constant for message: Modify operation rejected due to QUERY mode
		/// 
		/// </summary>
		public const int MODIFY_CANCELED_QUERY_MODE = 9;
		
		/// <summary>  Constant for message: Row not found in table:
		/// 
		/// </summary>
		public const int ROW_NOT_FOUND_IN_TABLE = 10;
		
		/// <summary> Constant for message: Cursor is not parked on any control
		/// 
		/// </summary>
		public const int CURSOR_CANNOT_PARK_ON_ANY_CONTROL = 11;
		
		/// <summary>  Constant for message: Month names for Hebrew date control
		/// </summary>
		public const int DATEHEB_MONTH_STR = 16;
		
		/// <summary>  Constant for message: Day of week for Hebrew date control
		/// 
		/// </summary>
		public const int DATEHEB_DOW_STR = 17;
		
		/// <summary>  Constant for message:Button Q2 - Cancel !!
		/// 
		/// </summary>
		public const int MSG_CONFIRM_CANCEL = 0;

        /// <summary>  Constant for message: confirm delete
        /// 
        /// </summary>
        public const int MSG_CONFIRM_DELETE = 1;

        /// <summary>  Constant for message: confirm update
        /// 
        /// </summary>
        public const int MSG_CONFIRM_UPDATE = 2;
    }
}
