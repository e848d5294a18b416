/*
 * Describes a named trace session that is persisted to the TraceSession table and exchanged as a
 * data contract. Its Id is a primary key the store generates, and the name, description and
 * document are capped at 128, 256 and 256 characters by their column attributes.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable("TraceSession")]
    [DataContract]
    [DebuggerDisplay("{GetType().Name} {Message}")]
    public class TraceSession
    {
        [DataMember]
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [DataMember]
        [PersistableColumn(128)]
        public string? SessionName { get; set; }

        [DataMember]
        [PersistableColumn(256)]
        public string? Description { get; set; }

        [DataMember]
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [DataMember]
        [PersistableColumn(256)]
        public string? Document { get; set; }
    }
}
