/*
 * Cassandra column definition, adding a clustering-key flag to the NoSQL field's partition-key
 * flag and copying both flags between instances.
 */
using Selmerel.Core;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    [DebuggerTypeProxy(typeof(BaseFieldDebugView))]
    public class CassandraLayoutField : NoSqlLayoutField
    {
        [XmlAttribute]
        public bool ClusteringKey { get; set; }

        public CassandraLayoutField()
        {
        }

        /// <summary>
        /// Copies both key flags after the base copy.
        /// </summary>
        public CassandraLayoutField(CassandraLayoutField other)
            : base(other)
        {
            PartitionKey = other.PartitionKey;
            ClusteringKey = other.ClusteringKey;
        }

        internal CassandraLayoutField(IMetaElement element)
            :
            base(element)
        {
        }

        /// <summary>
        /// The key flags are copied only when the source is itself a CassandraLayoutField; other
        /// sources get only what the base constructor copies.
        /// </summary>
        public CassandraLayoutField(BaseField source) : base(source)
        {
            if (source is CassandraLayoutField field)
            {
                PartitionKey = field.PartitionKey;
                ClusteringKey = field.ClusteringKey;
            }
        }
    }
}
