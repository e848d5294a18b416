/*
 * Directory-path parameter created by ParameterInfoFilePath for distinct values; IsConsolidated
 * changes how file paths are rebuilt.
 */
namespace Selmerel.Transfer;

public class ParameterInfoDirectoryPath : ParameterInfoSingleValue
{
    public ParameterInfoDirectoryPath()
    {
        DataType = Selmerel.Core.DataType.FilePath;
    }

    public bool IsWebPath { get; set; }

    public bool IsConsolidated { get; set; }
}
