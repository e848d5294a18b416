/*
 * Describes one column of a bulk-insert configuration in a form XmlSerializer can read and write
 * as a column element, with the column name as the element text and its settings as attributes.
 * The public double-underscore fields hold the raw attribute values. Each paired Specified flag
 * tells XmlSerializer whether to write an optional value-type attribute. The friendly properties
 * wrap those fields and raise the flag whenever they are assigned. CreateConfigColumn builds an
 * instance from an IColumn, using the provider's type processor to map the database type name to a
 * bulk-insert data type.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    [XmlType(TypeName = "column")]
    [DebuggerDisplay("{name}({CoreDbType})")]
    public class BulkInsertConfigTableColumn
    {
        /// <summary>
        /// Backing value for the datatype attribute; it is written only when __datatypeSpecified is
        /// true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "datatype")]
        public BulkInsertDataType __datatype;

        /// <summary>
        /// XmlSerializer pairs a bool named member plus Specified with that member. It defaults to
        /// false, so an enum that was never assigned is left out of the XML rather than written
        /// with its default value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlIgnore]
        public bool __datatypeSpecified;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "externalfilecodepage")]
        public BulkInsertConfigCodePage __externalfilecodepage;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlIgnore]
        public bool __externalfilecodepageSpecified;

        /// <summary>
        /// Typed as a string with the XSD integer data type, so a null value simply omits the
        /// attribute and no Specified flag is needed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "length", DataType = "integer")]
        public string __length;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "nullable", DataType = "boolean")]
        public bool __nullable;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlIgnore]
        public bool __nullableSpecified;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "precision", DataType = "integer")]
        public string __precision;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "scale", DataType = "integer")]
        public string __scale;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlAttribute(AttributeName = "sourcecodepage")]
        public BulkInsertConfigCodePage __sourcecodepage;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [XmlIgnore]
        public bool __sourcecodepageSpecified;

        /// <summary>
        /// Serialized as element text, giving output such as a column element whose body is the
        /// column name.
        /// </summary>
        [XmlText]
        public string name { get; set; }

        [XmlIgnore]
        public BulkInsertConfigCodePage sourcecodepage
        {
            get
            {
                return __sourcecodepage;
            }

            // Assigning through the property marks the attribute as specified, so even an assigned
            // default value is written out.
            set
            {
                __sourcecodepage = value;
                __sourcecodepageSpecified = true;
            }
        }

        /// <summary>
        /// Not serialized; it exists for callers and for the DebuggerDisplay text.
        /// </summary>
        [XmlIgnore]
        public CoreDbType CoreDbType { get; set; }

        [XmlIgnore]
        public BulkInsertConfigCodePage externalfilecodepage
        {
            get
            {
                return __externalfilecodepage;
            }

            set
            {
                __externalfilecodepage = value;
                __externalfilecodepageSpecified = true;
            }
        }

        [XmlIgnore]
        public BulkInsertDataType datatype
        {
            get
            {
                return __datatype;
            }

            set
            {
                __datatype = value;
                __datatypeSpecified = true;
            }
        }

        [XmlIgnore]
        public string length
        {
            get
            {
                return __length;
            }

            // Unlike datatype or nullable, this setter raises no flag; leaving the value null is
            // what keeps the attribute out.
            set
            {
                __length = value;
            }
        }

        [XmlIgnore]
        public string precision
        {
            get
            {
                return __precision;
            }

            set
            {
                __precision = value;
            }
        }

        /// <summary>
        /// Kept out of the XML; CreateConfigColumn copies it from IColumn.IsSystemGenerated.
        /// </summary>
        [XmlIgnore]
        public bool IsIdentity { get; set; }

        [XmlIgnore]
        public string scale
        {
            get
            {
                return __scale;
            }

            set
            {
                __scale = value;
            }
        }

        [XmlIgnore]
        public bool nullable
        {
            get
            {
                return __nullable;
            }

            set
            {
                __nullable = value;
                __nullableSpecified = true;
            }
        }

        /// <summary>
        /// Excluded from both XML and Newtonsoft JSON serialization.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Type Type { get; set; }
    }

    public static class BulkInsertColumnExtensionMethod
    {
        /// <summary>
        /// Copies type, name, length, nullability, identity and precision from the source column,
        /// and always marks the source code page as UTF-8. externalfilecodepage and scale are never
        /// set here, so their attributes stay omitted.
        /// </summary>
        public static BulkInsertConfigTableColumn CreateConfigColumn(this IColumn field, IDbProvider provider)
        {
            BulkInsertConfigTableColumn col = new BulkInsertConfigTableColumn();
            AssignDataTypeToConfigColumn(field, col, provider);
            col.CoreDbType = field.CoreDbType;
            col.name = field.Name;

            // Only string columns get a length; for any other type the length stays null and the
            // attribute is not written.
            if (field.DataType == DataType.String)
            {
                col.length = field.Length.ToString();
            }

            col.nullable = field.AllowsNull;
            col.IsIdentity = field.IsSystemGenerated;
            col.sourcecodepage = BulkInsertConfigCodePage.UTF_8;

            // Precision comes from DecimalLength only when decimals are allowed.
            if (field.IsDecimalAllowed)
            {
                col.precision = field.DecimalLength.ToString();
            }

            return col;
        }

        private static void AssignDataTypeToConfigColumn(IColumn field, BulkInsertConfigTableColumn col, IDbProvider provider)
        {
            // The type processor is indexed by the column's database type name, and its entry
            // supplies the bulk-insert type; the setter also marks datatype as specified.
            col.datatype = provider.DbTypeProcessor[field.DbDataTypeName].BulkInsertDataType;
        }
    }
}
