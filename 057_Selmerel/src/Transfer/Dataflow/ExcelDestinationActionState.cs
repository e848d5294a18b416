/*
 * Settings for an Excel file destination: target file, worksheet, start address and flags, with
 * headers on by default and append and multiple files off.
 */
namespace Selmerel.Transfer.Dataflow
{
    public class ExcelDestinationActionState
    {
        public string FilePath { get; set; } = string.Empty;

        public bool FirstRowContainsHeaders { get; set; } = true;

        public string Worksheet { get; set; } = string.Empty;

        public string StartAddress { get; set; } = string.Empty;

        public bool Append { get; set; } = false;

        public bool WriteToMultipleFiles { get; set; } = false;
    }
}
