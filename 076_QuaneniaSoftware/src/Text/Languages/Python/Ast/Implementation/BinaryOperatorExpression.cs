using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a binary operator expression (i.e. "expression1+expression2").
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class BinaryOperatorExpression : Expression
	{
		#region ATTRIBUTES

		/// <summary>
		/// Contains the value for the <see cref="LeftExpression"/> property.
		/// </summary>
		private Expression _leftExpression;

		/// <summary>
		/// Contains the value for the <see cref="Operator"/> property.
		/// </summary>
		private OperatorKind _operator;

		/// <summary>
		/// Contains the value for the <see cref="RightExpression"/> property.
		/// </summary>
		private Expression _rightExpression;

		#endregion

		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			// Kind number for binary operator expressions; it differs from the other node types
			// here.
			get { return 14006; }
		}
		
		#region LeftExpression

		/// <summary>
		/// Gets or sets the left expression.
		/// </summary>
		/// <value>The left expression.</value>
		public Expression LeftExpression
		{
			get { return _leftExpression; }
			
			set
			{
				if (_leftExpression != value)
				{
					_leftExpression = value; 
				}
			}
		}

		#endregion

		#region Operator

		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		/// <value>The operator.</value>
		public OperatorKind Operator
		{
			// The operator is a plain value rather than a node, so it never appears among the
			// children; it is read only through this property.
			get { return _operator; }
			
			set { _operator = value; }
		}

		#endregion

		#region RightExpression

		/// <summary>
		/// Gets or sets the right expression.
		/// </summary>
		/// <value>The right expression.</value>
		public Expression RightExpression
		{
			get { return _rightExpression; }
			
			set
			{
				if (_rightExpression != value)
				{
					_rightExpression = value; 
				}
			}
		}

		#endregion

		#endregion
		
		#region METHODS

		/// <summary>
		/// Returns an enumerator that can be used to enumerate all child nodes.
		/// </summary>
		/// <returns>
		/// A <see cref="IAstNode"/> enumerator.
		/// </returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			// Base children are yielded first, before the operands.
			var baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
			{
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			
			// Left then right matches source order; for "a+b", "a" is yielded before "b". Either
			// side is skipped when null.
			if (_leftExpression != null)
				yield return _leftExpression;
			
			if (_rightExpression != null)
				yield return _rightExpression;
		}

		#endregion
	}
}
