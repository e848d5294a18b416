/*
 * Groups field mappers by destination field path, so that each destination field holds its own
 * list of mappers. AddToDictionary finds or creates the DictionaryDestinationElement named by a
 * mapper's DestinationFieldPath. It then hands the mapper to that element's
 * MapperList.AddOrReplace, which decides whether an existing entry is replaced. DestinationMappers
 * is the named list keyed by these paths, and MapDictionaryItem is a separate source and
 * destination field pair with value equality.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    internal class MapDictionary : PersistableBase
    {
        public MapDictionary()
        {
        }

        public DestinationMappers DictionaryMappers { get; } = new DestinationMappers();

        public void AddToDictionary(MapperList mappers)
        {
            foreach (var mapper in mappers)
            {
                AddToDictionary(mapper);
            }
        }

        public void AddToDictionary(FieldMapperBase mapper)
        { 
            // The element is found by name; for example, two mappers with destination path
            // Customer.Name create one element on the first call and reuse it on the second.
            var index = DictionaryMappers.IndexOf(mapper.DestinationFieldPath);
            DictionaryDestinationElement element = null;
            if (index < 0)
            {
                element = new DictionaryDestinationElement {Name = mapper.DestinationFieldPath};
                DictionaryMappers.Add(element);
            }
            else
            {
                element = DictionaryMappers[index];
            }
            AddOrReplace(element, mapper);
        }

        private void AddOrReplace(DictionaryDestinationElement element, FieldMapperBase newMapper)
        {
            element.Mappers.AddOrReplace(newMapper);
        }

        /// <summary>
        /// Treats any two value mappers as equal, compares expression mappers by their text, hands
        /// direct mappers to AreDirectMapsEqual, and treats mixed kinds as unequal.
        /// </summary>
        private bool AreEqual(FieldMapperBase mapper, FieldMapperBase newMapper)
        {
            if (mapper is ValueMapper && newMapper is ValueMapper)
                return true;

            if (mapper is ExpressionMapper mapExp && newMapper is ExpressionMapper newMapExp)
                return AreExpressionMappersEqual(mapExp, newMapExp);

            if (mapper is DirectMapperBase mapDir && newMapper is DirectMapperBase newMapDir)
                return AreDirectMapsEqual(mapDir, newMapDir);

            return false;
        }

        private bool AreDirectMapsEqual(DirectMapperBase mapper, DirectMapperBase newMapper)
        {
            return mapper.SourceFieldPath == newMapper.DestinationFieldPath;
        }

        private bool AreExpressionMappersEqual(ExpressionMapper mapper, ExpressionMapper newMapper)
        {
            return mapper.ExpressionText == newMapper.ExpressionText;
        }
        

    }

    internal class DictionaryDestinationElement : INamed
    {
        public string Name { get; set; }

        /// <summary>
        /// XmlSerializer writes and reads as elements of Mappers only the mapper types listed here.
        /// </summary>
        [XmlArrayItem(typeof(DirectFieldMapper))]
        [XmlArrayItem(typeof(CodeLookupMapper))]
        [XmlArrayItem(typeof(TableLookupMapper))]
        [XmlArrayItem(typeof(MultiColumnLookupMapper))]
        [XmlArrayItem(typeof(SqlStatementMapper))]
        [XmlArrayItem(typeof(ValueMapper))]
        [XmlArrayItem(typeof(ExpressionMapper))]
        public MapperList Mappers { get; } = new MapperList();
    }

    [Serializable]
    internal class DestinationMappers : NamedObjectList<DictionaryDestinationElement>
    {
    }
    internal class MapDictionaryItem
    {
        /// <summary>
        /// Public fields compared by Equals; both are null after the parameterless constructor.
        /// </summary>
        public string DestinationField;
        public string SourceField;

        public MapDictionaryItem()
        {
        }

        public MapDictionaryItem(string sourceField, string destinationField)
        {
            SourceField = sourceField;
            DestinationField = destinationField;
        }

        /// <summary>
        /// Equality needs the same runtime type and both field names equal by ordinal comparison;
        /// GetHashCode combines the same two fields, so equal items hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;
            MapDictionaryItem di = (MapDictionaryItem) obj;
            return SourceField == di.SourceField && DestinationField == di.DestinationField;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(SourceField, DestinationField);
        }
    }
}
