/*
 * Serializable logging settings: both log levels default to Info, and PurgeEventLogsAfter defaults
 * to 60.
 */
namespace Selmerel.Core
{
	[Serializable]
	public class PublishingLogAndTraceSettings
	{
		public LoggingLevel RequestValidatorLogs { get; set; } = LoggingLevel.Info;
		public LoggingLevel ProcessorLogs { get; set; } = LoggingLevel.Info;
		
		public int PurgeEventLogsAfter { get; set; } = 60;
	}
}
