/*
 * Error type for invalid QBE expressions, raised during type checking and literal conversion, with
 * an optional inner cause.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Qbe
{
	[Serializable]
	public class QbeException : Selmerel.Core.CPException
	{
		public QbeException(string message)
			: base(message)
		{ }

		public QbeException(string message, Exception innterException)
			: base(message, innterException)
		{ }
	}
}
