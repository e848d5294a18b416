namespace Selmerel.Core;

/// <summary>
/// Holds the properties for a regression tester job .
/// </summary>
public class RegressionJobInfo :INamed
{
    /// <summary>
    /// Name is not set by this constructor and stays null until it is assigned.
    /// </summary>
    public RegressionJobInfo(ServerJobType jobType, string jobTitle, string jobFilePath, bool jobIsPreview,
        long processId)
    {
        JobType = jobType;
        JobTitle = jobTitle;
        JobFilePath = jobFilePath;
        JobIsPreview = jobIsPreview;
        ProcessId = processId;
    }

    /// <summary>
    /// Gets or sets the job type.
    /// </summary>
    public ServerJobType JobType { get; set; }

    /// <summary>
    /// Gets or sets the job title.
    /// </summary>
    public string JobTitle { get; set; }

    /// <summary>
    /// Gets or sets the file path.
    /// </summary>
    public string JobFilePath { get; set; }
    /// <summary>
    /// Gets or sets whether the job is preview or not.
    /// </summary>
    public bool JobIsPreview { get; set; }

    /// <summary>
    /// Gets or sets the scheduled job process id.
    /// </summary>
    public long ProcessId { get; set; }


    public string Name { get; set; }
}
