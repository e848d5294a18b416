/*
 * Writes each data object as a detail entry to a record-log profile file. Write routes the object
 * to Process, which hands it to the writer built by CreateWriter with all log levels and the
 * chosen field-level statistics type. Closing and terminating both close the writer after the base
 * step, and skip this when no writer exists.
 */
using Selmerel.Core;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer
{
    internal class RegressionProfileProcessor : ProfileProcessorBase
    {
        public RegressionProfileProcessor(string name, string filePath, FieldLevelStatisticsType statisticsType) : base(name, filePath)
        {
            StatisticsType = statisticsType;
        }

        public FieldLevelStatisticsType StatisticsType { get; set; }

        public void Write(IDataObject obj)
        {
            Process(obj);
        }

        protected override void Process(IDataObject obj)
        {
            Writer.ProcessDetail(obj);
        }

        protected override TransferLogWriter CreateWriter()
        {
            var writer = new TransferLogWriter(FilePath, Name, FilePath, LogLevelType.All, StatisticsType) { Context = Context };
            writer.SettingInfo.PofileType = ProfileType.RecordLog;
            return writer;
        }

        protected override void OnClose()
        {
            base.OnClose();
            Writer?.Close();
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            Writer?.Close();
        }
    }
}
