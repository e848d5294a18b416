using System;


namespace Selmerel.Core
{
	[Serializable]
	public class PublishingProperties
	{
		/// <summary>
		/// Cache policy
		/// </summary>
		public PipelineCachePolicy CachePolicy { get; set; } = new PipelineCachePolicy();

		/// <summary>
		/// Max concurrent pipelines.
		/// </summary>
		public int MaxConcurrentPipelines { get; set; } = 100;

		/// <summary>
		/// File upload settings
		/// </summary>
		public PublishingFileUploadSettings FileUploadSettings { get; set; } = new PublishingFileUploadSettings();

		/// <summary>
		/// True if the agent is allowed to process request rather than the server
		/// </summary>
		public bool AllowAgentToProcessRequest { get; set; } 

		/// <summary>
		/// Log and trace Settings
		/// </summary>
		public PublishingLogAndTraceSettings LogAndTraceSettings { get; set; } = new PublishingLogAndTraceSettings();

		/// <summary>
		/// Agent properties.
		/// </summary>
		public AgentProperties AgentProperties { get; set; } = new AgentProperties();

		/// <summary>
		/// Developer portal URL for this Publishing server.
		/// </summary>
		public string DeveloperPortalUrl { get; set; }
	}
}
