/*
 * Spreadsheet workbook: worksheets by name or index, a list of names, an existence check, and
 * saving to a stream in a given FileType.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IExcelFile
    {
        IExcelWorksheet GetWorksheet(string name);

        IExcelWorksheet GetWorksheet(int index);

        bool DoesWorkSheetExist(string name);

        List<string> GetWorkSheetNames();

        void Save(Stream stream, FileType fileType);
    }
}
