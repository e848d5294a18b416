/*
 * Settings for reading a spreadsheet source: file, worksheet, start address, header rows,
 * blank-row count, column matching, dynamic layout options and string handling. Headers default to
 * the first row spanning one row, with exact column matching.
 */
namespace Selmerel.Transfer;

public class ExcelSourceActionState
{
    public string FilePath { get; set; } = string.Empty;

    public bool FirstRowContainsHeaders { get; set; } = true;

    public int ConsecutiveBlankRowsToIndicateEndOfFile { get; set; } = 1;

    public string Worksheet { get; set; } = string.Empty;

    public string StartAddress { get; set; } = string.Empty;

    public DynamicLayoutOptionsState DynamicLayoutOptions { get; set; } = new();

    public int HeaderSpansOverRows { get; set; } = 1;

    public string ColumnMatchType { get; set; } = "ExactMatch";

    public bool MakeAllFieldsAsStringInBuildLayout { get; set; }

    public bool IsDynamicLayout { get; set; }

    public bool TreatEmptyStringAsNull { get; set; }

    public bool TrimStrings { get; set; }
}
