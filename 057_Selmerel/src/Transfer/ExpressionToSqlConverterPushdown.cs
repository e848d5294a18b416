/*
 * Turns type-checked rule expressions into SQL expression trees for pushdown. Each converter is a
 * visitor: every node it handles pushes its SQL onto Stack, and the base class combines those
 * entries. Identifiers resolve, in turn, to alias columns, other converted expressions, REST
 * context values, element expressions or start expressions. Function names starting with "$" are
 * handed to PdInfo.PushdownDetached with their already-converted arguments.
 * ExpressionToSqlConverterSettings carries state shared across converter instances.
 * ExpressionToSqlValidator walks the same kind of tree beforehand and records the first function
 * the database provider cannot map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	/// <summary>
	/// This is used to render top level detached functions,
	/// because the detached function cannot be pushed down.
	/// </summary>
	internal class ExpressionToSqlConverterDetached : ExpressionToSqlConverterPushdown
	{
		/// <summary>
		/// Element paths mapped to already pushed-down elements, checked before any normal
		/// identifier resolution.
		/// </summary>
		private readonly PushdownElementDictionary Elements;

		/// <summary>
		/// Passes useColumnAliases as false, so the base Identifier never takes the alias-column
		/// branch for detached functions.
		/// </summary>
		public ExpressionToSqlConverterDetached(ExpressionToSqlConverterSettings settings, PushdownElementDictionary elements, bool mustReturnBoolean) : base(settings, false, mustReturnBoolean)
		{
			Elements = elements;
		}

		public override void Identifier(AeIdentifier node)
		{
			// Element identifiers found in Elements push their stored Expression directly; every
			// other identifier is resolved by the pushdown converter.
			if (node.ObjectType == RuleObjectType.Element && Elements.Contains(node.Path.ToString()))
			{
				Stack.Push(Elements[node.Path.ToString()].Expression);
				return;
			}

			base.Identifier(node);
		}
	}

	// This class can be used together with the ExpressionToSqlConverter
	// to convert a single expression to an SQL expression.
	internal class ConvertedExpression
	{
		private SqlExpression BooleanAsInteger;
		private BaseField Field;
		private string Original;

		/// <summary>
		/// booleanAsInteger falls back to originalSql when omitted, so BooleanAsInteger is never
		/// null unless originalSql is.
		/// </summary>
		public ConvertedExpression(BaseField field, string original, SqlExpression originalSql, SqlExpression booleanAsInteger = null)
		{
			Field = field;
			Original = original;

			OriginalSql = originalSql;
			BooleanAsInteger = booleanAsInteger ?? originalSql;
		}

		public readonly SqlExpression OriginalSql;
	}

	// This class can be used to share values between converters,
	// since each converter is a new instance.
	internal class ExpressionToSqlConverterSettings
	{
		/// <summary>
		/// MemberwiseClone is shallow: Expressions, Messages, Context and PdInfo stay shared with
		/// the original. Reassigning NamePrefix on a clone leaves the original unchanged, but a
		/// message added through the clone shows up in both.
		/// </summary>
		public ExpressionToSqlConverterSettings Clone()
		{
			return (ExpressionToSqlConverterSettings)MemberwiseClone();
		}

		public PushdownContext Context;
		/// <summary>
		/// Starts as an empty array rather than null, so readers can enumerate it without a check.
		/// </summary>
		public SqlExpression[] DetachedParameters = Array.Empty<SqlExpression>();

		public readonly Dictionary<string, ConvertedExpression> Expressions = new Dictionary<string, ConvertedExpression>();
		public NetInterpreter Interpreter;
		public readonly List<string> Messages = new List<string>();
		public BaseLayout Layout;
		public string NamePrefix;
		public PushdownActionInfo PdInfo;
		public FlowDocumentItemAction PrecedingSource;
		public DataflowChainItemBase ChainItem { get; set; }
	}

	/// <summary>
	/// This class is used when converting a top-level rule action block.
	/// </summary>
	internal class ExpressionToSqlConverterPushdown : ExpressionToSqlConverter
	{
		private readonly ExpressionToSqlConverterSettings Settings;
		private readonly bool UseColumnAliases;

		/// <summary>
		/// The base constructor reads settings.PdInfo.DbInfo, so PdInfo must be set before a
		/// converter is created.
		/// </summary>
		public ExpressionToSqlConverterPushdown(ExpressionToSqlConverterSettings settings, bool useColumnAliases, bool mustReturnBoolean) : base(settings.PdInfo.DbInfo, mustReturnBoolean)
		{
			Settings = settings;
			UseColumnAliases = useColumnAliases;
		}

		public SqlExpression Build(string expressionText)
		{
			var node = Settings.Interpreter.BuildAndTypeCheckExpressionTree(expressionText, false);
			return Build(node);
		}

		/// <summary>
		/// "$" marks a detached transformation, whose arguments are converted here but whose body
		/// is produced by PdInfo.
		/// </summary>
		public override void Function(AeFunction node)
		{
			if (node.Function.Name.StartsWith("$"))
			{
				ProcessDetachedTransformation(node);
				return;
			}

			base.Function(node);
		}

		protected override void RunVisitor(AlBase expr)
		{
			expr.Accept(this);
		}

		private void ProcessDetachedTransformation(AeFunction node)
		{
			var parameters = new List<SqlExpression>();
			// Arguments were pushed left to right, so popping returns them reversed, and Insert(0)
			// restores their order: a, b, c are popped as c, b, a and end up as [a, b, c].
			for (var i = 0; i < node.Args.Nodes.Count; i++)
			{
				parameters.Insert(0, Stack.Pop());
			}
			// Substring(1) drops the "$", so "$Foo" is requested as "Foo".
			var sql = Settings.PdInfo.PushdownDetached(Settings, node.Function.Name.Substring(1), parameters.ToArray());
			// A null result becomes SqlNull, so the call still leaves exactly one entry on Stack.
			Stack.Push(sql ?? new SqlNull());
		}

		public override void Identifier(AeIdentifier node)
		{
			// Lookups, internal cursor filters and RowsAffected on a REST context object push
			// nothing onto Stack.
			if (node.ObjectType == RuleObjectType.Lookup)
			{
				return;
			}

			if (node.MemberType == MemberType.InternalPdCursorFilter)
			{
				return;
			}

			if (node.MemberType == MemberType.RowsAffected && Settings.IsRestContextObject(node.Meta))
			{
				return;
			}

			if (UseColumnAliases)
			{
				// Alias mode resolves "NamePrefix.token" to the start column name and emits a bare
				// column reference.
				var name = Settings.PdInfo.GetStartColumn(Settings.NamePrefix + "." + node.Token);
				var expr = new SqlColumn { Name = name };
				Stack.Push(expr);
				return;
			}

			if (UsesAnotherElementInLayout(node))
			{
				// The other expression's SQL is wrapped in parentheses so that operator precedence
				// survives when it is inlined into this one.
				SqlParantheses par = new SqlParantheses { Expression = Settings.Expressions[node.Token].OriginalSql };
				Stack.Push(par);
			}
			else
			{
				// Determine the correct object name for this aliased expression
				string prefix;
				// When the parent node is a member access such as "Orders.Amount", its left token
				// ("Orders") names the object; otherwise NamePrefix is used.
				if (NodeStack.Count > 0 && NodeStack.Peek() is AeMemberAccess memberAccess)
				{
					prefix = memberAccess.Left.Token;
				}
				else
				{
					prefix = Settings.NamePrefix;
				}

				// If this is a destination object, use the current alias name
				// Expression destinations assign to another element with the same alias,
				// so we must use the start alias. 
				prefix = prefix == Settings.ChainItem.Name ? Settings.NamePrefix : prefix;

				var path = $"{prefix}.{node.Token}";
				// With PdInfo.Name "P", NamePrefix "src" and token "x", this gives "P.src_x".
				var dictPath = $"{Settings.PdInfo.Name}.{Settings.NamePrefix}_{node.Token}";

				SqlExpression expr;

				// Rest API pushdown
				if (Settings.Context.ContextParametersAndSingletons.TryGetValue(path, out PushdownElement elem))
				{
					expr = elem.Expression;
				}
				else if (Settings.PdInfo.Elements.Contains(dictPath) && Settings.PdInfo.Elements[dictPath].IsExpression)
				{
					expr = Settings.PdInfo.Elements[dictPath].Expression;
				}
				else
				{
					// Generate the aliased column name
					var expression = GetExpression(path);
					// Anything other than a plain column is parenthesized so that it stays a
					// single operand in the surrounding SQL.
					expr = expression is SqlColumn ? expression : new SqlParantheses { Expression = expression };
				}

				Stack.Push(expr);
			}
		}

		private bool UsesAnotherElementInLayout(AeIdentifier node)
		{
			return Settings.Expressions.ContainsKey(node.Token);
		}

		/// <summary>
		/// Does nothing, so member access emits no SQL itself; Identifier reads the object name
		/// from NodeStack instead.
		/// </summary>
		public override void MemberAccess(AeMemberAccess node)
		{
			return;
		}

		private SqlExpression GetExpression(string path)
		{
			return Settings.PdInfo.GetStartExpression(path);
		}
	}

	internal static class ExpressionToSqlConverterSettingsExtentionMethods
	{
		/// <summary>
		/// Rest API pushdown - checks whether the specified object is a context object;
		/// context objects should not be prefixed in executable SQL statements.
		/// </summary>
		internal static bool IsRestContextObject(this ExpressionToSqlConverterSettings settings, IMetaObject meta)
		{
			var context = settings.Context;

			// Without a context, a meta object or a meta name, nothing can match, so the result is
			// false.
			if (context == default || meta == default || string.IsNullOrEmpty(meta.Name))
			{
				return false;
			}

			var restContext = context.Document.GetRestContext();

			if (restContext == default)
			{
				return false;
			}

			// A negative index means the REST context does not reference that name.
			var restContextIndex = restContext.Meta.GetReferencedIndex(meta.Name);

			if (restContextIndex < 0)
			{
				return false;
			}

			var restContextRow = restContext.GetReferenced(restContextIndex);
			// A matching name is not enough: the referenced row's Meta must also equal the given
			// meta.
			return restContextRow.Meta.Equals(meta);
		}
	}

	internal class ExpressionToSqlValidator : AeVisitorBase
	{
		private readonly DatabaseInfo DbInfo;
		private readonly NetInterpreter Interpreter;

		public ExpressionToSqlValidator(DatabaseInfo dbInfo, NetInterpreter interpreter)
		{
			DbInfo = dbInfo;
			Interpreter = interpreter;
		}

		public ErrorInfo ErrorInfo { get; private set; }

		/// <summary>
		/// Returns true only when visiting records no ErrorInfo; exceptions from parsing, type
		/// checking or visiting are kept in ErrorInfo and give false.
		/// </summary>
		public bool CanPushdown(string expressionText)
		{
			try
			{
				var node = Interpreter.BuildAndTypeCheckExpressionTree(expressionText, false);
				RunVisitor(node);
				return ErrorInfo == null;
			}
			catch (Exception e)
			{
				ErrorInfo = new ErrorInfo(e);
				return false;
			}
		}

		protected override void RunVisitor(AlBase expr)
		{
			expr.Accept(this);
		}

		public override void Function(AeFunction node)
		{
			// Detached "$" functions are skipped because they are pushed down separately rather
			// than mapped to a provider function.
			if (node.Function.Name.StartsWith("$"))
			{
				return;
			}

			// The provider is asked for a mapping by function name and by the .NET types of the
			// arguments, so the same name can map for some argument types and not for others.
			var map = DbInfo.GetProvider().GetFunctionMap(node.Left.Token, node.Args.Nodes.Cast<AeArgument>().Select(item => item.Value.NetType).ToArray());

			var error = Localizable.Messages.FunctionP0CannotBePushedDown.Text;

			// Only the first unmappable function is recorded; later ones leave ErrorInfo
			// unchanged.
			if (map == null && ErrorInfo == null)
			{
				ErrorInfo = new ErrorInfo(string.Format(error, node.Left.Token));
			}
		}
	}
}
