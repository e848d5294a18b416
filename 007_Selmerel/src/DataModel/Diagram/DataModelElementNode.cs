/*
 * A serializable, deletable diagram row item that carries a database metadata element, which XML
 * serialization skips.
 */
using System;
using Northwoods.Go;

namespace Selmerel.DataModel.Diagram
{
    [Serializable()]
    public class DataModelElementNode : ClassDiagramNodeItem
    {
        private DbMetaElement _Meta;

        public DataModelElementNode()
        {
            Deletable = true;
        }

        [System.Xml.Serialization.XmlIgnore()]
        public DbMetaElement Meta
        {
            get { return _Meta; }
            set { _Meta = value; }
        }
    }
}
