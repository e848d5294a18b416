using Selmerel.DataTransfer;

namespace Selmerel.Core;

/// <summary>
/// Profile and quality state stored as XML inside the artifact row.
/// </summary>
[Serializable]
public class ProfileQualityInfo
{
    /// <summary>
    /// Dataflow Path that has generated Data Profile
    /// </summary>
    public string FlowPath { get; set; }

    /// <summary>
    /// "Path of generated Data Profile File"
    /// </summary>
    public string ProfilePath { get; set; }

    /// <summary>
    /// This is the ID of Profile job stats in scheduled job table.
    /// </summary>
    public long JobInfoId { get; set; } = -1; // -1 denotes not specified, DF never creates -1 in this field.

    /// <summary>
    /// Starts as an empty list, so it is not null on construction.
    /// </summary>
    public List<long> ScheduledJobId { get; set; } = [];

    public string QualityPath { get; set; }

    /// <summary>
    /// This is the Quality information derived directly from profile statistics
    /// </summary>
    public DataQualityInformationDTO DataQualityInformation { get; set; } = new DataQualityInformationDTO();

    /// <summary>
    /// Configured Quality Rules
    /// </summary>
    public string DataQualityRuleList { get; set; } = string.Empty;

    /// <summary>
    /// Date and time when this profile information was calculated. This can be used to determine if the information is stale.
    /// </summary>
    public DateTime? LastRunDtTm { get; set; }

    /// <summary>
    /// Indicates the type of job used to calculate the artifact's profile information
    /// </summary>
    public ProfileAndQualityJobType JobType { get; set; } = ProfileAndQualityJobType.Unknown;
}
