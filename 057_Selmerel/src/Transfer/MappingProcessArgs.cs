/*
 * Holds a mapping step's source records, its destination field name and its output records;
 * DestinationRecords starts as an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	[Serializable]
	public class MappingProcessArgs
	{
		public string DestinationFieldName;
		public List<RecordObject> SourceRecords;
		public RecordList DestinationRecords = new RecordList();

		public MappingProcessArgs(){}
		public MappingProcessArgs(IList sourceRecords)
		{
            SourceRecords = new List<RecordObject>();

            // The foreach casts each item to RecordObject, so an item of any other type throws.
            foreach(RecordObject sourceRecord in sourceRecords)
            {
                SourceRecords.Add(sourceRecord);
            }
		}
	}
}
