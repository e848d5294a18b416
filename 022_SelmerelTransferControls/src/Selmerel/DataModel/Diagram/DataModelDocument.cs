/*
 * Event argument types for the data model document: a common base, one carrying a relationship
 * being added plus a Cancel field that a handler can set, and one carrying a meta object.
 */
using System;

namespace Selmerel.DataModel.Diagram;

[Serializable]
public class DataModelDocumentEventArgs : EventArgs
{
}

[Serializable]
public class RelationshipAddingEventArgs : DataModelDocumentEventArgs
{
    public bool Cancel;
    public DbRelationship Relationship;

    public RelationshipAddingEventArgs(DbRelationship relationship)
    {
        Relationship = relationship;
    }
}

[Serializable]
public class ObjectNodeEventArgs : DataModelDocumentEventArgs
{
    public DbMetaObject Meta;

    /// <summary>
    ///     Initializes a new instance of the ObjectNodeEventArgs class.
    /// </summary>
    public ObjectNodeEventArgs(DbMetaObject meta)
    {
        Meta = meta;
    }
}
