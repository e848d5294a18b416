/*
 * Holds the metadata of one rules function: its parameter list (the base Elements), its return
 * type, its flags and its display texts. The return type is kept as ReturnTypeName text and
 * resolved to a Type lazily. Display, TypingAid and IsScalar are plain stored values. The
 * protected GetDisplay, GetTypingAid and GetScalar helpers derive them from Parameters and
 * ReturnType as those stand when called.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using System;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Text;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class FunctionBase : MetaBase<Parameter>, IMetaFunction
    {       
        public bool IsSetProcessor { get; set; }
        public string ReturnTypeName { get; set; }
        public string ReturnTypeShortText { get; set; }
        public bool IsDbProviderSupported { get; set; }
        public bool IsVariableLengthArgs { get; set; }
        public bool AcceptsRawParams { get; set; }

        public bool ExposeAsApi { get; set; }        
        public string ReturnTypeText { get; set; }
        public bool AllParametersMustBeSameType { get; set; }
        
        internal static string GetTypeText(Type type)
        {
          // A null type yields "void".
          return type?.GetUnderlyingNullableType()?.GetUnderlyingNullableType().FullName ?? "void";
        }

        internal static string GetTypeShortText(Type type)
        {
          return type?.GetUnderlyingNullableType()?.GetUnderlyingNullableType().Name ?? "void";
        }

        public override string ToString()
        {
            return Display;
        }



        private string GetTypeNameForDisplay(Type type)
        {          
           return type.GetDataTypeForNetType().ToString();
        }

        public string Description { get; set; }

        [XmlIgnore]
        public MetaElementList<Parameter> Parameters
        {
            get => Elements;
            set => Elements = value;
        }

        private Type _ReturnType;


        [XmlIgnore]
        [JsonIgnore]
        public Type ReturnType
        {
            get
            {
                // The resolved type is cached in _ReturnType. When the name does not resolve,
                // Type.GetType returns null and the lookup repeats on the next read.
                if (_ReturnType == null && !string.IsNullOrEmpty(ReturnTypeName))
                {
                    // Everything from the first '[' on is dropped and written back to
                    // ReturnTypeName, so "System.Int32[]" resolves as System.Int32.
                    ReturnTypeName = ReturnTypeName.Split('[')[0];
                    _ReturnType = Type.GetType(ReturnTypeName);
                }

                if (_ReturnType != null && _ReturnType == typeof(Nullable<>))
                    return Nullable.GetUnderlyingType(_ReturnType);

                return _ReturnType;
            }
            set
            {
                _ReturnType = value;
            }
        }

        public string ReturnDescription { get; set; }

        public string Display { get; set; }

        /// <summary>
        /// Builds "Context.Name(...)", adding the Context prefix only when Context is non-empty.
        /// Optional parameters are left out, and each other parameter is shown as its DataType text
        /// followed by its name.
        /// </summary>
        protected string GetDisplay()
        {
            var sbuild = new StringBuilder();
            sbuild.Append(Context.Length > 0 ? Context + "." : "");
            sbuild.Append(Name);
            sbuild.Append("(");
            for (int i = 0; i < Parameters.Count; i++)
            {
                var arg = Parameters[i];
                
                if (arg.IsOptional) continue;
                
                if (i > 0)
                    sbuild.Append(", ");
                
                sbuild.Append($"{Parameters[i].DataType} ");

                sbuild.Append(Parameters[i].Name);
            }
            sbuild.Append(")");
            return sbuild.ToString();
        }

        [XmlIgnore]
        public string TypingAid { get; protected set; }

        /// <summary>
        /// Produces only the parentheses and one comma between each pair of parameters. Three
        /// parameters give "(,,)", and none give "()".
        /// </summary>
        protected string GetTypingAid()
        {
            var sbuild = new StringBuilder();
            sbuild.Append("(");
            for (int i = 0; i < Parameters.Count; i++)
            {
                if (i > 0) sbuild.Append(",");
            }
            sbuild.Append(")");
            return sbuild.ToString();
        }

        public bool IsScalar { get; set; }

        /// <summary>
        /// Object, void or an unset return type counts as scalar. Otherwise the return type must be
        /// single-valued, and every parameter must be a params array, a context parameter or
        /// single-valued.
        /// </summary>
        protected bool GetScalar()
        {
            if (ReturnType == typeof(object) || ReturnType == null || ReturnType == typeof(void))
                return true;

            if (!ReturnType.IsSingleValue()) return false;

            foreach (Parameter param in Parameters)
            {
                if (!param.IsParamsArray && !param.Type.IsSingleValue() && !param.IsContext) return false;
            }
            return true;
        }

        public string Category { get; set; }

        /// <summary>
        /// Defaults to empty so that GetDisplay can read Context.Length without a null check.
        /// </summary>
        public string Context { get; set; } = string.Empty;

        public bool IsDisplay { get; set; } = true;
    }
}
