/*
 * DynamoDB attribute definition, adding a sorting-key flag to the NoSQL field's partition-key flag
 * and copying both flags between instances.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerTypeProxy(typeof(BaseFieldDebugView))]
    public class DynamoDbLayoutField : NoSqlLayoutField
    {
        [XmlAttribute]
        public bool SortingKey { get; set; }

        public DynamoDbLayoutField()
        {
        }

        public DynamoDbLayoutField(DynamoDbLayoutField other) : base(other)
        {
            PartitionKey = other.PartitionKey;
            SortingKey = other.SortingKey;
        }
         
        internal DynamoDbLayoutField(IMetaElement element)
            :
            base(element)
        {
        }

        /// <summary>
        /// The key flags are copied only when the source is itself a DynamoDbLayoutField; other
        /// sources get only what the base constructor copies.
        /// </summary>
        public DynamoDbLayoutField(BaseField source) : base(source)
        {
            if (source is DynamoDbLayoutField field)
            {
                PartitionKey = field.PartitionKey;
                SortingKey = field.SortingKey;
            }
        }
    }
}
