using System;

namespace browserClient
{
	/// <summary>
	/// A field of a task: its type, value and the controls that show it.
	/// </summary>
	class Field
	{
		protected internal virtual string getCellDefualtValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Control getCtrl()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getDbModifiable()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getDefaultValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getDispValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual int getId()
		{
			throw new NotImplementedException();
		}

		protected internal static string getMagicDefaultValue(char type)
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getMagicDefaultValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getTableName()
		{
			throw new NotImplementedException();
		}

		protected internal virtual Task getTask()
		{
			throw new NotImplementedException();
		}

		protected internal virtual char getType()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getValue(bool checkNullArithmetic)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool hasNullDisplayValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isLinkInvalid()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool isNull()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool nullAllowed()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void removeControl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setControl(Control ctrl)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setValueAndStartRcmp(string val, bool isNull, bool recompute, bool setRecordModified)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void updateDisplay()
		{
			throw new NotImplementedException();
		}
	}
}
