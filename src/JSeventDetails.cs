using System;

namespace browserClient
{
	/// <summary>
	/// One event of the page kept to be handed to the engine later, with the values that
	/// EventProcessor.callProcessEvent takes, in its order.
	/// </summary>
	class JSeventDetails
	{
		protected internal string type;
		protected internal string ctrlName;
		protected internal string value_;
		protected internal string ctrlNumber;
		protected internal string tskId;
		protected internal int winNum;
		protected internal string modifierKey;
		protected internal string keyCode;
		// the control of the event, where one is known
		protected internal Control ctrl;

		protected internal JSeventDetails(string type, string ctrlName, string value_, string ctrlNumber,
			string tskId, int winNum, string modifierKey, string keyCode)
		{
			this.type = type;
			this.ctrlName = ctrlName;
			this.value_ = value_;
			this.ctrlNumber = ctrlNumber;
			this.tskId = tskId;
			this.winNum = winNum;
			this.modifierKey = modifierKey;
			this.keyCode = keyCode;
		}
	}
}
