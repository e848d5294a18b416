using Selmerel.Core;

namespace Selmerel.Transfer.Cobol
{
    /// <summary>
    /// Represents a Cobol Item in a Cobol Copybook.
    /// </summary>
    public class CobolItem : NamedBase
    {
        /// <summary>
        /// Parent Item.
        /// </summary>
        public CobolItem Parent { get; set; }

        /// <summary>
        /// Name of the field in the copybook.
        /// </summary>
        public string CobolName { get; set; }

        /// <summary>
        /// Number through which data is grouped.
        /// </summary>
        /// <example>
        /// 01  FIELD-NAME.
        /// In the example above, 01 is the level number.
        /// </example>
        public int Level { get; set; }

        /// <summary>
        /// Filled by the builder as deeper-level items follow this one; 88-level condition entries
        /// are never added.
        /// </summary>
        public CobolItemList Children { get; } = new CobolItemList();

        /// <summary>
        /// Min value for OCCURS element if applicable.
        /// </summary>
        public int MinOccurs { get; set; }

        /// <summary>
        /// Maximum value for OCCURS element if applicable.
        /// </summary>
        public int MaxOccurs { get; set; }

        /// <summary>
        /// Occurs Element if applicable.
        /// </summary>
        public int Occurs { get; set; }

        /// <summary>
        /// Element name in case of OCCURS DEPENDING ON clause.
        /// </summary>
        public string OccursDependingOnElement { get; set; }

        /// <summary>
        /// Specifies Cobol field which has to be redefined.
        /// </summary>
        public string RedefinesCobolName { get; set; }

        /// <summary>
        ///  Specifies the field in a COBOL program that stores the length of a
        ///  specific record within a file.
        /// </summary>
        public string RecordLengthDependingOnCobolName { get; set; }

        /// <summary>
        /// Picture string of a Cobol element.
        /// </summary>
        public string PictureString { get; set; }

        /// <summary>
        /// Line in the copybook where the picture string begins, taken from the parse node.
        /// </summary>
        public int PictureStringStartLine { get; set; }

        /// <summary>
        /// Column in the copybook where the picture string begins, taken from the parse node.
        /// </summary>
        public int PictureStringStartCol { get; set; }

        /// <summary>
        /// Default value if applicable.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Default value type. Possible types String/Numeric.
        /// </summary>
        public DataType DefaultValueType { get; set; }

        /// <summary>
        /// Flag can be Setto/ValueIs
        /// </summary>
        public CobolDefaultValue DefaultValueFlag { get; set; }

        /// <summary>
        /// Constant Value like Zero/Space/Quote etc.
        /// </summary>
        public CobolFigurativeConstant DefaultValueConstant {  get; set; }

        /// <summary>
        /// Cobol Usage type comp/comp1/comp2/etc.
        /// </summary>
        public CobolUsage Usage { get; set; }

        /// <summary>
        /// Position of the sign of the element.
        /// </summary>
        public CobolSign Sign { get; set; }

        /// <summary>
        ///  Specifies whether sign has to be separated from an element.
        /// </summary>
        public bool IsSignSeparate { get; set; }

        /// <summary>
        /// Specifies whether the field is Filler.
        /// </summary>
        public bool IsFiller { get; set; }

        /// <summary>
        /// Starts at -1, which stands for an item whose position in its parent has not been set.
        /// </summary>
        public int _IndexInParent = -1;

        public int IndexInParent
        {
            get => _IndexInParent;
            set => _IndexInParent = value;
        }
    }

    /// <summary>
    /// Keyed list of items; order follows the order the builder adds them in.
    /// </summary>
    public class CobolItemList : NamedObjectList<CobolItem>
    {

    }
}
