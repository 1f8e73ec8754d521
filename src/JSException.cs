using System;

namespace browserClient
{
	/// <summary>
	/// A failure of the page's script or of a page load, after which the client recovers. It is not
	/// a SystemException, so that the catches of SystemException on the GUI thread let it through.
	/// </summary>
	class JSException : ApplicationException
	{
		protected internal JSException(string message) : base(message)
		{
		}
	}
}
