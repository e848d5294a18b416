using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a block statement.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class BlockStatement : Statement
	{
		#region ATTRIBUTES

		/// <summary>
		/// Contains the value for the <see cref="ChildStatements"/> property.
		/// </summary>
		private IList<Statement> _childStatements;

		#endregion

		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			get { return 14007; }
		}
		
		#region ChildStatements

		/// <summary>
		/// Gets a modifiable collection of child statements.
		/// </summary>
		/// <value>A modifiable collection of child statements.</value>
		public IList<Statement> ChildStatements
		{
			get
			{
				// The list is created lazily on first access, so merely reading this property
				// allocates storage. Code that only wants to test for content should use
				// HasChildStatements instead.
				if (_childStatements == null)
					_childStatements = new List<Statement>();
				
				return _childStatements;
			}
		}

		/// <summary>
		/// Gets whether there are any child statements.
		/// </summary>
		/// <value><c>True</c> if there are any child statements; otherwise, <c>false</c>.</value>
		public bool HasChildStatements
		{
			// Checks the field rather than the property so the check never allocates; a list never
			// created and an empty list both report false.
			get { return ((_childStatements != null) && (_childStatements.Count > 0)); }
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
			var baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
			{
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (_childStatements != null)
			{
				foreach (var item in _childStatements)
				{
					// Null entries may be stored in the list but are never yielded, so the child
					// count can be smaller than ChildStatements.Count.
					if (item != null)
						yield return item;
				}
			}
		}

		#endregion
	}
}
