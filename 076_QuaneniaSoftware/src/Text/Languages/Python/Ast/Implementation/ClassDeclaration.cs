using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a class declaration.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class ClassDeclaration : DeclarationBase
	{
		#region ATTRIBUTES

		/// <summary>
		/// Contains the value for the <see cref="Inheritance"/> property.
		/// </summary>
		private IList<Expression> _inheritance;

		#endregion

		#region PROPERTIES

		/// <inheritdoc/>
		public override int Id
		{
			// Kind number for class declarations; it differs from the other node types here.
			get { return 14010; }
		}
		
		#region Inheritance

		/// <summary>
		/// Gets a modifiable collection of inheritance members.
		/// </summary>
		/// <value>A modifiable collection of inheritance members.</value>
		public IList<Expression> Inheritance
		{
			get
			{
				// Lazily created on first access, so reading this property on a class with no
				// bases still allocates an empty list.
				if (_inheritance == null)
					_inheritance = new List<Expression>();
				
				return _inheritance;
			}
		}

		/// <summary>
		/// Gets whether there are any inheritance members.
		/// </summary>
		/// <value><c>True</c> if there are any inheritance members; otherwise, <c>false</c>.</value>
		public bool HasInheritance
		{
			// Reads the field directly so the check never allocates; false both when no list
			// exists and when it is empty.
			get { return ((_inheritance != null) && (_inheritance.Count > 0)); }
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
			// Base classes are yielded after the base declaration's children, in list order, with
			// null entries skipped.
			if (_inheritance != null)
			{
				foreach (var item in _inheritance)
				{
					if (item != null)
						yield return item;
				}
			}
		}

		#endregion
	}
}
