/*
 * Models one COBOL data field: its picture, usage, sign, default value and OCCURS settings, built
 * from a parsed CobolItem or from a FixedLayoutField. Assigning a parsed CobolPicture to Picture
 * derives the field's DataType and byte Length, and ConvertValue later uses that picture to turn
 * raw record bytes into a value. CobolMetaElementList keeps elements addressable by name and
 * writes each inserted element's list position into ElementIndex.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Cobol
{
    public class CobolMetaElement : CobolMetaBase, IMetaElement
    {
        /// <summary>
        /// Used when a fixed-layout field has no picture, so a field of length 8 gets the
        /// alphanumeric picture "X(8)".
        /// </summary>
        private const string PictureFormat = "X({0})";
        private CobolPicture _Picture;

        public CobolMetaElement()
        {
        }

        /// <summary>
        /// The parent must not be null, because its reader options supply the zoned-sign setting;
        /// Picture is not parsed here but is assigned later by the owning object's picture pass.
        /// </summary>
        public CobolMetaElement(CobolItem obj, CobolMetaObject parent) : base(obj)
        {
            Parent = parent;

            CobolName = obj.CobolName;
            PictureString = obj.PictureString;
            PictureStringStartLine = obj.PictureStringStartLine;
            PictureStringStartColumn = obj.PictureStringStartCol;
            DefaultValue = obj.DefaultValue;
            DefaultValueType = obj.DefaultValueType;
            DefaultValueFlag = obj.DefaultValueFlag;
            DefaultValueConstant = obj.DefaultValueConstant;
            Usage = obj.Usage;
            Sign = obj.Sign;
            IsFiller = obj.IsFiller;
            IndexInParent = obj.IndexInParent;
            RedefinesCobolName = obj.RedefinesCobolName;
            Occurs = obj.Occurs;
            MaxOccurs = obj.MaxOccurs;
            MinOccurs = obj.MinOccurs;
            OccursDependingOnElement = obj.OccursDependingOnElement;
            IsZonedSignExplicit = parent.ReaderOptions.IsZoneDecimalSignExplicit;
        }

        /// <summary>
        /// Takes its name, usage and picture text from the layout field, and leaves Picture unset
        /// until the owner parses PictureString.
        /// </summary>
        public CobolMetaElement(FixedLayoutField field, CobolMetaObject parent)
        {
            Parent = parent;

            Name = CobolName = field.Name;
            Usage = field.CobolUsage;
            PictureString = field.CobolPicture;

            // A null, empty or all-blank picture is replaced by X(length), so the later picture
            // pass always has something to parse.
            if (string.IsNullOrEmpty(PictureString) || string.IsNullOrEmpty(PictureString.Trim()))
            {
                PictureString = String.Format(PictureFormat, field.Length);
            }

            IndexInParent = field.Index;
            // This DataType holds only until a picture is assigned, since the Picture setter
            // recomputes DataType from the picture and usage.
            DataType = field.DataType;
            Format = field.Format;
            IsZonedSignExplicit = parent.ReaderOptions.IsZoneDecimalSignExplicit;
        }

        public bool IsZonedSignExplicit { get; set; }

        public string PictureString { get; set; }

        [XmlIgnore]
        public int PictureStringStartLine { get; set; }

        [XmlIgnore]
        public int PictureStringStartColumn { get; set; }

        public string DefaultValue { get; set; }

        [XmlIgnore]
        public DataType DefaultValueType { get; set; }

        [XmlAttribute("DefaultValueType")]
        public string DefaultValueTypeStr
        {
            get => DefaultValueType.ToString();
            // An empty string maps to String, while any other text that is not a DataType name
            // makes Enum.Parse throw.
            set => DefaultValueType = string.IsNullOrEmpty(value) ?
                DataType.String : (DataType)Enum.Parse(typeof(DataType), value);
        }

        public CobolDefaultValue DefaultValueFlag { get; set; }

        public CobolFigurativeConstant DefaultValueConstant { get; set; }

        public CobolUsage Usage { get; set; }

        public CobolSign Sign { get; set; }

        public bool IsFiller { get; set; }

        public int Occurs { get; set; }

        public int MaxOccurs { get; set; }

        public int MinOccurs { get; set; }

        public string OccursDependingOnElement { get; set; }

        public override int Length { get; set; }

        public int ElementIndex { get; set; }

        [XmlIgnore]
        internal string Format { get; set; }

        /// <summary>
        /// Assigning a non-null picture recomputes DataType first and then Length; assigning null
        /// clears the picture but leaves both values as they were.
        /// </summary>
        public CobolPicture Picture
        {
            get => _Picture;
            set
            {
                _Picture = value;
                if (_Picture == null)
                {
                    return;
                }

                SetDataType();
                SetTextLength();
            }
        }

        public bool HasCollections { get; set; }

        [XmlIgnore]
        public DataType DataType { get; set; } = DataType.String;

        [XmlElement("DataType")]
        private string DataTypeString
        {
            get => DataType.ToString();
            set
            {
                // Unrecognised text falls back to String instead of throwing.
                DataType = Enum.TryParse<DataType>(value, out var type)
                    ? type
                    : DataType.String;
            }
        }

        [JsonIgnore]
        public Type Type => DataType.GetSystemType();

        private void SetTextLength()
        {
            // Length is the picture's byte count for this usage, sign and zoned-sign setting, or 0
            // when there is no picture.
            Length = Picture?.GetByteCount(Usage, Sign, IsZonedSignExplicit) ?? 0;
        }

        private void SetDataType()
        {
            if (Picture != null)
            {
                DataType = Picture.GetDataType(Usage);
            }
        }

        internal override void SetStartPos(int startAt)
        {
            // An element has no members, so its start position is only recorded and nothing is
            // passed down.
            StartPosition = startAt;
        }

        /// <summary>
        /// Without a picture the raw bytes are returned unchanged; otherwise the picture decodes
        /// them using Usage and Sign, with the encoding for character data.
        /// </summary>
        internal object ConvertValue(byte[] bytes, Encoding encoding)
        {
            if (Picture == null)			
				return bytes;
			
			return Picture.Convert(bytes, Usage, Sign, encoding);
		}
	}

    /// <summary>
    /// Attribute for properties only; it carries a default value given as text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlEnumDefaultValueAttribute : Attribute
    {
        public XmlEnumDefaultValueAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; }
    }

    public class CobolMetaElementList : NamedObjectList<CobolMetaElement>, IMetaElementList
    {
        public IMetaElement this[string name] => base[name];

        /// <summary>
        /// Only the inserted element's ElementIndex is set here; elements whose positions shift
        /// because of this insert keep their earlier values.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            ((CobolMetaElement)value).ElementIndex = IndexOf((CobolMetaElement)value);
        }
    }
}
