/*
 * Contract for an action with display text that works on a file path.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public interface IFileAction
    {
        string Text { get; }

        void Perform(FilePath filePath);
    }
}
