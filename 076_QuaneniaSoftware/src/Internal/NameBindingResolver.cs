using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{

	/// <summary>
	/// Resolves type inference information for a name from an expression and its context.
	/// </summary>
	internal class NameBindingResolver
	{

		/// <summary>
		/// All three fields are set once in the constructor and only read afterwards. The
		/// identifier text is not validated and is compared as given.
		/// </summary>
		private PythonResolver _scopeDeclaration;
		private Expression _expression;
		private string _identifierText;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NameBindingResolver"/> class.
		/// </summary>
		/// <param name="scopeDeclaration">The <see cref="PythonResolver"/> used to resolve types.</param>
		/// <param name="expression">The <see cref="Expression"/> to evaluate.</param>
		/// <param name="identifierText">The identifier text.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="scopeDeclaration"/> or <paramref name="expression"/> are <see langword="null"/>.</exception>
		public NameBindingResolver(PythonResolver scopeDeclaration, Expression expression, string identifierText)
		{
			if (scopeDeclaration == null)
				throw new ArgumentNullException("scopeDeclaration");
			if (expression == null)
				throw new ArgumentNullException("expression");
			_scopeDeclaration = scopeDeclaration;
			_expression = expression;
			_identifierText = identifierText;
		}

		#endregion

		#region GetBinaryOperatorInferredType

		/// <summary>
		/// Gets the <see cref="ITypeResolverResult"/> for a binary operator expression.
		/// </summary>
		/// <param name="activeScope">The active scope.</param>
		/// <param name="binaryOperatorExpression">The binary operator expression.</param>
		/// <returns>The inferred type result, if any.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private ITypeResolverResult GetBinaryOperatorInferredType(PythonScopeBuilder activeScope, BinaryOperatorExpression binaryOperatorExpression)
		{
			// Every helper returns null instead of throwing when no type can be inferred.
			// ConditionalOr uses that null to decide whether to try its right side.
			if (binaryOperatorExpression == null)
				return null;

			switch (binaryOperatorExpression.Operator)
			{

				// A "call(x) is Name" expression, where x is the identifier
				case OperatorKind.ReferenceEquality:
					// The Id checks and the as-casts below test different things, so each cast
					// result is still null-checked.
					if ((binaryOperatorExpression.LeftExpression?.Id == SyntaxAstNodeIDs.InvocationExpression) && (binaryOperatorExpression.RightExpression?.Id == SyntaxAstNodeIDs.SimpleName))
					{
						var invocationExpression = binaryOperatorExpression.LeftExpression as InvocationExpression;
						if (
							(invocationExpression != null) &&
							(invocationExpression.TargetExpression != null) && (invocationExpression.TargetExpression.Id == SyntaxAstNodeIDs.SimpleName) &&
							invocationExpression.HasArguments && (invocationExpression.Arguments.Count == 1)
						)
						{
							var argument = invocationExpression.Arguments[0];
							if ((argument != null) && (argument.Expression != null) && (argument.Expression.Id == SyntaxAstNodeIDs.SimpleName))
							{
								var argumentExpression = argument.Expression as SimpleName;
								// Only a name that is a function parameter counts. A SimpleName
								// with matching text that is not a parameter is ignored.
								if ((argumentExpression != null) && (argumentExpression.Text == this._identifierText) && PythonResolver.IsFunctionParameterName(argumentExpression))
								{
									var methodName = invocationExpression.TargetExpression as SimpleName;
									// The call target must be the single name from resource string
									// 106. Any other one-argument call gives no type.
									if ((methodName != null) && (methodName.Text == CryptoHelper.DecodeResourceString(106)))
									{
										var rightExpression = binaryOperatorExpression.RightExpression as SimpleName;
										if (rightExpression != null)
										{
											// The right-hand name is resolved in the active scope.
											// If it cannot be resolved, the method falls through
											// to null.
											var type = this._scopeDeclaration.GetExpressionType(activeScope, rightExpression, false);
											// The third argument is fixed at true here, whereas
											// the invocation case chooses it from which name was
											// called.
											if (type != null)
												return new TypeResolverResult(type, null, true);
										}
									}
								}
							}
						}
					}
					// Any failed test in the chain above ends up here and the method returns null.
					break;

				// An "x or ..." expression
				case OperatorKind.ConditionalOr:
					{
						// Return the first resolved side
						ITypeResolverResult result = null;
						// The left side is tried first, and the right side is examined only when
						// the left yields null. For "a or b" with both resolvable, only a's type
						// is returned. Each side goes back through the dispatcher, so nested "or"
						// and parentheses are followed.
						if (binaryOperatorExpression.LeftExpression != null)
							result = this.GetVariableInitializerInferredType(activeScope, binaryOperatorExpression.LeftExpression);
						if (result == null && (binaryOperatorExpression.RightExpression != null))
							result = this.GetVariableInitializerInferredType(activeScope, binaryOperatorExpression.RightExpression);
						return result;
					}
			}

			return null;
		}

		#endregion

		#region GetInvocationInferredType

		/// <summary>
		/// Gets the <see cref="ITypeResolverResult"/> for a type check call on the identifier.
		/// </summary>
		/// <param name="activeScope">The active scope.</param>
		/// <param name="invocation">The invocation expression.</param>
		/// <returns>The inferred type result, if any.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private ITypeResolverResult GetInvocationInferredType(PythonScopeBuilder activeScope, InvocationExpression invocation)
		{
			// Verify the target
			if ((invocation == null) || (invocation.TargetExpression == null) || (invocation.TargetExpression.Id != SyntaxAstNodeIDs.SimpleName))
				return null;

			// Verify there are 2 arguments
			if (!invocation.HasArguments || (invocation.Arguments.Count != 2))
				return null;

			var targetSimpleName = invocation.TargetExpression as SimpleName;
			if (targetSimpleName == null)
				return null;
			// Only the names from resource strings 118 and 142 are accepted as targets. Both take
			// the checked name first and the type second.
			if ((targetSimpleName.Text != CryptoHelper.DecodeResourceString(118)) && (targetSimpleName.Text != CryptoHelper.DecodeResourceString(142)))
				return null;

			var arg = invocation.Arguments[0];
			var typeArg = invocation.Arguments[1];

			// The first argument must be a plain name. A dotted or indexed expression yields null.
			if ((arg == null) || (arg.Expression == null) || (arg.Expression.Id != SyntaxAstNodeIDs.SimpleName))
				return null;
			if ((typeArg == null) || (typeArg.Expression == null))
				return null;

			var argNameExpression = arg.Expression as SimpleName;
			if ((argNameExpression == null) || (argNameExpression.Text != _identifierText) || !PythonResolver.IsFunctionParameterName(argNameExpression))
				return null;

			// The result is marked as an instance only when the target is the name from resource
			// string 118.
			bool typeIsInstance = (targetSimpleName.Text == CryptoHelper.DecodeResourceString(118));

			Expression argExpression = typeArg.Expression;
			if (argExpression.Id == SyntaxAstNodeIDs.SimpleName)
			{
				var typeName = argExpression as SimpleName;
				if (typeName == null)
					return null;
				var type = this._scopeDeclaration.GetExpressionType(activeScope, typeName, false);
				if (type == null)
					return null;
				return new TypeResolverResult(type, null, typeIsInstance);
			}
			else if (argExpression.Id == SyntaxAstNodeIDs.TupleExpression)
			{
				var tupleExpression = argExpression as TupleExpression;
				if ((tupleExpression == null) || !tupleExpression.HasItems)
					return null;

				// Items that are not simple names, or that do not resolve, are skipped without
				// failing the whole tuple. Contains drops repeated types. Example: with A and B
				// resolvable and 1 a literal, (A, B, A) gives a composite of A and B, (A, 1) gives
				// plain A, and (1, 2) gives null.
				var types = new List<ITypeDefinition>();
				foreach (var tupleExpressionItem in tupleExpression.Items)
				{
					if ((tupleExpressionItem != null) && (tupleExpressionItem.Id == SyntaxAstNodeIDs.SimpleName))
					{
						var itemName = tupleExpressionItem as SimpleName;
						if (itemName != null)
						{
							var itemType = this._scopeDeclaration.GetExpressionType(activeScope, itemName, false);
							if ((itemType != null) && !types.Contains(itemType))
								types.Add(itemType);
						}
					}
				}

				// A composite is built only for two or more distinct types, so one resolved item
				// yields that type alone.
				if (types.Count > 1)
					return new TypeResolverResult(new CompositeTypeDefinition(TypeDefinitionCollection.Create(types)), null, typeIsInstance);
				else if (types.Count == 1)
					return new TypeResolverResult(types[0], null, typeIsInstance);
			}

			return null;
		}

		#endregion

		#region GetParenthesizedInferredType

		/// <summary>
		/// Gets the <see cref="ITypeResolverResult"/> for a parenthesized expression.
		/// </summary>
		/// <param name="activeScope">The active scope.</param>
		/// <param name="parenthesizedExpression">The parenthesized expression.</param>
		/// <returns>The inferred type result, if any.</returns>
		private ITypeResolverResult GetParenthesizedInferredType(PythonScopeBuilder activeScope, ParenthesizedExpression parenthesizedExpression)
		{
			if (parenthesizedExpression == null)
				return null;
			// An empty parenthesized expression yields null. Otherwise the inner expression is
			// dispatched again.
			Expression childExpression = parenthesizedExpression.ChildExpression;
			if (childExpression != null)
				return this.GetVariableInitializerInferredType(activeScope, childExpression);
			return null;
		}

		#endregion

		#region GetVariableInitializerInferredType

		/// <summary>
		/// Gets the <see cref="ITypeResolverResult"/> for an expression.
		/// </summary>
		/// <param name="activeScope">The active scope.</param>
		/// <param name="expression">The expression for this variable.</param>
		/// <returns>The inferred type result, if any.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private ITypeResolverResult GetVariableInitializerInferredType(PythonScopeBuilder activeScope, Expression expression)
		{
			if (expression == null)
				return null;

			// Only these three expression kinds are examined. Any other initializer, such as a
			// literal, a name or a member access, yields null.
			switch (expression.Id)
			{

				// Binary operator
				case SyntaxAstNodeIDs.BinaryOperatorExpression:
					return GetBinaryOperatorInferredType(activeScope, expression as BinaryOperatorExpression);

				// Invocation
				case SyntaxAstNodeIDs.InvocationExpression:
					return GetInvocationInferredType(activeScope, expression as InvocationExpression);

				// Parenthesized
				case SyntaxAstNodeIDs.ParenthesizedExpression:
					return GetParenthesizedInferredType(activeScope, expression as ParenthesizedExpression);
			}

			return null;
		}

		#endregion

		#region Resolve

		/// <summary>
		/// Resolves the inferred type of the expression.
		/// </summary>
		/// <param name="activeScope">The active scope.</param>
		/// <returns>The inferred type result, if any.</returns>
		public ITypeResolverResult Resolve(PythonScopeBuilder activeScope)
		{
			// Recursion goes as deep as the nesting of parentheses and "or" operands in the
			// expression.
			return GetVariableInitializerInferredType(activeScope, this._expression);
		}

		#endregion

		/// <summary>
		/// Node Id values compared against; each is the Id its node class returns.
		/// </summary>
		private static class SyntaxAstNodeIDs {
			internal const int BinaryOperatorExpression = 14006;
			internal const int InvocationExpression = 14033;
			internal const int ParenthesizedExpression = 14040;
			internal const int SimpleName = 14046;
			internal const int TupleExpression = 14055;
		}

	}

}
