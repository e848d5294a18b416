using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Collection of record mapping sets belonging to a record mapper.
    /// </summary>
    [Serializable]
    public class RecordMappingSetList : CollectionBase
    {
        private RecordMapperBase _RecordMapper;

        /// <summary>
        /// Initializes a new instance without an owning record mapper.
        /// </summary>
        public RecordMappingSetList()
        {
        }

        /// <summary>
        /// Initializes a new instance owned by the specified record mapper.
        /// </summary>
        /// <param name="mapper">The owning record mapper.</param>
        public RecordMappingSetList(RecordMapperBase mapper)
        {
            RecordMapper = mapper;
        }

        /// <summary>
        /// Gets or sets the mapping set at the specified index.
        /// </summary>
        public RecordMappingSet this[int index]
        {
            get => (RecordMappingSet)List[index];
            set => List[index] = value;
        }

        /// <summary>
        /// Gets or sets the owning record mapper; setting it assigns the mapper to every mapping set in the list.
        /// </summary>
        [XmlIgnore]
        public RecordMapperBase RecordMapper
        {
            get => _RecordMapper;
            set
            {
                _RecordMapper = value;
                // Only sets already in the list are updated; sets added later get the owner
                // through Add.
                foreach (RecordMappingSet ms in this)
                {
                    ms.RecordMapper = RecordMapper;
                }
            }
        }

        /// <summary>
        /// Adds a mapping set and assigns the owning mapper and its layouts to it.
        /// </summary>
        /// <param name="set">The mapping set to add.</param>
        /// <remarks>
        /// A one-to-one mapper keeps only one mapping set, so the list is cleared first.
        /// </remarks>
        public void Add(RecordMappingSet set)
        {
            // For a one-to-one mapper, Add replaces the whole list, so the list never holds more
            // than one set.
            if (RecordMapper is OneToOneMapper)
            {
                Clear();
            }

            // When the list has no owner, the set is added unchanged and keeps its own mapper and
            // layouts.
            if (RecordMapper != null)
            {
                set.RecordMapper = RecordMapper;
                set.SourceLayout = RecordMapper.SourceLayout;
                set.DestinationLayout = RecordMapper.DestinationLayout;
            }

            List.Add(set);
        }

        /// <summary>
        /// Gets the index of the specified mapping set.
        /// </summary>
        public int IndexOf(RecordMappingSet set)
        {
            return List.IndexOf(set);
        }

        /// <summary>
        /// Gets the first mapping set whose driver field value equals the record's driver field value.
        /// </summary>
        /// <param name="record">The record to find a mapping set for.</param>
        /// <returns>The matching mapping set, or null if none matches.</returns>
        public RecordMappingSet GetMappingSet(RecordObject @record)
        {
            foreach (RecordMappingSet ms in this)
            {
                // Looks up the field by each set's own DriverFieldName, so different sets can be
                // driven by different fields.
                var value = @record[ms.DriverFieldName];
                // Compares the raw string against the field value with Equals, so a value that is
                // not a string of the same text does not match; a null DriverFieldValue throws
                // here. The first matching set wins.
                if (ms.DriverFieldValue.Equals(value))
                {
                    return ms;
                }
            }

            return null;
        }

        internal List<MapDictionaryItem> GetMapDictionaryItems()
        {
            var list = new List<MapDictionaryItem>();
            foreach (RecordMappingSet ms in this)
            {
                ms.GetMapDictionaryItems(list);
            }

            return list;
        }

        /// <summary>
        /// Gets the total number of field mappers in all mapping sets.
        /// </summary>
        public int GetTotalFieldMaps()
        {
            // Counts mappers across all sets; the same destination mapped in two sets is counted
            // twice.
            var total = 0;
            for (int i = 0; i < Count; i++)
            {
                total += this[i].FieldMappers.Count;
            }

            return total;
        }
    }
}
