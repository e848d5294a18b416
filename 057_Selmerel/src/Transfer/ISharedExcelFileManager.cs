using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface for shared Excel file manager.
    /// </summary>
    public interface ISharedExcelFileManager : IProcessor
    {
        /// <summary>
        /// When loadExisting is false, the workbook is not loaded from an existing file at that
        /// path.
        /// </summary>
        SharedExcelFile Get(string filePath, IFileContext context, bool loadExisting = false);
    }
}
