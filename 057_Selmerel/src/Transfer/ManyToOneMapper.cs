/*
 * Collapses a group of source records into one destination record, choosing a mapping group for
 * each source record either by its position or by matching a driver field's value. Process adds
 * the single destination record first and rejects an empty group list or more source records than
 * groups. It then asks GetNextMap for a group for every source record and applies it through
 * ProcessRecord, into a named destination field when one is given. GetNextMap takes the group at
 * the record's position when ManyToOneDriverFieldName is empty, and otherwise defers to
 * GetMapWithDriver, which marks the destination record as an error and throws when no group
 * matches. Verify adds checks on top of the base verification: the driver and key fields must
 * exist in the source layout, and driver values must be unique and set on all groups or on none.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Maps a field from a group of source records to a destination record
	/// </summary>
	[Serializable]
	public class ManyToOneMapper : FlatRecordMapperBase
	{
		#region Constructors & Initialization
		/// <summary>
		/// Parameterless constructor, which XmlSerializer needs for the Xml attributes used on this
		/// class's members.
		/// </summary>
		public ManyToOneMapper() { }

		public ManyToOneMapper(ILayout sourceLayout, ILayout destinationLayout, RecordMappingSetList maps)
			: base(sourceLayout, destinationLayout, maps) { }

		#endregion

		#region Properties
		/// <summary>
		/// Indices of Key Fields in Source Layout
		/// </summary>
		[XmlIgnore]
		public List<int> KeyFieldIndexes
		{
			// Computed on every read from KeyFields, in the same order, by looking each name up in
			// the source path's element list; [XmlIgnore] keeps this derived value out of
			// serialized output.
			get
			{
				List<int> indexes = new List<int>();
				foreach(string keyField in KeyFields)
				{
					indexes.Add(SourcePath.Meta.Elements.IndexOf(keyField));
				}
				return indexes;
			}
		}

		/// <summary>
		/// The list of key fields used to determine flow of a many-to-1 mapping. The key
		/// field's value is used to determine where one input group ends and the next begins
		/// </summary>
		[XmlElement("KeyField")]
		public List<string> KeyFields = new List<string>();

		/// <summary>
		/// Name of the field that is used to determine which mapping group to use.
		/// If this is null or empty, mapping groups are used sequentially.
		/// </summary>
		[XmlAttribute]
		public string ManyToOneDriverFieldName = string.Empty;

		#endregion

		#region Transformation
		/// <summary>
		/// Adds the one destination record before any checks so that errors found below can be
		/// attached to it as messages before throwing.
		/// </summary>
		public override void Process(MappingProcessArgs args)
		{
			args.DestinationRecords.Add(new Record(DestinationLayout));

			// Counts the source records handed to GetNextMap, post-incremented at each call, so it
			// equals the current record's position in positional mode.
			int mapIndex = 0;
			if (_MappingSetList.Count < 1)
			{
				throw new MapperException(Localizable.Messages.NoMappingGroupsWereProvidedForAManytooneMapping.Text);
			}

			// This check runs whether or not a driver field is set: for example, 4 source records
			// and 3 groups log a message on the destination record, and a MapperRecordException
			// carrying that record is thrown.
			if (args.SourceRecords.Count > MappingSets.Count)
			{
				var errorMesage = string.Format(Localizable.Messages.MoreRecordsP0FoundForManytooneKeyFieldThanMappingGroupsP1.Text, args.SourceRecords.Count, MappingSets.Count);
				args.DestinationRecords[0].Messages.Add(new Core.LogMessageInfo(-1, string.Empty, errorMesage,
					ProcessingStep.Mapping));
				throw new MapperRecordException(args.DestinationRecords[0]);
			}

			foreach(RecordObject record in args.SourceRecords)
			{
				RecordMappingSet map = GetNextMap(record, args.DestinationRecords[0], mapIndex++);
				if (map != null)
				{
					// An empty DestinationFieldName selects the ProcessRecord overload without a
					// field name; otherwise the name is passed through.
					if (string.IsNullOrEmpty(args.DestinationFieldName))
					{
						ProcessRecord(map, record, args.DestinationRecords[0]);
					}
					else
					{
						ProcessRecord(map, record, args.DestinationRecords[0], args.DestinationFieldName);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// The checks defined in this class add entries to context.Errors instead of throwing, so
		/// several problems can be reported from one call.
		/// </summary>
		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			base.Verify(context, contextIndex, contextType);
			VerifyDriverFieldName(context, contextIndex, contextType);
			VerifyKeyFields(context, contextIndex, contextType);
			VerifyDuplicateDriverFieldValue(context);
			VerifyAllOrNoneDriverFieldValue(context);
			VerifyMappingSetCountGreaterThanOne(context);
		}

		#region Private Methods
		/// <summary>
		/// Applies only when a driver field is named, and reports each group whose driver value
		/// repeats an earlier one, using that group's index. For example, the values "A", "B", "A"
		/// give one error at index 2.
		/// </summary>
		private void VerifyDuplicateDriverFieldValue(VerificationContext context)
		{
			if (!string.IsNullOrEmpty(ManyToOneDriverFieldName))
			{
				List<string> driversProcessed = new List<string>();

				for (int i = 0; i < _MappingSetList.Count; i++)
				{
					var map = _MappingSetList[i];
					if (!string.IsNullOrEmpty(map.DriverFieldValue))
					{
						if (driversProcessed.Contains(map.DriverFieldValue.Trim()))
						{
							context.Errors.Add(new VerificationMessage($"Pivot field value <{map.DriverFieldValue}> appears in multiple mapping groups.", string.Empty, i, ContextType.RecordMapper));
						}
						else
						{
							driversProcessed.Add(map.DriverFieldValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Driver values must be set on every group or on none, and whitespace-only counts as
		/// unset. For example, 3 groups with 1 blank value give a count of 1, which is neither 0
		/// nor 3, so one error is added.
		/// </summary>
		private void VerifyAllOrNoneDriverFieldValue(VerificationContext context)
		{
			if (!string.IsNullOrEmpty(ManyToOneDriverFieldName))
			{
				int noDriverFieldValue = 0;
				foreach (RecordMappingSet map in MappingSets)
				{
					if (string.IsNullOrWhiteSpace(map.DriverFieldValue))
					{
						noDriverFieldValue++;
					}
				}

				if ((noDriverFieldValue != 0) && (noDriverFieldValue != MappingSets.Count))
				{
					string message = Localizable.Messages.SomeMappingGroupsDoNotHaveAPivotFieldValueSpecified_YouMustProvidePivotFieldValueForAllGroupsOrLeaveAllOfThemBlank.Text;
					context.Errors.Add(new VerificationMessage(message,string.Empty, -1, ContextType.RecordMapper));
				}
			}
		}

        /// <summary>
        /// Positional mode returns the group at the record's position, so the count check in
        /// Process must come before the first call.
        /// </summary>
        internal RecordMappingSet GetNextMap(RecordObject record, RecordObject destinationRecord, int mapIndex)
        {
            if (string.IsNullOrEmpty(ManyToOneDriverFieldName))
            {
                return _MappingSetList[mapIndex++]; //Use next set of mapping rules
            }

            return GetMapWithDriver(record, destinationRecord);
        }

        /// <summary>
        /// Returns the first group whose ConvertedDriverFieldValue compares equal to the source
        /// record's driver value under Comparer.Default, so group order decides which one wins when
        /// values repeat.
        /// </summary>
        internal RecordMappingSet GetMapWithDriver(RecordObject record, RecordObject destinationRecord)
        {
            object driverFieldValue = record[ManyToOneDriverFieldName];

            if (driverFieldValue != null)
            {
                foreach (RecordMappingSet map in _MappingSetList)
                {
                    if (Comparer.Default.Compare(map.ConvertedDriverFieldValue, driverFieldValue) == 0)
                    {
                        return map;
                    }
                }
            }

            // Reached when the driver value is null or no group matched; the message tells these
            // two cases apart. It is logged on the destination record under the driver field name,
            // the record is set to Error, and MapperRecordException ends the mapping.
            string errorMessage = string.Empty;
            if (driverFieldValue == null)
            {
                errorMessage = string.Format(Localizable.Messages.ValueForThePivotFieldP0IsNull.Text, ManyToOneDriverFieldName);
            }
            else
            {
                errorMessage = string.Format(Localizable.Messages.NoMappingGroupFoundThatMatchesPivotFieldValueP0.Text, driverFieldValue, ManyToOneDriverFieldName);
            }

            destinationRecord.Messages.Add(new Core.LogMessageInfo(-1, ManyToOneDriverFieldName, errorMessage, ProcessingStep.Mapping));
            destinationRecord.RecordStatus = RecordStatus.Error;
            throw new MapperRecordException(destinationRecord);
        }

        /// <summary>
        /// Adds an error when no key fields are listed, then checks each name in turn. A blank name
        /// adds an error and returns at once, so later names are not checked: for ["Id", "",
        /// "Zip"], index 1 is reported and "Zip" is never looked at.
        /// </summary>
        internal void VerifyKeyFields(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (KeyFields.Count == 0)
			{
				context.Errors.Add(new VerificationMessage(Localizable.Messages.ForManytooneMappingSourceKeyFieldsMustBeSpecified.Text, "", contextIndex,
					contextType));
			}
			KeyFieldIndexes.Clear();
			for (int i = 0; i < KeyFields.Count; i++)
			{
				string keyField = KeyFields[i];
				if (string.IsNullOrEmpty(keyField))
				{
					context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.SourceKeyFieldInMapperIsNullAtIndexP0IsNull.Text, i), "",
						contextIndex,
						contextType));
					return;
				}
				if (!SourcePath.Meta.Elements.Contains(keyField))
				{
					context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.KeyFieldP0DoesNotExistInSourceRecord.Text, keyField), "",
						contextIndex,
						contextType));
				}

				KeyFieldIndexes.Add(SourcePath.Meta.Elements.IndexOf(keyField));
			}
		}

		/// <summary>
		/// Adds an error when a driver field is named but is not among the source path's elements;
		/// this error always uses ContextType.RecordMapperSet, whatever contextType is passed in.
		/// </summary>
		internal void VerifyDriverFieldName(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (!string.IsNullOrEmpty(ManyToOneDriverFieldName) && SourcePath.Meta.Elements.IndexOf(ManyToOneDriverFieldName) < 0)
			{
				context.Errors.Add(new VerificationMessage(string.Format(Localizable.Messages.PivotFieldP0DoesNotExistInSourceLayout.Text, ManyToOneDriverFieldName), "", contextIndex,
					ContextType.RecordMapperSet));
			}
		}
		#endregion
	}
}
