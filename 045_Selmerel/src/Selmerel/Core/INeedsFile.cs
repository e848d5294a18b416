/*
 * Marks a component that works on a file, giving the file's temporary path and its extension.
 */
namespace Selmerel.Core
{
    public interface INeedsFile
    {
        string TempFilePath { get; set; }

        string FileExtension { get; set; }
    }
}
