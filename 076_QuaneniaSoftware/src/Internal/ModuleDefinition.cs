using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an implementation of the IModuleDefinition interface.
	/// </summary>
	internal class ModuleDefinition : ModuleReference, IModuleDefinition, QuaneniaSoftware.Text.Utility.IKeyedObject, IModuleReference, IReflectionDefinition
	{
		internal IEnumerable<string> externalNameReferences;

		internal IFunctionDefinitionCollection functions;

		internal IImportDefinitionCollection imports;

		internal IEnumerable<string> publicNames;

		internal ITypeDefinitionCollection types;

		internal IVariableDefinitionCollection variables;

		/// <summary>
		/// Null means the time is not known. The setter stores any value without checking it.
		/// </summary>
		private DateTime? fileLastModifiedDateTime;

		/// <summary>
		/// Null means the size is not known. The setter does not check the value, even though the
		/// summary calls it positive.
		/// </summary>
		private long? fileSize;

		/// <summary>
		/// Gets the optional set of names that are declared in external modules.
		/// </summary>
		/// <value>The optional set of names that are declared in external modules.</value>
		public IEnumerable<string> ExternalPublicNameReferences
		{
			get
			{
				// Unlike the collection properties, this and PublicNames may return null.
				return this.externalNameReferences;
			}
		}

		/// <summary>
		/// Gets or sets the last modified date/time of the module file.
		/// </summary>
		/// <value>The last modified date/time of the module file.</value>
		public DateTime? FileLastModifiedDateTime
		{
			get
			{
				return this.fileLastModifiedDateTime;
			}
			set
			{
				this.fileLastModifiedDateTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the positive size of the file in bytes.
		/// </summary>
		/// <value>The positive size of the file in bytes.</value>
		public long? FileSize
		{
			get
			{
				return this.fileSize;
			}
			set
			{
				this.fileSize = value;
			}
		}

		/// <summary>
		/// Gets the collection of declared functions.
		/// </summary>
		/// <value>The collection of declared functions.</value>
		public IFunctionDefinitionCollection Functions
		{
			get
			{
				if (this.functions != null)
				{
					return this.functions;
				}
				// Falls back to the shared read-only empty collection, so Count can be read
				// without a null check.
				return FunctionDefinitionCollection.Empty;
			}
		}

		/// <summary>
		/// Gets the collection of declared imports.
		/// </summary>
		/// <value>The collection of declared imports.</value>
		public IImportDefinitionCollection Imports
		{
			get
			{
				IImportDefinitionCollection result;
				// Same null-to-Empty fallback as Functions, so callers may always read Count on
				// the result.
				if ((result = this.imports) == null)
				{
					result = ImportDefinitionCollection.Empty;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets the optional set of names that are declared in this module (typically based on the __all__ attribute).
		/// </summary>
		/// <value>The optional set of names that are declared in this module (typically based on the __all__ attribute).</value>
		public IEnumerable<string> PublicNames
		{
			get
			{
				return this.publicNames;
			}
		}

		/// <summary>
		/// Gets the collection of declared types.
		/// </summary>
		/// <value>The collection of declared types.</value>
		public ITypeDefinitionCollection Types
		{
			get
			{
				ITypeDefinitionCollection result;
				if ((result = this.types) == null)
				{
					// Null is replaced by the shared empty collection, and ToString relies on this
					// when it reads Types.Count.
					result = TypeDefinitionCollection.Empty;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets the collection of declared variables.
		/// </summary>
		/// <value>The collection of declared variables.</value>
		public IVariableDefinitionCollection Variables
		{
			get
			{
				if (this.variables != null)
				{
					return this.variables;
				}
				// Like the other collections, this returns the shared empty instance instead of
				// null.
				return VariableDefinitionCollection.Empty;
			}
		}

		string Text.Utility.IKeyedObject.Key
		{
			get
			{
				// The key is the module's path, not its name, so two modules with the same name
				// but different paths keep distinct keys.
				return this.Path;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(CryptoHelper.DecodeResourceString(64198));
			stringBuilder.Append(this.Name);
			// Only non-zero counts are written. For example, 2 types and 0 functions gives the
			// name plus one segment for the types.
			if (this.Types.Count > 0)
			{
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64112));
				stringBuilder.Append(this.Types.Count);
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64246));
			}
			if (this.Functions.Count > 0)
			{
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64112));
				stringBuilder.Append(this.Functions.Count);
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64262));
			}
			if (this.Variables.Count > 0)
			{
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64112));
				stringBuilder.Append(this.Variables.Count);
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64286));
			}
			// A closing fragment is always appended, whichever counts were written.
			stringBuilder.Append(CryptoHelper.DecodeResourceString(234));
			return stringBuilder.ToString();
		}

		/// <summary>Initializes a new instance of the ModuleDefinition class.</summary>
		public ModuleDefinition(string path) : base(path)
		{
		}
	}
}
