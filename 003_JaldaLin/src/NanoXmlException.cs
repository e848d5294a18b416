/*
 * Exception the NanoXml parsing code throws for malformed input, carrying a message.
 */
using System;

namespace JaldaLin
{
	public class NanoXmlException : Exception
	{
		public NanoXmlException(string message) : base(message)
		{
		}
	}
}
