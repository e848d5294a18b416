using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Layout and records of file-system entries: one record per file or folder, with its name,
    /// location, size, times and attributes.
    /// </summary>
    internal static class FileInfoProcessor
    {
        private static readonly RecordLayout RecordMeta = BuildLayout();

        /// <summary>A new copy of the file-entry layout, so each step can own and rename it.</summary>
        public static BaseLayout Layout => BuildLayout();

        /// <summary>Builds the record of one entry; the values follow the layout's field order.</summary>
        public static RecordObject CreateRecord(FSItem item)
        {
            if (item == null)
                return null;

            return new RecordObject(RecordMeta, new object[]
            {
                item.Name,
                item.Extension,
                item.Directory,
                item.FullName,
                item.IsDirectory ? 0L : item.Length,
                item.CreationTime,
                item.LastWriteTime,
                item.LastAccessTime,
                item.IsDirectory,
                item.IsReadOnly,
                item.IsHidden,
                item.IsSystem,
            });
        }

        private static RecordLayout BuildLayout()
        {
            var layout = new RecordLayout();
            layout.AddField("Name", DataType.String);
            layout.AddField("Extension", DataType.String);
            layout.AddField("Directory", DataType.String);
            layout.AddField("FullName", DataType.String);
            layout.AddField("Length", DataType.Integer);
            layout.AddField("CreationTime", DataType.Date);
            layout.AddField("LastWriteTime", DataType.Date);
            layout.AddField("LastAccessTime", DataType.Date);
            layout.AddField("IsDirectory", DataType.Boolean);
            layout.AddField("IsReadOnly", DataType.Boolean);
            layout.AddField("IsHidden", DataType.Boolean);
            layout.AddField("IsSystem", DataType.Boolean);
            return layout;
        }
    }
}
