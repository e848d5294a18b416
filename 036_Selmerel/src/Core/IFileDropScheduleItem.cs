
/*
 * A scheduled, verifiable job for one dropped file, with its path, completion flag, error info and
 * submission id.
 */
namespace Selmerel.Core
{
	public interface IFileDropScheduleItem : IScheduledJob, IVerifiable
	{
		string DroppedFilePath { get; }
		bool IsFileDropComplete { get; }
		ErrorInfo ErrorInfo { get; set; }
		long SubmissionId { get; }
	}
}
