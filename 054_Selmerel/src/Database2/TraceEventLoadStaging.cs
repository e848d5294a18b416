using Selmerel.Core;

namespace Selmerel.Database2
{
	/// <summary>
	/// Trace events of a staged bulk load; callers cast them to TraceEvent, so each member carries
	/// the value of the TraceEvent it is written as.
	/// </summary>
	public enum TraceEventLoadStaging
	{
		S3MoveFileInterim = TraceEvent.Load,
		AzureMoveFileInterim = TraceEvent.Load
	}
}
