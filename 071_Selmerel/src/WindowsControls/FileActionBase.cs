/*
 * Base for file actions: keeps the IFileContext given at construction and leaves the display text
 * and the action on a FilePath to subclasses.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public abstract class FileActionBase : IFileAction
    {
        public readonly IFileContext Context;

        public FileActionBase(IFileContext context)
        {
            Context = context;
        }

        public abstract string Text { get; }

        public abstract void Perform(FilePath filePath);
    }
}
