/*
 * Column node used by ATL commands. It holds the column identifier and, optionally, an index,
 * header, value expression and data type. A visitor reaches only the column's type and expression.
 */
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.Parsers.Atl
{
    public class AtlColumn : AtlBase
    {
        public const string DefaultFieldName = "FIELD";
        
        public AtlColumn()
        {
            Name = AeIdentifier.NullIdentifier;
        }

        public AtlColumn(string name)
        {
            Name = new AeIdentifier(name);
        }
        
        public AtlColumn(AeIdentifier identifier)
        {
            // When identifier is null, TextRange becomes null, whereas the other constructors
            // leave it at Empty.
            TextRange = identifier?.TextRange;
            Name = identifier;
        }

        public AeIdentifier Name { get; set; }
        public AeConstant Index { get; set; }
        public AeIdentifier Header { get; set; }
        public AtlExpression Expression { get; set; }
        public AtlDataType DataType { get; set; }

        public string Token
        {
            get => Name.Token;
            // Setting Token replaces Name with a new identifier built from the text alone.
            set => Name = new AeIdentifier(value);
        }

        /// <summary>
        /// The data type is visited before the expression, and the column itself is never passed to
        /// the visitor.
        /// </summary>
        public override void Accept(AtlVisitor visitor)
        {
            DataType?.Accept(visitor);
            Expression?.Accept(visitor);
        }

        public string TokenWithBraces(BracesEnum @enum = BracesEnum.Square) => Name.Token.SurroundWith(@enum);
    }
}
