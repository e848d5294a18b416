/*
 * Holds an export setting's name, output file path and output type.
 */
namespace Selmerel.Transfer
{
	public class UdExportContext
	{
        public string SettingName { get; set; }
        public string OutputFilePath { get; set; }
        public UdExportOutputType OutputType { get; set; }
    }
}
