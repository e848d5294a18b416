using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.ASTNodes;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Provides an implementation of an <see cref="IParameterDefinition" />.</summary>
    internal class ParameterDefinition : IParameterDefinition
    {
        private ParameterKind2 parameterKind;
        private string parameterName;

        /// <summary>A shared parameter definition of the default kind.</summary>
        public static readonly ParameterDefinition SimpleParameter;

        /// <summary>A shared parameter definition that accepts dictionary arguments.</summary>
        public static readonly ParameterDefinition DictionaryParameter;

        /// <summary>A shared parameter definition that accepts tuple/list arguments.</summary>
        public static readonly ParameterDefinition TupleParameter;
        internal ITypeDefinition typeDefinition;
        internal TextRange typeExpressionRange;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDefinition"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="kind">The parameter kind.</param>
        public ParameterDefinition(string name, ParameterKind2 kind = ParameterKind2.Constant)
        {
            // TextRange.Deleted marks that no type expression has been located in source; a parser
            // may later overwrite this internal field.
            this.typeExpressionRange = TextRange.Deleted;
            parameterName = name;
            // The kind defaults to Constant, so a parameter built with only a name reports false
            // for IsOptional, IsTuple and IsDictionary.
            parameterKind = kind;
        }

        /// <summary>Gets whether the parameter accepts dictionary arguments when unpacking an argument list.</summary>
        public bool IsDictionary
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Only the Dictionary kind matches, so a parameter is never both a tuple and a
                // dictionary parameter.
                return parameterKind == ParameterKind2.Dictionary;
            }
        }

        /// <summary>Gets whether the parameter is an optional, non-keyword parameter.</summary>
        public bool IsOptional
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return parameterKind == ParameterKind2.Optional;
            }
        }

        /// <summary>Gets whether the parameter accepts tuple/list arguments when unpacking an argument list.</summary>
        public bool IsTuple
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return parameterKind == ParameterKind2.Tuple;
            }
        }

        /// <summary>Gets the friendly name.</summary>
        public string Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return parameterName;
            }
        }

        /// <summary>Returns a friendly string value for the current object.</summary>
        /// <returns>A friendly string value for the current object, typically used in debugger output.</returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Optionality is read once here and applied after the name, giving an order of prefix,
            // star marker, name, then a question mark.
            bool isOptional = IsOptional;
            stringBuilder.Append(CryptoHelper.DecodeResourceString(64996));

            // Tuple takes precedence over Dictionary in this chain; since the kind holds one
            // value, at most one star marker is emitted.
            if (IsTuple)
            {
                // A single star mirrors Python's positional unpacking syntax, so a tuple parameter
                // named args prints as *args.
                stringBuilder.Append("*");
            }
            else if (IsDictionary)
            {
                // A double star mirrors Python's keyword unpacking syntax, so a dictionary
                // parameter named kwargs prints as **kwargs.
                stringBuilder.Append("**");
            }

            stringBuilder.Append(Name);
            if (isOptional)
            {
                stringBuilder.Append("?");
            }

            stringBuilder.Append(CryptoHelper.DecodeResourceString(234));
            return stringBuilder.ToString();
        }

        /// <summary>Gets the <see cref="ITypeDefinition" />, if known.</summary>
        public ITypeDefinition Type
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // May be null when the type is unknown; callers must check before dereferencing.
                return typeDefinition;
            }
        }

        /// <summary>Gets the type expression <see cref="TextRange" />.</summary>
        public TextRange TypeExpressionTextRange
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return typeExpressionRange;
            }
        }

        /// <summary>
        /// Initializes the <see cref="ParameterDefinition"/> class.
        /// </summary>
        static ParameterDefinition()
        {
            // These shared instances are created once per process and are handed out to many
            // callers, so they must not be altered through their internal fields.
            TupleParameter = new ParameterDefinition(CryptoHelper.DecodeResourceString(2362), ParameterKind2.Tuple);
            DictionaryParameter = new ParameterDefinition(CryptoHelper.DecodeResourceString(65058), ParameterKind2.Dictionary);
            SimpleParameter = new ParameterDefinition(CryptoHelper.DecodeResourceString(65074), ParameterKind2.Constant);
        }
    }
}
