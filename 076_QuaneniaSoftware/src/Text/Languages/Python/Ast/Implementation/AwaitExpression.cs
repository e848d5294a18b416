using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents an await expression.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class AwaitExpression : Expression
	{
		#region ATTRIBUTES

		/// <summary>
		/// Contains the value for the <see cref="ChildExpression"/> property.
		/// </summary>
		private Expression _childExpression;

		#endregion

		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			// Kind number for await expressions; it differs from the other node types here.
			get { return 14005; }
		}
		
		#region ChildExpression

		/// <summary>
		/// Gets or sets the child expression.
		/// </summary>
		/// <value>The child expression.</value>
		public Expression ChildExpression
		{
			get { return _childExpression; }
			
			set
			{
				if (_childExpression != value)
				{
					_childExpression = value; 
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
			// Base children are yielded before the awaited expression.
			var baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
			{
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			// A null child expression yields nothing, so an await with no operand enumerates only
			// the base children.
			if (_childExpression != null)
				yield return _childExpression;
		}

		#endregion
	}
}
