/*
 * Gets one or several file paths from FileBrowserOptions, each in a blocking form and a Task-based
 * asynchronous form.
 */
using System.Threading.Tasks;

namespace Selmerel.DataContracts;
public interface IFileBrowserInvoker
{
    string GetFilePath(FileBrowserOptions options);
    string[] GetFilePaths(FileBrowserOptions defaultOptions);
    Task<string> GetFilePathAsync(FileBrowserOptions options);
    Task<string[]> GetFilePathsAsync(FileBrowserOptions defaultOptions);
}
