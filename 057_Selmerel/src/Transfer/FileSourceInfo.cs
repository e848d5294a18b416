/*
 * Describes an import file source: its path, its text encoding name (UTF-8 by default), and which
 * file types can be read.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class FileSourceInfo
{
    public FilePath FilePath { get; set; }

    /// <summary>
    /// Accepts the same six types the import builder reads, and returns false for any other type.
    /// </summary>
    public bool IsSupportedFile(string file)
    {
        return file.GetFileType() switch
        {
            FileType.Csv => true,
            FileType.Selmerel_Delimited => true,
            FileType.Xlsx => true,
            FileType.Xls => true,
            FileType.Parquet => true,
            FileType.Avro => true,
            _ =>false
        };
    }

    public string Encoding { get; set; } = System.Text.Encoding.UTF8.WebName;
}
