using System;

namespace Selmerel.Persistence
{
	/// <summary>
	/// Signals a failure loading an object instance from the database; carries the statement that
	/// was run and the database's message.
	/// </summary>
	[Serializable]
	public class CPInstanceLoadException : CPPersistenceException
	{
		public CPInstanceLoadException(string message) : base(message)
		{
		}

		public CPInstanceLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public string SQLStatement { get; set; }

		public string DatabaseMessage { get; set; }
	}
}
