using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// File task kinds; EnumDescription supplies the display text.
    /// </summary>
    public enum FileTaskType
    {
        /// <summary>
        /// Copy a file to a specified path. The target path can be the same as source path but new target file must have a different name. The source file(s) remain unchanged.
        /// </summary>
        [EnumDescription("File Copy")]
        FileCopy,

        /// <summary>
        /// Move the file(s) of the specified source path to the specified target paths. Source files are no longer found in their original location.
        /// </summary>
        [EnumDescription("File Move")]
        FileMove,

        /// <summary>
        /// Rename the file(s) in the source path. The source file(s) can then be moved or copied to a target directory.
        /// </summary>
        [EnumDescription("File Rename")]
        FileRename,

        /// <summary>
        /// Delete the file(s) in the specified source path.
        /// </summary>
        [EnumDescription("File Delete")]
        FileDelete,

        /// <summary>
        /// Move a directory, including all its files and subdirectories, from the source path to the target path.
        /// </summary>
        [EnumDescription("Directory Move")]
        DirectoryMove,

        /// <summary>
        /// Delete a directory including all its files and subdirectories in the specified source path.
        /// </summary>
        [EnumDescription("Directory Delete")]
        DirectoryDelete,

        /// <summary>
        /// Delete all the files and the subdirectories in the specified source path.
        /// </summary>
        [EnumDescription("Directory Content Delete")]
        DirectoryContentDelete,
        CopyDirectory,
    }
}
