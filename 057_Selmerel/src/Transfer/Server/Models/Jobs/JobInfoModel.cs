namespace Selmerel.Transfer.Server.Models.Jobs;

/// <summary>
/// The columns of the JobInfo table that the job queue reads and sets.
/// </summary>
public class JobInfoModel
{
	public const string IdProperty       = nameof(Id);
	public const string StatusProperty   = nameof(Status);
	public const string PriorityProperty = nameof(Priority);

	public long   Id       { get; set; }
	public string Status   { get; set; }
	public int    Priority { get; set; }
}
