using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.ASTNodes;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation;
using System;
using System.Linq;
using System.Text;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Provides an implementation of an <see cref="ITypeDefinition" />.</summary>
    internal class TypeDefinition : TypeReference, ITypeDefinition
    {
        internal ITypeReferenceCollection baseTypeList;
        internal string docstring;
        internal IFieldDefinitionCollection fieldList;
        internal IFunctionDefinitionCollection methodList;
        internal ITypeDefinitionCollection nestedTypeList;
        internal TextRange textRange;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDefinition"/> class.
        /// </summary>
        public TypeDefinition()
        {
            // TextRange.Deleted marks that the type has no known location in source until one is
            // assigned.
            textRange = TextRange.Deleted;
        }

        /// <summary>Gets an <see cref="ITypeReferenceCollection" /> that contains the base types for the type; may be empty.</summary>
        public ITypeReferenceCollection BaseTypes
        {
            get
            {
                // A null backing list is reported as the shared read-only Empty collection, so
                // callers never receive null and need no null check.
                if (baseTypeList == null)
                {
                    return TypeReferenceCollection.Empty;
                }
                return baseTypeList;
            }
        }

        /// <summary>Gets the docstring for the type; may be <c>null</c>.</summary>
        public string Docstring
        {
            get
            {
                return docstring;
            }
        }

        /// <summary>Gets an <see cref="IFieldDefinitionCollection" /> that contains the fields for the type; may be empty.</summary>
        public IFieldDefinitionCollection Fields
        {
            get
            {
                if (fieldList == null)
                {
                    return FieldDefinitionCollection.Empty;
                }
                return fieldList;
            }
        }

        /// <summary>Gets a value indicating whether the type is public.</summary>
        public bool IsPublic
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Public status is derived from the name alone, not from any declared
                // accessibility.
                return TokenRangeHelper.IsNonSpecialName(name);
            }
        }

        /// <summary>Gets an <see cref="IFunctionDefinitionCollection" /> that contains the methods for the type; may be empty.</summary>
        public virtual IFunctionDefinitionCollection Methods
        {
            get
            {
                if (methodList == null)
                {
                    return FunctionDefinitionCollection.Empty;
                }
                return methodList;
            }
        }

        /// <summary>Gets a collection that contains the type declarations of the immediate nested types; may be empty.</summary>
        public ITypeDefinitionCollection NestedTypes
        {
            get
            {
                if (nestedTypeList == null)
                {
                    return TypeDefinitionCollection.Empty;
                }
                return nestedTypeList;
            }
        }

        /// <summary>Gets the <see cref="TextRange" />.</summary>
        public TextRange TextRange
        {
            get
            {
                return textRange;
            }
        }

        /// <summary>Returns a friendly string value for the current object.</summary>
        /// <returns>A friendly string value for the current object, typically used in debugger output.</returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(CryptoHelper.DecodeResourceString(65086));
            stringBuilder.Append(Name);
            // Each count is appended only when nonzero; a type with two fields and one method
            // prints as "Name, 2 field(s), 1 method(s)".
            if (NestedTypes.Count > 0)
            {
                stringBuilder.Append(", ");
                stringBuilder.Append(NestedTypes.Count);
                stringBuilder.Append(" nested type(s)");
            }
            if (Fields.Count > 0)
            {
                stringBuilder.Append(", ");
                stringBuilder.Append(Fields.Count);
                stringBuilder.Append(" field(s)");
            }
            if (Methods.Count > 0)
            {
                stringBuilder.Append(", ");
                stringBuilder.Append(Methods.Count);
                stringBuilder.Append(" method(s)");
            }
            stringBuilder.Append(CryptoHelper.DecodeResourceString(234));
            return stringBuilder.ToString();
        }
    }
}
