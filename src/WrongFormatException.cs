/*
 * Exception carrying an integer type code, which is 6 when none is given and is read back through
 * getType().
 */
using System;

namespace browserClient 
{
	class WrongFormatException : SystemException
	{
		private int type;

		public WrongFormatException()
		{
			type = 6;
		}

		public WrongFormatException(int type)
		{
			this.type = type;
		}

		protected internal virtual int getType()
		{
			return type;
		}
	} //class WrongFormatException
} //namespace browserClient
