/*
 * Exception for AQL errors. It can carry an EditorTextRange that marks the faulty source text, or
 * wrap an inner exception.
 */
using System;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlException : LangException
{
	public AqlException(string message) : base(message)
	{
	}

	public AqlException(EditorTextRange textRange, string message) : base(textRange, message)
	{
	}

	public AqlException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
