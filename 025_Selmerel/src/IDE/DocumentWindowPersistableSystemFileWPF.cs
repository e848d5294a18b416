/*
 * A persistable window for a fixed system file. On Initializing it builds the path from
 * SystemFilePath, or from the init directory when that is empty, plus SystemFileName. It opens the
 * file when it exists; when the file is missing or the open fails, it starts from CreateNewObject.
 * It then marks the instance clean. The empty MruTag keeps these files out of the MRU list.
 */
using Selmerel.Core;

namespace Selmerel.IDE
{
    public class DocumentWindowPersistableSystemFileWPF : DocumentWindowPersistableBaseWPF
    {
        public DocumentWindowPersistableSystemFileWPF(IDocumentWindow holder)
            : base(holder)
        {
            MruTag = string.Empty;
        }

        protected virtual string SystemFilePath => string.Empty;

        public override void Initializing()
        {
            base.Initializing();

            FilePath = BuildFilePath();

            if (Selmerel.Core.FilePath.FileExists(FilePath, null))
            {
                if (!Open(FilePath))
                    CurrentInstance = CreateNewObject();
            }
            else
            {
                CurrentInstance = CreateNewObject();
            }

            GetPersister().ResetDirtyFlag(CurrentInstance);
        }

        private string BuildFilePath()
        {
            string directory = SystemFilePath;
            if (string.IsNullOrEmpty(directory))
                directory = Common.GetInitDirectory();

            directory = Selmerel.Core.FilePath.Combine(directory, SystemFileName);

            return directory;
        }

        protected virtual string SystemFileName => null;

        protected virtual IPersistable CreateNewObject() => null;
    }
}
