using System;

namespace browserClient
{
	/// <summary>
	/// One record of a data view: its field values, mode and marks.
	/// </summary>
	class Record
	{
		protected internal static string byteStreamToString(string stream)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void clearFlagsHistory()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void clearMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getDcId(int ditIdx)
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getId()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getMode()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool inCompute()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isNewRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool modified()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool realModified()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Record replicate()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void resetModified()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void resetUpdated()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void restart(char mode)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool sendToServer()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setLateCompute(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setMode(char mode)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setNewRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setOldRec()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool inRecompute()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setSendToServer(bool val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool updated()
		{
			throw new NotImplementedException();
		}
	}
}
