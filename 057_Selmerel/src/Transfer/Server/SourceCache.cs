/*
 * Caches one source's records in a temporary binary file so later reads come from the file.
 * DepositReader copies every record from a reader into the file, using the layout from the
 * action's item data. GetReader opens a new reader over that file on each call. Action must be set
 * before depositing, and disposal deletes the file.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.Transfer.Server 
{
    public class SourceCache : DisposableBase 
    {
        private BaseLayout _Layout = null;
        private string _TempFilePath { get; set; }
        public int SourceHash { get; set; }
        public DateTime LastUsed { get; set; }
        public FlowDocumentItemAction Action { get; set; }

        public IReader GetReader(FlowDocumentItemAction action)
        {
            if (_Layout == null || _TempFilePath == null) return null;
            // Renames the shared layout to the requesting action's name before each read.
            _Layout.Name = action.Name;
            
            var reader = new BinaryRecordReader(_TempFilePath, _Layout, true, null);
            reader.Open();
            
            return reader;
        }

        public void DepositReader(IReader reader, string cacheFilePath)
        {
            var dataflowItem = Action.ItemData as DataflowItemDataWithLayout;
            _Layout = dataflowItem?.Layout;
            _TempFilePath = cacheFilePath;
            var context = (reader as FlowProcessor)?.Context;
            (reader as BaseReader)?.Open();
            // The deposited reader is disposed once all its records are copied.
            using (reader)
            using (var writer = new BinaryRecordWriter(_Layout, _TempFilePath, context))
            {
                writer.Initialize();
                foreach (var @record in reader)
                {
                    writer.Process(record);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && !string.IsNullOrWhiteSpace(_TempFilePath))
            {
                FilePath.DeleteFileIfExists(_TempFilePath);
            }
        }
    }
}
