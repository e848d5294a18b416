/*
 * Writes a transfer log as one XML document. OnOpen writes a LogFile root with a Started element
 * and then DocumentInfo. Each task or detail record that passes IsToBeLogged is serialized as a
 * TransferLogItem, and each record passed in is added to the DataProfile whether or not it is
 * logged. OnClosing appends the serialized profile, Completed, Duration and the closing tag, which
 * are the elements TransferLogReader scans for. Every access to Writer happens under _Locker, so
 * fragments from different calls do not interleave.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Log
{
    internal class TransferLogWriter : LogWriterBase
    {
        private readonly XmlSerializer _EntrySerializer = new XmlSerializer(typeof(TransferLogItem));
        private DataProfile _DataProfile;
        private DateTime _Started;
        private MetaObject DestinationLogLayout;
        internal DocumentInfo SettingInfo;
        private MetaObject SourceLogLayout;

        /// <summary>
        /// The level is set to Off, so IsToBeLogged rejects every record and the log holds only the
        /// header, profile and footer. DestinationType takes the name of recordType.
        /// </summary>
        public TransferLogWriter(string documentName, string actionName, string filePath,
            FieldLevelStatisticsType statisticsType, RecordType recordType = RecordType.Unknown) : base(statisticsType,
            filePath)
        {
            SettingInfo = new DocumentInfo(documentName, actionName, statisticsType, filePath)
                          { DestinationType = recordType.ToString() };
            _DataProfile = new DataProfile(statisticsType);

            LogOptions.LogLevel = LogLevelType.Off;
        }

        /// <summary>
        /// The base receives NoStatistics, while fieldStats goes to DocumentInfo and DataProfile.
        /// </summary>
        public TransferLogWriter(string documentName, string actionName, string filePath,
            LogLevelType logLevel, FieldLevelStatisticsType fieldStats = FieldLevelStatisticsType.NoStatistics) : base(
            FieldLevelStatisticsType.NoStatistics, filePath)
        {
            LogOptions.LogLevel = logLevel;
            SettingInfo = new DocumentInfo(documentName, actionName, fieldStats, filePath);
            _DataProfile = new DataProfile(fieldStats);
        }

        private void Init(string name)
        {
            SourceLogLayout = MetaObjectBuilder.Build(Source.Meta, null, true);
            DestinationLogLayout = MetaObjectBuilder.Build(Destination.Meta, null, true);

            SettingInfo = new DocumentInfo(name, LogOptions, Source as BaseLayout, Destination as BaseLayout, Mapper);
            _DataProfile = new DataProfile(Source as BaseLayout, Destination as BaseLayout, LogOptions);
        }

        public override void ProcessRecord(TransferTask task)
        {
            try
            {
                // Statistics are gathered even for tasks that are not logged, so profile counts
                // cover every processed task.
                if (IsToBeLogged(task))
                {
                    var entry = CreateLogItem(task);
                    SerializeAndWrite(_EntrySerializer, entry);
                }

                _DataProfile.AddToStats(task);
            }
            catch (IOException writeException)
            {
                RaiseUnhandledException(new TransferException(string.Format(
                    Messages.TransferIsTerminatedDueToTheFollowingErrorP0.Text, writeException.Message), writeException));
            }
        }

        public void ProcessProfile(IDataObject obj)
        {
            _DataProfile?.Add(obj);
        }

        /// <summary>
        /// Any data object is wrapped in a RecordObject when it is not one already. The result
        /// reports whether a log entry was written.
        /// </summary>
        public bool ProcessDetail(IDataObject obj)
        {
            var record = obj as RecordObject ?? new RecordObject(obj);
            _DataProfile.Add(record);
            if (IsToBeLogged(record))
            {
                var entry = LogItemCreator.CreateTransferLogItem(record);
                SerializeAndWrite(_EntrySerializer, entry);
                return true;
            }

            return false;
        }

        private TransferLogItem CreateLogItem(TransferTask task)
        {
            return LogItemCreator.CreateTransferLogItem(task, _LogOptions.LogLevel);
        }

        protected override void OnOpen()
        {
            lock (_Locker)
            {
                // Kept so OnClosing can compute the duration from the moment the file opened.
                _Started = DateTime.Now;
                base.OnOpen();
                // The LogFile root stays open until OnClosing writes its end tag. The time is
                // formatted with the writer's culture.
                Writer.Write("<LogFile>\n<Started>{0}</Started>\n", _Started);
                if (SettingInfo != null)
                    WriteDocumentInfo(SettingInfo);
            }
        }

        private void WriteDocumentInfo(DocumentInfo settingInfo)
        {
            lock (_Locker)
            {
                Writer.WriteLine(settingInfo.ToXmlString());
            }
        }

        protected override void OnClosing()
        {
            lock (_Locker)
            {
                var completed = DateTime.Now;
                var duration = completed - _Started;

                base.OnClosing();

                // The profile is written inside the root, before Completed and Duration.
                WriteDataProfile();

                // Writer may be null if the file was never opened.
                Writer?.Write("<Completed>{0}</Completed>\n", completed);
                Writer?.Write("<Duration>{0}</Duration>\n", duration);
                Writer?.Write("</LogFile>");
            }
        }

        private void WriteDataProfile()
        {
            lock (_Locker)
            {
                var profileSerializer = new XmlSerializer(typeof(DataProfile));
                SerializeAndWrite(profileSerializer, _DataProfile);
            }
        }

        private void SerializeAndWrite(XmlSerializer serializer, object value)
        {
            try
            {
                // There is no XML declaration because each fragment sits inside LogFile.
                // CloseOutput false keeps the shared StreamWriter open after each fragment.
                // CheckCharacters false lets record data containing invalid XML characters be
                // written without throwing.
                var xmlWriteSettings = new XmlWriterSettings
                                       {
                                           OmitXmlDeclaration = true, CloseOutput = false, Indent = true,
                                           NewLineOnAttributes = true, NewLineHandling = NewLineHandling.Replace,
                                           CheckCharacters = false
                                       };

                lock (_Locker)
                {
                    var writer = Writer;
                    // With no open writer, the value is dropped silently.
                    if (writer == null)
                        return;

                    var xmlWriter = XmlWriter.Create(writer, xmlWriteSettings);
                    serializer.Serialize(xmlWriter, value);
                    // A newline separates consecutive fragments.
                    writer.WriteLine();
                }
            }
            catch (Exception wex)
            {
                // Every failure, IO included, becomes a TransferException that carries both the
                // outer and the inner message.
                var innerMessage = wex.InnerException?.Message ?? string.Empty;
                throw new TransferException(
                    string.Format(Messages.ErrorWritingLogprofileData_P0_P1.Text, wex.Message, innerMessage), wex);
            }
        }
    }
}
