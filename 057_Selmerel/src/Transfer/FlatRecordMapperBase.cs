/*
 * Base for record mappers that copy one source record into one flat destination record by running
 * the field mappers of a mapping set. A field whose mapper throws MapperRecordException is
 * skipped.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

// ReSharper disable once CheckNamespace
namespace Selmerel.Transfer
{
    [System.Serializable]
    public abstract class FlatRecordMapperBase : RecordMapperBase
    {
        public override bool IsEmpty
        {
            get
            {
                // Two or more sets count as non-empty even when none of them has any field
                // mappers.
                return (MappingSets.Count == 0 || (MappingSets.Count == 1 && MappingSets[0].FieldMappers.Count == 0));
            }
        }

        public FlatRecordMapperBase() { }

        internal FlatRecordMapperBase(ILayout sourceLayout, ILayout destinationLayout, RecordMappingSetList maps)
            : base(sourceLayout, destinationLayout)
        {
            _MappingSetList = maps;
            // Gives the set list a back reference to this mapper.
            _MappingSetList.RecordMapper = this;
        }

        internal FlatRecordMapperBase(ILayout source, ILayout destination)
            : base(source, destination)
        {
        }

        internal List<MapDictionaryItem> GetMapForDictionary()
        {
            return MappingSets.GetMapDictionaryItems();
        }

        /// <summary>
        /// Adds a new destination record that carries the first source record's write strategy,
        /// then writes into DestinationRecords[0]. That is the new record only when the list was
        /// empty beforehand. A destination field name limits the work to that field's mapper.
        /// </summary>
        protected void ProcessFlat(MappingProcessArgs args, RecordMappingSet map)
        {
            Record destinationRecord = new Record(DestinationLayout);
            if (args.SourceRecords.Count > 0 && args.SourceRecords[0] != null)
            {
                destinationRecord.WriteStrategyAction = args.SourceRecords[0].WriteStrategyAction;
            }

            args.DestinationRecords.Add(destinationRecord);
            if (string.IsNullOrEmpty(args.DestinationFieldName))
            {
                ProcessRecord(map, args.SourceRecords[0], args.DestinationRecords[0]);
            }
            else
            {
                ProcessRecord(map, args.SourceRecords[0], args.DestinationRecords[0], args.DestinationFieldName);
            }
        }

        /// <summary>
        /// Runs only the mapper keyed by destinationFieldName; an unknown name or a
        /// MapperRecordException leaves the destination untouched.
        /// </summary>
        internal void ProcessRecord(RecordMappingSet set, RecordObject source, RecordObject destination, string destinationFieldName)
        {
            try
            {
                bool contains = set.FieldMappers.Contains(destinationFieldName);
                if (!contains)
                {
                    return;
                }

                FieldMapperBase mapper = set.FieldMappers[destinationFieldName];
                FieldMapperArgs args = new FieldMapperArgs(source, destination, this);

                mapper.Process(args, null);
            }
            catch (MapperRecordException)
            {
            }
        }

        protected void ProcessRecord(RecordMappingSet map, RecordObject source, RecordObject destination)
        {
            FieldMapperArgs args = new FieldMapperArgs(source, destination, this);

            // Runs as many mappers as _MapSequence holds, by index into FieldMappers; each failure
            // is isolated, so later mappers still run.
            for (int i = 0; i < map._MapSequence.Count; i++)
            {
                ProcessMap(args, map.FieldMappers[i]);
            }
        }

        private void ProcessMap(FieldMapperArgs args, FieldMapperBase fieldmapper)
        {
            try
            {
                fieldmapper.Process(args, null);
            }
            catch (MapperRecordException)
            {
            }
        }

        /// <summary>
        /// Many-to-one and one-to-many mappers need at least two mapping sets; fewer adds a
        /// verification error instead of throwing.
        /// </summary>
        protected void VerifyMappingSetCountGreaterThanOne(VerificationContext context)
        {
            if (MappingSets.Count < 2)
            {
                context.Errors.Add(new VerificationMessage(Localizable.Messages.ManytoOneOrOnetoManyMapperMustHaveTwoOrMoreMappingGroups.Text));
            }
        }
    }
}
