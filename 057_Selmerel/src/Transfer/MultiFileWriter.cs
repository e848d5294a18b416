/*
 * Sends each incoming record to one of several output files chosen by the record itself.
 * Referenced record 0 holds the file path as its first value plus further parameters, and
 * referenced record 1 holds the row data. When the joined parameter values change, the current
 * inner writer is closed and a new one is created for the new path. Rows therefore keep going to
 * one file until the parameters change. Open only marks this writer as open, because inner writers
 * are created per file. Close and terminate both close the current inner writer.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    class MultiFileWriter : BaseWriter
    {
        private readonly DataflowItemDataDestinationFileFlat File;
        /// <summary>
        /// Delimited string of all parameter values for the file that is open now. It is compared
        /// case-insensitively to decide whether to switch files.
        /// </summary>
        private string currentAllParams;
        private string CurrentFilePath;
        private BaseWriter CurrentWriter;

        public MultiFileWriter(DataflowItemDataDestinationFileFlat file, IFlowRuntimeContext context)
            : base(file.Layout, file.Layout.WriterOptions)
        {
            Context = context;
            File = file;
        }

        protected override void Write(RecordObject record)
        {
            var file = record.GetReferenced(0);

            // The path is the first value of referenced record 0, converted for the context's
            // host.
            var filePath = Selmerel.Core.FilePath.ToServer(Context?.Host, file?.GetValue(0)?.ToString());
            var allParams = file is null ? null : ArrayExtensionMethods.ToDelimitedString(file.GetValues());
            if (string.IsNullOrWhiteSpace(filePath))
                throw new TransferException($"{File.Name}: File path value is either not mapped or null value is mapped to file path.");

            // This must run before CurrentWriter is used, since it creates or replaces that
            // writer.
            CheckCurrentFile(file, filePath, allParams);

            var recData = record.GetReferenced(1);

            // Row data that is not already a RecordObject is fetched or created through the
            // context cache.
            var rec = recData as RecordObject ?? Context.GetFromCacheOrCreate(recData);
            
            // Delimited writer does not use Meta, but it is required for Delimited ClassWriter
            // using object of generic type RecordObject, otherwise, it does not work
            rec.Meta = File.Layout;

            CurrentWriter.Process(rec);
        }

        private void CheckCurrentFile(IDataObject file, string filePath, string allParams)
        {
            lock (_Locker)
            {
                // Switching depends on the whole parameter string, not on the path alone. For
                // example, the same path with a different second parameter value still starts a
                // new writer.
                if (CurrentFilePath != null && JaldaLinContext.Comparers.CaseInsensitiveComparer
                    .Compare(currentAllParams, allParams) == 0) return;
                
                var options = new MultiFileOption
                {
                    IsFirstFile = CurrentFilePath == null || CurrentFilePath == filePath,
                    paramValues = file
                };

                // The previous writer is closed before it is replaced, so its file is finished
                // first.
                CurrentWriter?.Close();

                CurrentFilePath = filePath;
                currentAllParams = allParams;
                
                CurrentWriter = File.CreateWriterForNewFile(filePath, Context, options);
                CurrentWriter.UnhandledException += (sender, args) => RaiseUnhandledException(args);
                CurrentWriter.Initialize();
            }
        }

        protected override void OnClose()
        {
            CurrentWriter?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            CurrentWriter?.Close();
            base.OnTerminate();
        }

        public override void Open()
        {
            _IsOpen = true;
        }

        private void OnWriterUnhandledException(object sender, UnhandledErrorEventArgs args)
        {
            RaiseUnhandledException(args);
        }
    }
}
