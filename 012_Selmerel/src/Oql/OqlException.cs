using System;

namespace Selmerel.Oql {

	/// <summary>
	/// Represents any type of exception that can occur while using
	/// oql or sql.
	/// </summary>
	[Serializable]
	public class OqlException : Core.CPException
	{
		public OqlException (string message) : base(message) {}
		public OqlException(string message, Exception innterException) : base(message, innterException) {}
	}
}
