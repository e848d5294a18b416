using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents an attribute reference expression (i.e. "targetExpression.identifier").
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class AttributeReferenceExpression : Expression
	{
		#region ATTRIBUTES

		/// <summary>
		/// Contains the value for the <see cref="Name"/> property.
		/// </summary>
		private SimpleName _name;

		/// <summary>
		/// Contains the value for the <see cref="TargetExpression"/> property.
		/// </summary>
		private Expression _targetExpression;

		#endregion

		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			// Kind number that identifies this node type; each node class here returns its own
			// distinct value.
			get { return 14004; }
		}
		
		#region Name

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public SimpleName Name
		{
			get { return _name; }
			
			set { _name = value; }
		}

		#endregion

		#region TargetExpression

		/// <summary>
		/// Gets or sets the target expression.
		/// </summary>
		/// <value>The target expression.</value>
		public Expression TargetExpression
		{
			get { return _targetExpression; }
			
			set
			{
				if (_targetExpression != value)
				{
					_targetExpression = value; 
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
			// Base children come first, so any nodes the base class contributes always precede
			// this node's own children in the enumeration.
			var baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
			{
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			
			// Target is yielded before the name to match source order: for "a.b", the node for "a"
			// comes before "b". A null part is skipped rather than yielded.
			if (_targetExpression != null)
				yield return _targetExpression;
			
			if (_name != null)
				yield return _name;
		}

		#endregion
	}
}
