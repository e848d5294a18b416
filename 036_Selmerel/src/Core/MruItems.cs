/*
 * Serializable most-recently-used data: an ObjectMru groups an MruItemList of MruItem entries
 * under one object name, and each entry's name, description and last-use time are written as XML
 * attributes. MruItemList caps itself at ten entries after each insert and can list its entries
 * from last to first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class ObjectMru : INamed
    {
        private string _Name;

        public ObjectMru()
        { }

        public ObjectMru(string objectName)
        {
            Name = objectName;
        }

        [XmlAttribute]
        public string Name { get => _Name; set => _Name = value; }

        public MruItemList Items { get; } = new MruItemList();
    }

    [Serializable]
    public class MruItem : INamed
    {
        public MruItem()
        { }

        public MruItem(string name, string description)
        {
            Name = name;
            Description = description;
            // LastUsed takes the local clock at construction; the three-argument overload lets the
            // caller set it instead.
            LastUsed = DateTime.Now;
        }

        public MruItem(string name, string description, DateTime lastUsed)
        {
            Name = name;
            Description = description;
            LastUsed = lastUsed;
        }

        private string _Name;

        [XmlAttribute]
        public string Name { get => _Name; set => _Name = value; }
        [XmlAttribute]
        public string Description;
        [XmlAttribute]
        public DateTime LastUsed
        {
            get => _lastUsed;
            set => _lastUsed = value;
        }

        private DateTime _lastUsed;

        public string AdditionalInfo;

        public DatabaseInfo DbInfo;

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class MruItemList : NamedObjectList<MruItem>
    {
        public IEnumerable<MruItem> ListForDisplay
        {
            get
            {
                // Walks from the last index down to 0, so items [A, B, C] are yielded as C, B, A.
                for (int i = (Count - 1); i >= 0; i--)
                {
                    yield return this[i];
                }
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            // Runs after each insert: adding an eleventh entry makes Count 11, so the entry at
            // index 0, the one ListForDisplay yields last, is dropped and ten remain.
            if (Count > 10)
                RemoveAt(0);
        }
    }

    [Serializable]
    public class ObjectMruList : NamedObjectList<ObjectMru>
    {
    }
}
