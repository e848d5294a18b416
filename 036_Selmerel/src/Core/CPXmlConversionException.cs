/*
 * Exception for XML conversion failures that keeps the underlying error as its inner exception.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class CPXmlConversionException : CPException
	{
		public CPXmlConversionException(string message, Exception ex) : base(message, ex)
		{
		}
	}
}
