/*
 * Runs the file system source as a set transformation. For each task it takes the directory from
 * the first value of the mapped input record and lists it with a FileSystemReader. Each output
 * record is then paired with that input record in an outbound object obtained from the context by
 * meta.
 */
using Selmerel.Core;
using Selmerel.Localization;

using System.IO;

namespace Selmerel.Transfer.Dataflow
{
    internal class FileSystemSetProcessor : ReaderSetProcessorBase
    {
        private bool showDirectories;

        public FileSystemSetProcessor(DataflowRuntimeContext context, DataflowItemDataSourceFileSystem fileSystem, bool showDirectories) : base(context, fileSystem)
        {
            this.showDirectories = showDirectories;
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            var referencedObject = task.Mapped.GetReferenced(0);

            // An input record with no elements has no value to read as a directory, so the task
            // fails before any listing starts.
            if (referencedObject.Meta.Elements.Count == 0)
            {
                throw new ReaderException("Directory path object has no elements.");
            }

            var directory = (string)referencedObject.GetValue(0);

            if (string.IsNullOrEmpty(directory))
            {
                throw new ReaderException(Localizable.Messages.DirectoryIsNull.Text);
            }

            var reader = new FileSystemReader(Context, (DataflowItemDataSourceFileSystem)ItemData, directory, showDirectories);

            return reader;
        }

        protected override RecordObject BuildOutput(IDataflowTask task, RecordObject obj)
        {
            var meta = ItemData.OutboundMeta;
            var result = Context.GetFromCacheOrCreate(meta);
            // The record is retyped as the outbound meta's output part at index 1, and the input
            // record is placed at index 0.
            obj.Meta = ItemData.OutboundMeta.GetReferencedAt(1);
            result.SetReferenced(obj, 1);
            result.SetReferenced(task.Mapped.GetReferenced(0), 0);

            return result;
        }
    }
}
