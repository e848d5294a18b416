using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Provides result of a get joblist operation.
	/// </summary>
	[Serializable]
	public class JobListResponse : Response<JobInfo[]>
	{
		public JobListResponse()
		{
			// Starts as an empty array, so Result is never null for a new response.
			Result = Array.Empty<JobInfo>();
		}

		/// <summary>
		/// Gets or sets the number of records processed.
		/// </summary>
		public int RecordsProcessed { get; set; }
	}
}
