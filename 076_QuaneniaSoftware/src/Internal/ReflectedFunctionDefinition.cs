/*
 * Holds reflected metadata for a Python function or method; the internal fields are filled in by
 * the building code and exposed through read-only properties.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System;
using System.Text;

namespace QuaneniaSoftware.Internal {

    internal class ReflectedFunctionDefinition : IFunctionDefinition {

        internal IModuleReference ModuleReference;
        internal ITypeDefinition OwnerType;
        internal string DocumentationText;
        internal bool IsClassMethodFlag;
        internal bool IsStaticMethodFlag;
        internal string NameValue;
        internal IParameterDefinitionCollection ParameterList;
        internal ITypeDefinition ReturnTypeValue;
        internal TextRange ReturnTypeRange;
        internal TextRange SourceRange;

        public IModuleReference DeclaringModule {
            get { return this.ModuleReference; }
        }

        public ITypeDefinition DeclaringType {
            get { return this.OwnerType; }
        }

        public string Docstring {
            get { return this.DocumentationText; }
        }

        public bool IsClassMethod {
            get { return this.IsClassMethodFlag; }
        }

        /// <summary>
        /// A function counts as a method exactly when a declaring type was assigned.
        /// </summary>
        public bool IsMethod {
            get { return this.OwnerType != null; }
        }

        public bool IsPublic {
            get { return TokenRangeHelper.IsNonSpecialName(NameValue); }
        }

        public bool IsStaticMethod {
            get { return this.IsStaticMethodFlag; }
        }

        public string Name {
            get { return this.NameValue; }
        }

        public IParameterDefinitionCollection Parameters {
            // A null parameter list is reported as the shared empty collection, so callers never
            // get null.
            get { return this.ParameterList ?? ParameterDefinitionCollection.Empty; }
        }

        public ITypeDefinition ReturnType {
            get { return this.ReturnTypeValue; }
        }

        public TextRange ReturnTypeExpressionTextRange {
            get { return this.ReturnTypeRange; }
        }

        public TextRange TextRange {
            get { return this.SourceRange; }
        }

        public override string ToString() {
            StringBuilder strb = new StringBuilder();
            strb.Append(CryptoHelper.DecodeResourceString(64060));
            strb.Append(Name);
            // The parameter count is appended only when there is at least one parameter.
            if (Parameters.Count > 0) {
                strb.Append(CryptoHelper.DecodeResourceString(64112));
                strb.Append(Parameters.Count);
            }
            strb.Append(CryptoHelper.DecodeResourceString(64120));
            strb.Append(CryptoHelper.DecodeResourceString(234));
            return strb.ToString();
        }

        /// <summary>
        /// Both ranges start as TextRange.Deleted and keep that value until the builder assigns
        /// real source positions.
        /// </summary>
        public ReflectedFunctionDefinition() {
            this.ReturnTypeRange = TextRange.Deleted;
            this.SourceRange = TextRange.Deleted;
        }
    }
}
