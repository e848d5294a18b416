/*
 * Rule functions that test a query or expression text against LangProcessor and report the outcome
 * as a (success, message) pair instead of throwing. All three share one shape: blank text returns
 * false with the empty-query message, a call that returns normally gives true with a success
 * string, and any exception becomes false with its message.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using System;


namespace Selmerel.Functions
{
	[RuleFunctionClass]
	public static class QAFunctions
	{
		[Function("Checks the syntax of an AQL query", ReturnDescription = "Item1 returns true if syntax is correct, false otherwise. Item2 contains the syntax error, if found.")]
		[Category("QA")]
		[Parameter("Expression or Query", "Query to check.")]
		public static (bool, string) CheckQuerySyntax(string query)
		{
			if (string.IsNullOrWhiteSpace(query))
				return (false, Localizable.Strings.TheQueryIsEmpty);

			try
			{
				// Only whether ParseQuery throws matters; its result is discarded.
				LangProcessor.ParseQuery(query);
				return (true, Localizable.Strings.NoSyntaxErrorsFound);
			}
			catch (Exception ex)
			{
				return (false, ex.Message);
			}
		}

		[Function("Checks the syntax of an expression", ReturnDescription = "Item1 returns true if syntax is correct, false otherwise. Item2 contains the syntax error, if found.")]
		[Category("QA")]
		[Parameter("Expression or Query", "Expression to check.")]
		public static (bool, string) CheckExpressionSyntax(string expression)
		{
			// Expressions reuse the empty-query message.
			if (string.IsNullOrWhiteSpace(expression))
				return (false, Localizable.Strings.TheQueryIsEmpty);

			try
			{
				LangProcessor.ParseExpression(expression);
				return (true, Localizable.Strings.NoSyntaxErrorsFound);
			}
			catch (Exception ex)
			{
				return (false, ex.Message);
			}
		}

		[Function("Compiles an expression", ReturnDescription = "Item1 returns true if compile is successful, false otherwise. Item2 contains the error info, if found.")]
		[Category("QA")]
		[Parameter("Expression or Query", "Expression to check.")]
		public static (bool, string) CheckSyntaxAndSemantic(string expression)
		{
			if (string.IsNullOrWhiteSpace(expression))
				return (false, Localizable.Strings.TheQueryIsEmpty);

			try
			{
				// Goes through CompileExpression instead of ParseExpression, so errors raised
				// during compilation, not only parse errors, come back in Item2; success also uses
				// a different message string.
				LangProcessor.CompileExpression(expression);
				return (true, Localizable.Strings.Successful1);
			}
			catch (Exception ex)
			{
				return (false, ex.Message);
			}
		}
	}
}
