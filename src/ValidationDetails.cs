using System;

namespace browserClient
{
	/// <summary>
	/// A value typed into a control, checked against the control's picture and range. A good value
	/// is given back in the picture's display form; a bad one keeps the user's text, and its
	/// message goes to the status line. A range is "low,high" for numbers, dates and times (either
	/// end may be empty), and the list of the values allowed for alpha values.
	/// </summary>
	class ValidationDetails
	{
		private const int WRONG_RANGE = 0;

		private readonly ClientManager clientManager;
		private readonly string range;
		private readonly PIC pic;
		private readonly Control ctrl;
		private string oldVal;
		private string val;
		private string dispVal;
		private bool isNull;
		private bool failed;

		protected internal ValidationDetails(string oldVal, string val, string range, PIC pic, Control ctrl, ClientManager cm)
		{
			// a control with no picture has nothing to check: its details cannot be built
			pic.getAttr();
			this.oldVal = oldVal;
			this.val = val;
			this.range = range;
			this.pic = pic;
			this.ctrl = ctrl;
			clientManager = cm;
		}

		protected internal ValidationDetails(ValidationDetails vd, ClientManager cm)
			: this(vd.oldVal, vd.val, vd.range, vd.pic, vd.ctrl, cm)
		{
		}

		protected internal virtual void setValue(string val)
		{
			this.val = val;
		}

		protected internal virtual void setOldValue(string oldVal)
		{
			this.oldVal = oldVal;
		}

		/// <summary>
		/// checks the value: its display form, or the message of what is wrong with it
		/// </summary>
		protected internal virtual void evaluate()
		{
			failed = false;
			dispVal = val;
			Field field = ctrl.getField();
			isNull = field != null && (field.hasNullDisplayValue() ? val.Equals(field.getNullDisplay())
				: field.nullAllowed() && val.Trim().Length == 0);
			// check boxes, radio buttons and selection lists give their values as they are
			if (isNull || ctrl.getType() == ConstInterface.CTRL_TYPE_CHECKBOX || ctrl.isOptListCtrl()
				|| ctrl.getType() == ConstInterface.CTRL_TYPE_RADIO)
				return;
			int compIdx = ctrl.getTask().getCompIdx();
			DisplayConvertor convertor = clientManager.getDisplayConvertor();
			try
			{
				string mgVal = convertor.disp2mg(val, range, pic, compIdx);
				if (!inRange(mgVal, compIdx))
				{
					fail(errorText(WRONG_RANGE) + range);
					return;
				}
				dispVal = XMLparser.rtrim(convertor.mg2disp(mgVal, range, pic, compIdx));
			}
			catch (WrongFormatException e)
			{
				fail(errorText(e.getType()));
			}
		}

		private string errorText(int msgId)
		{
			return new ErrorMsg(new UtilStrByteMode()).getMessageString(msgId);
		}

		/// <summary>
		/// whether the value lies in the control's range
		/// </summary>
		private bool inRange(string mgVal, int compIdx)
		{
			if (range == null || range.Trim().Length == 0 || pic.getAttr() == ConstInterface.DATA_TYPE_LOGICAL)
				return true;
			string[] ends = range.Split(',');
			switch (pic.getAttr())
			{
				case ConstInterface.DATA_TYPE_NUMERIC:
				case ConstInterface.DATA_TYPE_DATE:
				case ConstInterface.DATA_TYPE_TIME:
					if (ends.Length != 2)
						return true;
					DisplayConvertor convertor = clientManager.getDisplayConvertor();
					decimal num = new NUM_TYPE(mgVal, clientManager).to_decimal();
					if (ends[0].Trim().Length > 0 && num < new NUM_TYPE(convertor.disp2mg(ends[0].Trim(), null, pic, compIdx), clientManager).to_decimal())
						return false;
					return ends[1].Trim().Length == 0 || num <= new NUM_TYPE(convertor.disp2mg(ends[1].Trim(), null, pic, compIdx), clientManager).to_decimal();
				default:
					return Array.IndexOf(ends, XMLparser.rtrim(mgVal)) >= 0;
			}
		}

		private void fail(string msg)
		{
			failed = true;
			dispVal = val;
			GUIManager guiManager = clientManager.getGUIManager();
			guiManager.writeToStatus(msg);
			guiManager.beep();
		}

		/// <summary>
		/// the value to show: in the picture's form when it is good, as typed when it is not
		/// </summary>
		protected internal virtual string getDispValue()
		{
			return dispVal;
		}

		/// <summary>
		/// whether the value typed means null
		/// </summary>
		protected internal virtual bool getIsNull()
		{
			return isNull;
		}

		protected internal virtual bool validationFailed()
		{
			return failed;
		}
	}
}
