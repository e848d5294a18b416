/*
 * Database-side description of a NoSQL column: the database type name, a core database type, a
 * partition-key flag and a decimal length. The copy constructors copy only the two type values,
 * and verification requires the database type name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerTypeProxy(typeof(NoSqlLayoutFieldDebugView))]
    public class NoSqlLayoutField : BaseField, ISourceLayout, IDestinationLayout, IHasDbType
    {
        /// <summary>
        ///Gets/Sets Data Type Name 
        /// </summary>
        [XmlAttribute]
        public string DbDataTypeName { get; set; }

        /// <summary>
        ///Gets/Sets Db Type
        /// </summary>
        [XmlAttribute]
        public CoreDbType CoreDbType { get; set; }

        /// <summary>
        ///returns true if the field is the partition key
        /// </summary> 
        [XmlAttribute]
        public bool PartitionKey { get; set; }

        /// <summary>
        /// Gets/Sets the decimal place length
        /// </summary>
        public int DecimalLength { get; set; }

        public NoSqlLayoutField()
        {
        }

        /// <summary>
        /// PartitionKey and DecimalLength are not copied here; the Cassandra and DynamoDB fields
        /// copy PartitionKey in their own constructors.
        /// </summary>
        public NoSqlLayoutField(NoSqlLayoutField other) : base(other)
        {
            DbDataTypeName = other.DbDataTypeName;
            CoreDbType = other.CoreDbType;
        }

        internal NoSqlLayoutField(IMetaElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Type values are copied only when the source is a NoSqlLayoutField; other sources get
        /// only what the base constructor copies.
        /// </summary>
        public NoSqlLayoutField(BaseField source) : base(source)
        {
            if (source is NoSqlLayoutField field)
            {
                DbDataTypeName = field.DbDataTypeName;
                CoreDbType = field.CoreDbType;
            }
        }

        /// <summary>
        /// Base field checks run first; an empty or null DbDataTypeName adds a VerificationError to
        /// context.Messages naming the column.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
            
            if (string.IsNullOrEmpty(DbDataTypeName))
            {
                context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.DBTypeCannotBeNullForColumnP0.Text, Name)));
                return;
            }
        }
    }
}
