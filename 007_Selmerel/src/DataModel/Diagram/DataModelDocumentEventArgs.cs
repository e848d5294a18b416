using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataModel.Diagram
{
    /// <summary>
    /// Serializable class widh contains Document event data
    /// </summary>
    [System.Serializable()]
    public class DataModelDocumentEventArgs : System.EventArgs
    {
        public DataModelDocumentEventArgs()
        {
        }
    }

    /// <summary>
    /// Serializable class contains Relationship Info
    /// </summary>
    [System.Serializable()]
    public class RelationshipAddingEventArgs : DataModelDocumentEventArgs
    {
        public bool Cancel;

        public RelationshipAddingEventArgs(DbRelationship relationship)
        {
            Relationship = relationship;
        }

        public DbRelationship Relationship;
    }


    /// <summary>
    /// Serializable class contains Data Model Info
    /// </summary>
    [System.Serializable()]
    public class ObjectNodeEventArgs : DataModelDocumentEventArgs
    {
        public ObjectNodeEventArgs(DbMetaObject meta)
        {
            Meta = meta;
        }

        public DbMetaObject Meta;
    }
}
