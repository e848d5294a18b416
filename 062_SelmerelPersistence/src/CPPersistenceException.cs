/*
 * Exception hierarchy for persistence: CPPersistenceException derives from CPException,
 * CPObjectSaveException and CPObjectPersistenceException derive from it, and
 * CPPersistenceXmlConversionException derives from CPObjectPersistenceException. Each constructor
 * only passes its message and inner exception to the base, so the types differ only in what a
 * catch block can select.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Persistence
{
	[Serializable]
	public class CPPersistenceException : CPException
	{
		public CPPersistenceException(string message) : base(message)
		{
		}

		public CPPersistenceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	[Serializable]
	public class CPObjectSaveException : CPPersistenceException
	{
		public CPObjectSaveException(string message) : base(message)
		{
		}

		public CPObjectSaveException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	[Serializable]
	public class CPObjectPersistenceException : CPPersistenceException
	{
		public CPObjectPersistenceException(string message) : base(message)
		{
		}

		public CPObjectPersistenceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	[Serializable]
	public class CPPersistenceXmlConversionException : CPObjectPersistenceException
	{
		public CPPersistenceXmlConversionException(string message) : base(message)
		{
		}

		public CPPersistenceXmlConversionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
