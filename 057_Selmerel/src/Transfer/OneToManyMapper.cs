/*
 * Expands one source record into several destination records, one for each mapping group that has
 * no driver field or whose driver field holds a non-null value in that record. ModifyUnpivotFields
 * reshapes the groups to follow a list of unpivot field names: it drops groups with a blank or
 * unlisted driver field name, then adds a group for each listed name not yet covered. Process uses
 * only the first source record and appends the destination records in group order. Verify adds
 * checks that driver field names are unique and are set on all groups or on none.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class OneToManyMapper : FlatRecordMapperBase
    {
        #region Constructors & Initialization
        public OneToManyMapper() { }

        public OneToManyMapper(ILayout sourceLayout, ILayout destinationLayout, RecordMappingSetList maps)
            : base(sourceLayout, destinationLayout, maps) { }

        public OneToManyMapper(ILayout source, ILayout destination)
            : base(source, destination)
        {
        }

        #endregion

        /* This method modifies the MappingSets property
           used in unpivoting.
       */
        public void ModifyUnpivotFields(List<string> fields)
        {
            // Walks backwards so that RemoveAt does not shift indexes still to be visited. For
            // example, with fields ["Q1","Q2"] and groups driven by "Q1", "" and "Q3", the "Q3"
            // and blank groups are removed, "Q1" is kept, and a group for "Q2" is appended
            // afterwards.
            List<string> unpivotFieldsProcessed = new List<string>();
            for (int i = MappingSets.Count - 1; i >= 0; i--)
            {
                RecordMappingSet set = MappingSets[i];
                if (string.IsNullOrEmpty(set.DriverFieldName))
                {
                    MappingSets.RemoveAt(i);
                    continue;
                }
                if (!fields.Contains(set.DriverFieldName))
                {
                    MappingSets.RemoveAt(i);
                    continue;
                }
                unpivotFieldsProcessed.Add(set.DriverFieldName);
            }

            // Only DriverFieldName is set on the groups added here.
            foreach (string fieldName in fields)
            {
                if (!unpivotFieldsProcessed.Contains(fieldName))
                {
                    RecordMappingSet set = new RecordMappingSet
                    {
                        DriverFieldName = fieldName
                    };
                    MappingSets.Add(set);
                }
            }
        }

        #region Transformation

        public override void Process(MappingProcessArgs args)
        {
            if (_MappingSetList.Count == 0)
            {
                throw new MapperException(Localizable.Messages.NoMapWasProvidedForAOnetomanyMapping.Text);
            }
            // Only the first source record is read, and a null entry throws MapperException.
            RecordObject sourceRecord = args.SourceRecords[0];
            if (sourceRecord == null)
            {
                throw new MapperException(Localizable.Messages.SourceDataIsNotProvidedInTheOnetomanyMappingGroup.Text);
            }
            foreach (RecordMappingSet map in _MappingSetList)
            {
                // A group without a driver field always yields a record; a group with one yields a
                // record only when the source value is non-null. For example, groups driven by
                // "Q1" and "Q2" with Q1=5 and Q2=null produce one destination record.
                if (string.IsNullOrEmpty(map.DriverFieldName) || sourceRecord.GetValue(map.DriverFieldName) != null)
                {
                    // Each qualifying group gets a fresh destination record, which is appended to
                    // the output after mapping.
                    Record destinationRecord = new Record(DestinationLayout);

                    if (string.IsNullOrEmpty(args.DestinationFieldName))
                    {
                        ProcessRecord(map, sourceRecord, destinationRecord);
                    }
                    else
                    {
                        ProcessRecord(map, sourceRecord, destinationRecord, args.DestinationFieldName);
                    }

                    args.DestinationRecords.Add(destinationRecord);

                }
            }

        }
        #endregion

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
            VerifyDuplicateDriverField(context);
            VerifyAllOrNoneDriverField(context);
            VerifyMappingSetCountGreaterThanOne(context);
        }


        #region Verify

        /// <summary>
        /// Counts the groups that name a driver field and adds one error for a mix of named and
        /// blank groups; unlike the many-to-one check, a whitespace-only name counts as set here.
        /// </summary>
        private void VerifyAllOrNoneDriverField(VerificationContext context)
        {
            int nonEmptyCount = 0;
            foreach (RecordMappingSet map in MappingSets)
            {
                if (!string.IsNullOrEmpty(map.DriverFieldName))
                {
                    nonEmptyCount++;
                }
            }

            if ((nonEmptyCount != 0) && (nonEmptyCount != MappingSets.Count))
            {
                string message = Localizable.Messages.SomeMappingGroupsDoNotHaveAPivotFieldNameSpecified_YouMustProvidePivotFieldNameForAllGroupsOrLeaveAllOfThemBlank.Text;
                context.Errors.Add(new VerificationMessage(message, string.Empty, -1, ContextType.RecordMapper));
            }
        }

        /// <summary>
        /// Reports each group whose driver field name repeats an earlier one, using that group's
        /// index as the context.
        /// </summary>
        private void VerifyDuplicateDriverField(VerificationContext context)
        {
            string errorMessage = Localizable.Messages.PivotFieldP0AppearsInMultipleMappingGroups.Text;

            List<string> driversProcessed = new List<string>();
            for (int i = 0; i < _MappingSetList.Count; i++)
            {
                var map = _MappingSetList[i];
                if (!string.IsNullOrEmpty(map.DriverFieldName))
                {
                    if (driversProcessed.Contains(map.DriverFieldName.Trim()))
                    {
                        context.Errors.Add(new VerificationMessage(String.Format(errorMessage, map.DriverFieldName),
                            string.Empty, i, ContextType.RecordMapper));
                    }
                    else
                    {
                        driversProcessed.Add(map.DriverFieldName);
                    }
                }
            }
        }
        #endregion
    }
}
