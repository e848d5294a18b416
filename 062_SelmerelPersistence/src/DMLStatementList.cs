/*
 * Provides a typed CollectionBase of DML statements and an XML-serializable wrapper that pairs a
 * child collection with the statements written for it. The XmlArrayItem attributes let insert,
 * update and delete statements share one serialized list.
 */
using System;
using System.Collections;
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Persistence
{
	[Serializable]
	public class DMLStatementList : CollectionBase
	{
		public DMLStatement this[int index]
		{
            get { return (DMLStatement)List[index]; }
		}

		public int Add(DMLStatement statement)
		{
		    return List.Add(statement);
		}
	}

    [Serializable]
    public class ChildWriteStatement
    {
        [XmlAttribute]
        public string Name
        {
            // Yields an empty string when Collection is null instead of dereferencing it.
            get { if (Collection != null) return Collection.Meta.Name; return string.Empty; }   
        }

        [XmlIgnore]
        public CPChildObjectList Collection;

        [XmlArrayItem(typeof(InsertStatement))]
        [XmlArrayItem(typeof(UpdateStatement))]
        [XmlArrayItem(typeof(DeleteStatement))]
        public DMLStatementList Statements
        { get; } = new DMLStatementList();
    }
}
