/*
 * A file polling schedule that watches one directory through a filter, can include subdirectories,
 * and records its creator and file context.
 */
namespace Selmerel.Core
{
	public interface IFileDropSchedule : IFilePollingSchedule
	{
		string DirectoryToWatch { get; }
		string Filter { get; }
		bool IncludeSubdirectories { get; }
		bool WatchSubmission { get; }
		string CreatedBy { get; set; }
		IFileContext FileContext { get; set; }
	}
}
