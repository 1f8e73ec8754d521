using System;

namespace browserClient
{
	/// <summary>
	/// A value typed into a control, checked against the control's picture and range.
	/// </summary>
	class ValidationDetails
	{
		protected internal ValidationDetails(string oldVal, string val, string range, PIC pic, Control ctrl, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal ValidationDetails(ValidationDetails vd, ClientManager cm)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void evaluate()
		{
			throw new NotImplementedException();
		}

		protected internal virtual string getDispValue()
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool getIsNull()
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setOldValue(string oldVal)
		{
			throw new NotImplementedException();
		}

		protected internal virtual void setValue(string val)
		{
			throw new NotImplementedException();
		}

		protected internal virtual bool validationFailed()
		{
			throw new NotImplementedException();
		}
	}
}
