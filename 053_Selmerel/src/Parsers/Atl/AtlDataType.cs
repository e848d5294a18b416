/*
 * Wraps a core DataType as an ATL node with an optional editor range, hands itself to the
 * visitor's DataType handler, and looks up its display name through AtlSupportedDataTypesProvider.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class AtlDataType : AtlBase
    {
        /// <summary>
        /// Without a range argument, TextRange stays at Empty.
        /// </summary>
        public AtlDataType(DataType dataType)
        {
            Type = dataType;
        }
        
        public AtlDataType(DataType dataType, EditorTextRange textRange)
        {
            Type = dataType;
            TextRange = textRange;
        }

        public override void Accept(AtlVisitor visitor)
        {
            visitor.DataType(this);
        }

        public DataType Type { get; }

        public string GetDataTypeName()
        {
            return AtlSupportedDataTypesProvider.GetDataTypeName(Type);
        }
    }
}
