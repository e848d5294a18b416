/*
 * Flag values for server components. Each value is a single bit, so components combine with
 * bitwise or, and Description attributes supply display names. ServerComponents offers two preset
 * combinations, Inproc and Service, built anew on every get.
 */
using System;
using System.ComponentModel;

namespace Selmerel.Core
{
	/// <summary>
	/// CAUTUION: Any rearrangement of the ServerComponentTypes will result
	/// in rearangement of corresponding selection bitmaps used throughout
	/// the code which basically compromizes the integrity of the selections.
	/// So take extreme care when incrementing new components.
	/// </summary>
	[Flags]
	public enum ServerComponentTypes
	{
		[Description("Pipeline Job Manager")]
		JobManager				= 1,
		[Description("Scheduled Job Manager")]
		ScheduledJobManager		= 2,
		/// <summary>
		/// Scheduler and DbAgent have no Description attribute, unlike the other members.
		/// </summary>
		Scheduler				= 4,
		[Description("File Drop Listener")]
		FileDropListener		= 16,
		[Description("Dropped File Processor")]
		DroppedFileProcessor	= 32,
		[Description("Request Processor")]
		RequestProcessor		= 64,
		[Description("Server Health Monitor")]
		ServerHealthMonitor		= 128,
		[Description("Failover Processor")]
		FailoverProcessor		= 256,
		[Description("Config UI Support")]
		ConfigUiSupport			= 512,
		[Description("Inproc Job Manager")]
		InProcJobManager		= 1024,
		[Description("Preview Job Manager")]
		PreviewJobManager       = 2048,
		DbAgent                 = 4096,
		[Description("Virtual Data Model")]
		VirtualDataModel        = 8192,
		[Description("Authorization Module")]
		Authorization	        = 16384,
	}

	public static class ServerComponents
	{
		/// <summary>
		/// Inproc is 1024 | 2048 = 3072. It shares only PreviewJobManager with Service, so Inproc
		/// &amp; Service equals PreviewJobManager.
		/// </summary>
		public static ServerComponentTypes Inproc
		{
			get
			{
				return ServerComponentTypes.InProcJobManager |
					   ServerComponentTypes.PreviewJobManager;
			}
		}

		/// <summary>
		/// Service holds every member except InProcJobManager; the values add up to 31735.
		/// </summary>
		public static ServerComponentTypes Service
		{
			get
			{
				return  ServerComponentTypes.JobManager |
						ServerComponentTypes.ScheduledJobManager |
						ServerComponentTypes.Scheduler |
						ServerComponentTypes.FileDropListener |
						ServerComponentTypes.DroppedFileProcessor |
						ServerComponentTypes.RequestProcessor |
						ServerComponentTypes.ServerHealthMonitor |
						ServerComponentTypes.FailoverProcessor |
						ServerComponentTypes.ConfigUiSupport |
						ServerComponentTypes.PreviewJobManager |
				        ServerComponentTypes.DbAgent |
                        ServerComponentTypes.VirtualDataModel |
				        ServerComponentTypes.Authorization;
            }
		}
	}
}
