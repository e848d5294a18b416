/*
 * Supplies report-specific functions to rule expressions evaluated over report records. The
 * constructor hands the layout and this object's function list to a
 * ReportObjectExpressionProcessor and forwards its unhandled errors. The lifecycle overrides pass
 * Initialize, Terminate, Close and Dispose through to that inner processor. Each function reads
 * the current record from the NetContext's default data object and its UdRecordInfo tag, and falls
 * back to 0 or null when either is missing.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class ReportExpressionProcessor : Processor
    {
        private readonly ReportObjectExpressionProcessor _expressions;
        private readonly string OriginalFilePath;

        public IFlowRuntimeContext Context { get; set; }
        
        public ReportExpressionProcessor(ReportLayout reportLayout, IReportReader fileReader, string originalFilePath)
        {
            OriginalFilePath = originalFilePath;

            // The inner processor receives the function list obtained for this instance, built
            // once at construction.
            _expressions = new ReportObjectExpressionProcessor(reportLayout, FunctionList.GetFunctions(this).ToArray());

            // Errors from expression evaluation are re-raised through this processor's
            // RaiseUnhandledException.
            _expressions.UnhandledException += (_, info) => RaiseUnhandledException(info.ErrorInfo);
        }

        public void Process(RecordObject record)
        {
            _expressions.Process(record);
        }

        /// <summary>
        /// Base initialization runs before the expressions are initialized; OnTerminate reverses
        /// that order and stops the expressions first.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            _expressions.Initialize();
        }

        protected override void OnTerminate()
        {
            _expressions.Terminate();
            base.OnTerminate();
        }

        /// <summary>
        /// The base closes first, then the expressions.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            _expressions.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the inner expression processor is released, and only on explicit disposal.
            if (disposing)
                _expressions.Dispose();
        }

        [Function("Returns name of the source file.")]
        [Category("Action Specific")]
        public virtual string GetFileName()
        {
            // Returns only the file-name part of the path given to the constructor.
            return FilePath.GetFileName(OriginalFilePath);
        }

        [Function("Returns full path of of the source file.")]
        [Category("Action Specific")]
        public virtual string GetFilePath()
        {
            return OriginalFilePath;
        }

        [Function("Returns current page number in the report file.")]
        [Category("Action Specific")]
        public virtual int GetPageNumber(NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            // A missing default data object, or a record without a UdRecordInfo tag, reports page
            // 0.
            return recordInfo == null ? 0 : recordInfo.PageNumber;
        }

        [Function("Returns text of the current record.")]
        [Category("Action Specific")]
        public virtual string GetText(NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            // Returns null rather than an empty string when no record info is available.
            return recordInfo?.RangeText;
        }

        [Function("Returns index of the first line for the region.")]
        [Category("Action Specific")]
        public int GetStartLineIndex(NetContext context)
        {
            var record=context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            return recordInfo == null ? 0 : recordInfo.StartLine;
        }

        [Function("Returns number of lines for the region.")]
        [Category("Action Specific")]
        public int GetLineCount(NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            return recordInfo == null ? 0 : recordInfo.LineCount;
        }

        [Function("Returns index of this record.")]
        [Category("Action Specific")]
        public int GetRecordNumber(NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            return record?.RecordIndex ?? 0;
        }

        [Function("Returns the specified line from the region. If index is < 0 or >= line count, returns null.")]
        [Category("Action Specific")]
        public string GetLine(int index, NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            // Example: with three lines, indexes 0 to 2 return text, while 3 or -1 return null.
            if (recordInfo == null || recordInfo.Lines.Length <= index || index < 0)
                return null;

            return recordInfo.Lines[index].Text;
        }

        [Function("Returns value of the specified field from previous record, if any. If the field does not exist or this is the first record, returns null.")]
        [Category("Action Specific")]
        public string GetPreviousValue(string fieldName, NetContext context)
        {
            var record = context.Default?.DataObject as RecordObject;
            UdRecordInfo recordInfo = record?.Tag as UdRecordInfo;

            if (recordInfo?.PreviousRecord == null)
                return null;

            // The field is looked up by name in the previous record's metadata; a negative index
            // means there is no such field.
            int fieldIndex = recordInfo.PreviousRecord.Meta.GetElementIndex(fieldName);

            // A null stored value also yields null; any other value is converted with ToString.
            return fieldIndex < 0 ? null : recordInfo.PreviousRecord.GetValue(fieldIndex)?.ToString();
        }
        
    }
}
