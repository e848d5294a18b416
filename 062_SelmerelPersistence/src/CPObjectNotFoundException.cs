/*
 * Subtype of CPObjectPersistenceException whose constructors only pass the message and inner
 * exception to the base.
 */
using System;

namespace Selmerel.Persistence
{
	[Serializable]
	public class CPObjectNotFoundException : CPObjectPersistenceException
	{
		public CPObjectNotFoundException(string message) : base(message)
		{
		}

		public CPObjectNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
