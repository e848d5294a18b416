/*
 * Reads a transfer log stored as XML. The header values DocumentInfo, Started, Completed and
 * Duration load lazily. Each one opens the file with Init, scans forward with ReadToFollowing to
 * its element and closes the file again, so every first access rescans from the start. Items are
 * paged through the base GetItems with LogFilterCondition as the predicate. ParseXml deserializes
 * each item and attaches Layouts[0] to source records and Layouts[1] to destination records, which
 * the keyword search needs in order to index field values. GetTransferRunInfo and GetTransferInfo
 * turn the header and Profile counters into name/value rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Log
{
    public class TransferLogReader : LogFileReader
    {
        /// <summary>
        /// A single serializer is reused for every item that ParseXml reads.
        /// </summary>
        private readonly XmlSerializer _Serializer = new XmlSerializer(typeof(TransferLogItem));
        private DateTime _Completed;
        private DocumentInfo _DocumentInfo;
        private TimeSpan _Duration;
        private LogFilter _Filter;
        /// <summary>
        /// When set, ParseXml strips whitespace in records right after deserializing.
        /// </summary>
        public bool IgnoreWhitespaces;
        private DateTime _Started;

        public TransferLogReader(string filePath) : base(filePath, nameof(TransferLogItem))
        {
        }

        public DocumentInfo DocumentInfo
        {
            get
            {
                // Null means not yet read. A failed read throws and leaves the field null, so the
                // next access tries again.
                if (_DocumentInfo == null)
                    ReadSettingInfo();
                return _DocumentInfo;
            }
            set => _DocumentInfo = value;
        }

        public DateTime Started
        {
            get
            {
                // MinValue marks "not read". If the file has no Started element the value stays
                // MinValue, and every access reopens and rescans the file.
                if (_Started == DateTime.MinValue)
                    ReadStartTime();
                return _Started;
            }
        }

        public DateTime Completed
        {
            get
            {
                if (_Completed == DateTime.MinValue)
                    ReadEndTime();
                return _Completed;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                // A stored duration of exactly zero looks the same as an unread one, so each
                // access rereads the file.
                if (_Duration == TimeSpan.Zero)
                    ReadDuration();
                return _Duration;
            }
        }

        private void ReadSettingInfo()
        {
            Init();
            try
            {
                // The reader was just reopened by Init, so this finds the first DocumentInfo
                // element in the file.
                var found = _XmlReader.ReadToFollowing("DocumentInfo");
                // A missing DocumentInfo means the file is not a valid log and throws. The time
                // readers instead leave their default value.
                if (!found)
                    throw new LogException(
                        string.Format(Messages.DocumentInformationNotFound_P0IsNotAValidLogFile.Text, _FilePath));

                // ReadOuterXml keeps the DocumentInfo element itself, which gives the converter a
                // root element to map onto the class.
                var info = _XmlReader.ReadOuterXml();
                _DocumentInfo = (DocumentInfo)XmlConverter.XmlToClassObject(info, typeof(DocumentInfo));
            }
            catch (CPException XEx)
            {
                throw new LogException(XEx.Message, XEx);
            }
            finally
            {
                // Always closes, so the next lazy read can call Init again from a clean state.
                Close();
            }
        }

        private void ReadStartTime()
        {
            Init();
            try
            {
                var found = _XmlReader.ReadToFollowing("Started");
                if (!found)
                    return;

                var startTime = _XmlReader.ReadInnerXml();
                // DateTime.Parse uses the current culture.
                _Started = DateTime.Parse(startTime);
            }
            catch (CPException XEx)
            {
                throw new LogException(XEx.Message, XEx);
            }
            finally
            {
                Close();
            }
        }

        private void ReadEndTime()
        {
            Init();
            try
            {
                var found = _XmlReader.ReadToFollowing("Completed");
                if (!found)
                    return;

                var endTime = _XmlReader.ReadInnerXml();
                _Completed = DateTime.Parse(endTime);
            }
            catch (CPException XEx)
            {
                throw new LogException(XEx.Message, XEx);
            }
            finally
            {
                Close();
            }
        }

        private void ReadDuration()
        {
            Init();
            try
            {
                var found = _XmlReader.ReadToFollowing("Duration");
                if (!found)
                    return;

                var duration = _XmlReader.ReadInnerXml();
                _Duration = TimeSpan.Parse(duration);
            }
            catch (CPException XEx)
            {
                throw new LogException(XEx.Message, XEx);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// The filter is kept in a field so LogFilterCondition can use it during paging; a null
        /// filter accepts every item.
        /// </summary>
        public IEnumerable GetItems(LogFilter filter, int startIndex, int count)
        {
            _Filter = filter;
            return GetItems(startIndex, count, LogFilterCondition);
        }

        private bool LogFilterCondition(LogItemBase item)
        {
            if (_Filter == null)
                return true;

            // The level condition is built on first use and cached on the filter, so later items
            // reuse it.
            _Filter.Condition ??= GetConditionForLogLevelType(_Filter.LogLevel);

            var conditionForLogLevelType = _Filter.Condition(item);
            if (!conditionForLogLevelType)
                return false;

            var transferitem = (TransferLogItem)item;

            // IsSource chooses which side must be non-empty. For example, a source-side filter
            // drops an item with 0 source records even when its destination records would match.
            if (_Filter.IsSource)
            {
                if (transferitem.SourceRecords.Count == 0)
                    return false;
            }
            else
            {
                if (transferitem.DestinationRecords.Count == 0)
                    return false;
            }

            // With no search string, any item that has passed the level and side checks is
            // accepted.
            return string.IsNullOrEmpty(_Filter.SearchString) || ItemMeetsFilter(transferitem);
        }

        /// <summary>
        /// Searches each destination record and its own source records first, then the item's
        /// top-level source records, and stops at the first match.
        /// </summary>
        private bool ItemMeetsFilter(TransferLogItem transferItem)
        {
            foreach (var destinationRecord in transferItem.DestinationRecords)
            {
                if (RecordMeetsFilter(destinationRecord))
                    return true;

                foreach (var sourceRecord in destinationRecord.SourceRecords)
                {
                    if (RecordMeetsFilter(sourceRecord))
                        return true;
                }
            }

            foreach (var sourceRecord in transferItem.SourceRecords)
            {
                if (RecordMeetsFilter(sourceRecord))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A record matches on a field value, then on any message, and otherwise on any descendant.
        /// </summary>
        private bool RecordMeetsFilter(LogItemRecord record)
        {
            if (MeetsKeywordSearch(record))
                return true;

            if (MessagesMeetFilter(record))
                return true;
            return DescendentsMeetFilter(record);
        }

        /// <summary>
        /// Children holds lists of records, and null lists are skipped; null Referenced entries are
        /// also skipped. Recursing through RecordMeetsFilter searches the whole subtree.
        /// </summary>
        private bool DescendentsMeetFilter(LogItemRecord record)
        {
            for (var i = 0; i < record.Children.Count; i++)
            {
                if (record.Children[i] != null)
                {
                    var nestedRecords = record.Children[i];
                    foreach (var nestedRecord in nestedRecords)
                    {
                        if (RecordMeetsFilter(nestedRecord))
                            return true;
                    }
                }
            }

            for (var i = 0; i < record.Referenced.Count; i++)
            {
                if (record.Referenced[i] != null && RecordMeetsFilter(record.Referenced[i]))
                    return true;
            }

            return false;
        }

        private bool MeetsKeywordSearch(LogItemRecord record)
        {
            if (string.IsNullOrEmpty(_Filter.SearchString))
                return true;

            // The loop bound comes from the record's layout, so it depends on ParseXml having
            // assigned Layout; record[j] is the field value at position j.
            for (var j = 0; j < record.Layout.Elements.Count; j++)
            {
                if (MatchesKeyword(record[j]))
                    return true;
            }

            return false;
        }

        private bool MatchesKeyword(object value)
        {
            return _Filter.IsSearchMatch(value);
        }

        /// <summary>
        /// The message text, field name, processing step and message type name are each tested
        /// against the search.
        /// </summary>
        private bool MessagesMeetFilter(LogItemRecord record)
        {
            foreach (var message in record.Messages)
            {
                if (MatchesKeyword(message.Message) || MatchesKeyword(message.FieldName) ||
                    MatchesKeyword(message.ProcessingStep) || MatchesKeyword(message.MessageType.ToString()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Started and Completed are read lazily here, and the shown duration is their difference
        /// rather than the stored Duration element. Database-specific action counts are added only
        /// when DestinationType is exactly the string "Database".
        /// </summary>
        public LogNameValue[] GetTransferRunInfo()
        {
            var infoList = new NameValueList
                           {
                               { Strings.Started, Started },
                               { Strings.Ended, Completed },
                               { Strings.Duration, (Completed - Started).GetDisplayString() },
                               { Strings.Read, Profile.RecordsRead },
                               { Strings.Written, Profile.RecordsWritten },
                               { Strings.Rejected, Profile.RecordsWithErrors },
                               { Strings.WithWarnings, Profile.RecordsWithWarnings },
                               { Strings.SkippedSourceFilterFailed, Profile.RecordsSkipped }
                           };
            if (DocumentInfo.DestinationType == "Database")
            {
                infoList.Add(Strings.Inserted, Profile.InsertedCount);
                infoList.Add(Strings.Updated, Profile.UpdatedCount);
                infoList.Add(Strings.Deleted, Profile.DeletedCount);
                infoList.Add(Strings.Skipped, Profile.SkippedCount);
                infoList.Add(Strings.SkippedUpdateConditionFailed, Profile.SkippedUpdateConditionFailedCount);
                infoList.Add(Strings.SkippedDestinationIdentical, Profile.SkippedDbRecordIdenticalCount);
            }

            return infoList.ToArray();
        }

        /// <summary>
        /// Accessing DocumentInfo triggers the header read, which throws LogException when the file
        /// lacks it.
        /// </summary>
        public LogNameValue[] GetTransferInfo()
        {
            var infoList = new NameValueList
                           {
                               { Strings.TransferName, DocumentInfo.DocumentName },
                               { Strings.SourceType, DocumentInfo.SourceType },
                               { Strings.Source, DocumentInfo.SourceName },
                               { Strings.DestinationType, DocumentInfo.DestinationType },
                               { Strings.Destination, DocumentInfo.DestinationName },
                               { Strings.LogLevel, DocumentInfo.LogOptions.LogLevel.GetDescription() },
                               { Strings.FieldStatisticsLevel, DocumentInfo.LogOptions.FieldLevelStatistics.GetDescription() },
                               { Strings.LogFilePath, DocumentInfo.LogOptions.LogFilePath }
                           };

            return infoList.ToArray();
        }

        internal override object ParseXml(XmlReader reader)
        {
            try
            {
                var log = (TransferLogItem)_Serializer.Deserialize(reader);
                // Layouts[0] is taken as the source layout and Layouts[1] as the destination
                // layout.
                log.SourceLayout = Layouts[0];

                if (IgnoreWhitespaces)
                    log.RemoveWhitespacesInRecords();

                log.DestinationLayout = Layouts[1];

                // Destination records carry their own source records, and those get the source
                // layout rather than the destination one.
                foreach (var destinationRecord in log.DestinationRecords)
                {
                    AssignLayout(destinationRecord, Layouts[1]);
                    foreach (var sourceRecord in destinationRecord.SourceRecords)
                    {
                        AssignLayout(sourceRecord, Layouts[0]);
                    }
                }

                foreach (var sourceRecord in log.SourceRecords)
                {
                    AssignLayout(sourceRecord, Layouts[0]);
                }

                return log;
            }
            catch (XmlException XEx)
            {
                throw new LogException(XEx.Message, XEx);
            }
        }

        /// <summary>
        /// Gives the record and all of its child and referenced records the same layout; a null
        /// item is ignored.
        /// </summary>
        private void AssignLayout(LogItemRecord item, MetaObject logRecordLayout)
        {
            if (item == null)
                return;

            item.Layout = logRecordLayout;
            for (var i = 0; i < item.Children.Count; i++)
            {
                for (var j = 0; j < item.Children[i].Count; j++)
                {
                    AssignLayout(item.Children[i][j], logRecordLayout);
                }
            }

            for (var i = 0; i < item.Referenced.Count; i++)
            {
                AssignLayout(item.Referenced[i], logRecordLayout);
            }
        }
    }
}
