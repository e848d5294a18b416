/*
 * An expression with source text, context, return type and status. It is compiled with one
 * interpreter and run with a runtime interpreter.
 */
using System;
using System.Xml.Serialization;


namespace Selmerel.Core
{
	public interface IExpression
	{
		string Text { get; }
		string ContextString { get; }
		Type ReturnType { get; }
		ExpressionStatus Status { get; set;}
		void Compile(IInterpreter interpreter);
		object Run(IRuntimeInterpreter interpreter);
	}
}
