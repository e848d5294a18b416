using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System;
using System.Linq;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Defines a reflection variable definition.
	/// </summary>
	internal class PythonVariableDefinition : IVariableDefinition
	{
		/// <summary>
		/// Fields are internal so the building code can fill them directly after the parameterless
		/// constructor.
		/// </summary>
		internal IModuleReference declaringModule;
		internal string variableName;
		internal ITypeDefinition typeDefinition;
		internal TextRange typeExpressionRange;

		/// <summary>
		/// Initializes a new instance of the <see cref="PythonVariableDefinition" /> class.
		/// </summary>
		public PythonVariableDefinition()
		{
			// Until a type expression is known, the range is Deleted rather than an empty range at
			// offset zero.
			this.typeExpressionRange = TextRange.Deleted;
		}
		
		/// <summary>
		/// Gets the <see cref="IModuleReference" /> that declared the reflection definition.
		/// </summary>
		public IModuleReference DeclaringModule
		{
			get { return this.declaringModule; }
		}
		
		/// <summary>
		/// Gets whether the variable is read-only.
		/// </summary>
		/// <returns>True if the variable is read-only; otherwise, false.</returns>
		public virtual bool IsConstant 
		{
			get { return false; }
		}

		/// <summary>
		/// Gets whether the reflection node is public.
		/// </summary>
		public bool IsPublic
		{
			// Public-ness is derived from the name alone, so a null or empty name goes straight to
			// the helper.
			get { return TokenRangeHelper.IsNonSpecialName(this.variableName); }
		}
		
		/// <summary>
		/// Gets the name of the variable.
		/// </summary>
		public string Name
		{
			get { return variableName; }
		}
		
		/// <summary>
		/// Returns a <see cref="String" /> that represents the current <see cref="Object" />.
		/// </summary>
		/// <returns>
		/// A <see cref="String" /> that represents the current <see cref="Object" />.
		/// </returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(CryptoHelper.DecodeResourceString(65378));
			builder.Append(this.Name);
			builder.Append(CryptoHelper.DecodeResourceString(234));
			return builder.ToString();
		}

		/// <summary>
		/// Gets the <see cref="ITypeDefinition" /> that defines the variable.
		/// </summary>
		public ITypeDefinition Type
		{
			get { return this.typeDefinition; }
		}

		/// <summary>
		/// Gets the <see cref="TextRange" /> of the variable's type within the source code.
		/// </summary>
		public TextRange TypeExpressionTextRange
		{
			get { return this.typeExpressionRange; }
		}
	}
}
