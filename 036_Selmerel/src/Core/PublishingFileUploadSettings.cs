/*
 * Serializable upload and download settings for publishing; FileExirationHours and
 * FilePurgeFrequencyMinutes both default to 10.
 */
namespace Selmerel.Core
{
	[Serializable]
	public class PublishingFileUploadSettings
	{
		public bool EnableDownload { get; set; }
		public bool EnableUpload { get; set; }
		public string FileUploadDirectory { get; set; }
		public int FileExirationHours { get; set; } = 10;

		public int FilePurgeFrequencyMinutes { get; set; } = 10;
	}
}
