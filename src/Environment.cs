using System;

namespace browserClient
{
	/// <summary>
	/// The environment settings that the server sends in <env>.
	/// </summary>
	class Environment
	{
		protected internal virtual bool allowCreateInModifyMode(int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool allowUpdateInQueryMode(int compIdx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getBCRecoveryTime()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getChangePoint()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getCharset()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getDecimal()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getSystem()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setBCRecoveryTime(int seconds)
		{
			throw new NotImplementedException();
		}
	}
}
