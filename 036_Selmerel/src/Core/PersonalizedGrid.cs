/*
 * Saved column layouts per grid: each named PersonalizedGrid holds columns whose sequence numbers,
 * title and width serialize as XML attributes, collected in a PersonalizedGridList.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable()]
    public class PersonalizedGridList : NamedObjectList<PersonalizedGrid>
    {
    }

    [Serializable()]
    public class PersonalizedGrid : INamed
    {
        private string _Name;

        [XmlAttribute]
        public string Name { get => _Name; set => _Name = value; }
        /// <summary>
        /// Starts as an empty list, not null, for a new grid.
        /// </summary>
        public List<PersonalizedGridColumn> Columns = new List<PersonalizedGridColumn>();
    }

    [Serializable()]
    public class PersonalizedGridColumn
    {
        [XmlAttribute()]
        public int OriginalSequence;

        [XmlAttribute()]
        public int Sequence;

        [XmlAttribute()]
        public string Title;

        [XmlAttribute()]
        public int Width;
    }
}
