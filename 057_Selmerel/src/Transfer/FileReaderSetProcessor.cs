/*
 * Creates a file reader for each task from the first referenced record of the mapped input. That
 * record carries either inline text, which is written to a temporary .txt file, or a path, which
 * is converted to a server path. The item data then validates the chosen path and passes it to the
 * reader factory. For plain source files built from inline text, the reader options mark the
 * temporary file for deletion once reading ends.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class FileReaderSetProcessor : ReaderSetProcessorBase
    {
        public FileReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataWithLayout itemData) : base(context, itemData)
        {
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            // The Ud arm is tested first because a Ud item is also a source-file item and would
            // otherwise match the second arm. Item data of any other type yields no reader.
            return ItemData switch
            {
                DataflowItemDataUd file => CreateUdReader(task, file),
                DataflowItemDataSourceFile file => CreateSourceFileReader(task, file),
                _ => null
            };
        }

        private IReader CreateUdReader(IDataflowTask task, DataflowItemDataUd file)
        {
            var (filePath, isTextFile) = GetFilePath(task, file);

            var filePathFromUd = file.GetValidPath(filePath);
            file.FilePath = file.GetValidPath(filePathFromUd);
            // A Ud item also takes its worksheet from the mapped record, and a missing value sets
            // it to null.
            file.Worksheet = (string?)task.Mapped.GetReferenced(0).GetValue(file.WorkSheetElementName);
            
            var reader = ReaderFactory.CreateFileReader(file, file.FilePath , Context);            
            return reader;
        }        

        private IReader CreateSourceFileReader(IDataflowTask task, DataflowItemDataSourceFile file)
        {
            var (filePath, isTextFile) = GetFilePath(task, file);
            
            var validPath = file.GetValidPath(filePath);
            
            var reader = ReaderFactory.CreateFileReader(file, validPath, Context);

            // Case for when input is referenced as string; a mapped file path is never deleted
            if (reader is FileReaderBase)
            {
                var options = (FileReaderOptions)file.Layout.ReaderOptions;
                // True only when the input arrived as inline text, so the temporary file is
                // deleted and a mapped path is left in place.
                options.DeleteFileWhenDone = isTextFile;
            }

            return reader;
        }

        private (string path, bool isTextfile) GetFilePath(IDataflowTask task, DataflowItemDataSourceFile file)
        {
            var text = GetMappedText(task, file);

            // Missing or whitespace-only text falls back to the mapped path. Otherwise, text such
            // as "a,b" is written to a new temp file, and that file is returned with true.
            if (string.IsNullOrWhiteSpace(text))
            {
                var path = GetMappedPath(task, file);
                return (path, false)!;
            }
            else
            {
                var path = TempFileManager.GetTempFileName("Temp", ".txt");
                File.WriteAllText(path, text);
                return (path, true)!;
            }
        }

        private string GetMappedPath(IDataflowTask task, DataflowItemDataSourceFile file)
        {
            var layout = file.Layout;
            if (layout is FileLayout fileLayout)
            {
                var readerOptions = fileLayout.ReaderOptions;
                // Parallel reading is switched off on the layout whenever a mapped path is used.
                readerOptions.UseParallelReader = false;
            }

            var path = (string?)task.Mapped.GetReferenced(0).GetValue(file.PathName);
            return FilePath.ToServer(Context.Host, path);
        }

        private string GetMappedText(IDataflowTask task, DataflowItemDataSourceFile file)
        {
            return (string?)task.Mapped.GetReferenced(0).GetValue(file.TextFieldName);
        }
    }
}
