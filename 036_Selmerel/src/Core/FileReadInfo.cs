/*
 * Read options for one file, with the path fixed at construction and the delimiters, qualifier,
 * worksheet and start address set afterward.
 */
namespace Selmerel.Core
{
	public class FileReadInfo
	{
		public FileReadInfo(string filePath)
		{
			this.FilePath = filePath;
		}

		public string FilePath { get; }
		public string FieldDelimiter { get; set; }
		public string RecordDelimiter { get; set; }
		public char TextQualifier { get; set; }
		public string Worksheet { get; set; }
		public string StartAddress { get; set; }
	}
}
