/*
 * Wraps one expression string with the compile, initialize and run steps the mappers use. Verify
 * compiles it, records errors instead of throwing, and notes whether the expression references the
 * destination schema. Initialize builds the runnable expression and throws MapperException on
 * failure, while Run evaluates it and wraps failures in TransferException. GetExpressionPaths
 * lists the schema paths the expression depends on, which the mappers use as their source and
 * destination paths.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using CPAbortRequestedException = Selmerel.RulesEngine.CPAbortRequestedException;
using CPAssemblyCompileErrorException = Selmerel.RulesEngine.CPAssemblyCompileErrorException;
using Expression = Selmerel.RulesEngine.Expression;
using Newtonsoft.Json;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {ExpressionText}")]
internal class ExpressionTransformation
{
	/// <summary>
	/// Consulted only when a run is aborted, to report the abort; it may be null.
	/// </summary>
	private readonly IFlowRuntimeContext Context;

	public ExpressionTransformation(string name, string expressionText, IFlowRuntimeContext context = null)
	{
		Context = context;
		ExpressionText = expressionText;
		Name = name;
	}

	public bool IsInterpolated { get; set; }

	public string ExpressionText { get; set; }

	[XmlIgnore]
	public Expression Expression { get; set; }

	[XmlIgnore]
	public bool IsValidated { get; private set; }

	[XmlIgnore]
	public bool HasDestinationPaths { get; private set; }

	[XmlIgnore]
	public string Name { get; set; }

	[JsonIgnore]
	public Type ReturnType => Expression?.ReturnType;

	#region Verification

	internal ObjectPath[] GetExpressionPaths(NetInterpreter interpreter, string expressionText, IMetaObject topMeta)
	{
		if (string.IsNullOrEmpty(expressionText))
		{
			return [];
		}

		try
		{
			var dependencies = DependencyGenerator.GetDependencies(expressionText, interpreter);
			var pathList = new List<ObjectPath>();
			foreach (var path in dependencies)
			{
				// The first node is renamed to its schema's name before the path is compared or
				// returned.
				path.Nodes.SetName(0, path.FirstNode.Meta.Name);
				if (topMeta == null || ReferenceEquals(path.StartMeta, topMeta) && !pathList.Contains(path))
				{
					// verify that the meta entity to which this path belongs
					// to is a source meta entity because this path could be 
					// referencing a variable or some other entity.
					pathList.Add(path);
				}
			}

			return pathList.ToArray();
		}
		catch (LangException ex)
		{
			// Parse errors from dependency analysis are rethrown as TransferException.
			throw new TransferException(ex.Message, ex);
		}
	}

	internal ObjectPath[] GetPaths(NetInterpreter interpreter, IMetaObject topMeta)
	{
		return GetExpressionPaths(interpreter, ExpressionText, topMeta);
	}

	internal ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
	{
		var opList = GetExpressionPaths(interpreter, ExpressionText, context.DestinationMeta);
		var list = new List<ObjectPath>();
		list.AddRange(opList);

		return list.ToArray();
	}

	internal void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
	{
		try
		{
			// Force the ExpressionText to go through a fromText/backToText
			// conversion so that white-space characters used in identifiers
			// are trimmed down.

			if (string.IsNullOrEmpty(ExpressionText))
			{
				return;
			}

			Expression = interpreter.MakePathsRelativeTo(ExpressionText, referencePaths);
			ExpressionText = Expression.Text;
		}
		catch (CPException ex)
		{
			throw new TransferException(ex.Message, ex);
		}
	}

	public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
	{
		// Errors are counted from this point, so earlier entries in a shared context do not block
		// IsValidated.
		int initialErrorCount = context.Errors.Count;
		var mvc = context as MapperVerificationContext;

		if (!string.IsNullOrEmpty(ExpressionText))
		{
			try
			{
				CompileExpression(mvc.Interpreter);
			}
			catch (LangException ex)
			{
				// When Name is set the message is prefixed with it; for example, name Total and
				// error X give "Total : X".
				var expressionMsg = string.IsNullOrWhiteSpace(Name) ? ex.Message : Name + " : " + ex.Message;

				context.Errors.Add(new VerificationMessage(expressionMsg, string.Empty, contextIndex, contextType)
				{
					ErrorInfo = new ErrorInfo(ex)
				});
				return;
			}
		}
		else
		{
			string errorMessage = ExpressionIsNotProvidedMessage();

			context.Errors.Add(new VerificationMessage(errorMessage, string.Empty, contextIndex, contextType));
			return;
		}

		if (context.Errors.Count == 0)
		{
			// True when at least one dependency path starts at the destination schema.
			HasDestinationPaths = GetExpressionPaths(mvc.Interpreter, ExpressionText, mvc.MapContext.DestinationMeta).Length > 0;
		}

		if (initialErrorCount == context.Errors.Count)
		{
			IsValidated = true;
		}
	}
	
	private string ExpressionIsNotProvidedMessage() => (!string.IsNullOrWhiteSpace(Name) ? Name + " : " : string.Empty) + "Expression must be provided.";

	private void CompileExpression(NetInterpreter interpreter)
	{
		if (!string.IsNullOrEmpty(ExpressionText))
		{
			// The interpreter compiles the raw text first, honoring IsInterpolated; the Expression
			// object is then built and compiled separately.
			interpreter.Compile(ExpressionText, IsInterpolated);
		}

		Expression = new Expression(ExpressionText, false);
		Expression.Compile(interpreter);
	}

	#endregion

	#region Running

	internal void Initialize(NetInterpreter interpreter)
	{
		try
		{
			if (string.IsNullOrEmpty(ExpressionText))
			{
				throw new MapperException(ExpressionIsNotProvidedMessage());
			}

			// A new Expression replaces any compiled one, so Initialize can run after Verify.
			Expression = new Expression(ExpressionText, false);
			Expression.Initialize(interpreter);
		}
		catch (Exception ex)
		{
			// Any failure, including the missing-text case above, becomes a MapperException that
			// is prefixed with Name when one is set.
			var msg = string.IsNullOrWhiteSpace(Name)
				? ex.Message
				: string.Format(Messages.ExpressionForP0_P1.Text, Name, ex.Message);
			throw new MapperException(msg, ex);
		}
	}

	internal bool RunBoolean(IRuntimeInterpreter interpreter)
	{
		var obj = Run(interpreter);
		// Only a boxed true counts; null, false or a value of another type gives false.
		return obj is bool b && b;
	}

	internal object Run(IDataflowTask args, int destinationFieldIndex)
	{
		try
		{
			var value = Expression.Run(args.Interpreter);

			return value;
		}
		catch (Exception ex)
		{
			// The message carries the mapper name, the error and the expression text.
			var errorMessage = string.Format(Messages.MapP0ErrorInExpressionP1_P2.Text,
				Name, ex.Message, ExpressionText);
			throw new TransferException(errorMessage, ex);
		}
	}

	internal object Run(IRuntimeInterpreter interpreter)
	{
		try
		{
			return Expression.Run(interpreter);
		}
		catch (CPAssemblyCompileErrorException)
		{
			// Compile errors are rethrown unchanged rather than wrapped like other failures.
			throw;
		}
		catch (CPAbortRequestedException ex)
		{
			// An abort is reported to the runtime context, if there is one, with the action name,
			// and the run yields null instead of throwing.
			Context?.AbortRequested(Context?.Action?.Name, ex.Message);
			return null;
		}
		catch (Exception ex)
		{
			throw new TransferException(ex.Message, ex);
		}
	}
	#endregion
}
