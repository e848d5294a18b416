using System.ComponentModel.DataAnnotations;

namespace Selmerel.DataTransfer;

/// <summary>
/// Represents the data required to fetch resource catalog artifact schedules.
/// </summary>
public class GetArtifactSchedulesParametersDTO
{
    /// <summary>
    /// Gets or sets the pagination parameters for the request.
    /// </summary>
    public ArtifactSchedulesPaginationParams Pagination { get; set; }

    /// <summary>
    /// Gets or sets the filtering parameters for the request.
    /// </summary>
    public ArtifactSchedulesFilteringParams Filters { get; set; }

    /// <summary>
    /// Gets or sets the search text for filtering schedules.
    /// </summary>
    public string SearchText { get; set; }
}

/// <summary>
/// Represents pagination parameters for fetching resource catalog artifact schedules.
/// </summary>
public class ArtifactSchedulesPaginationParams
{
    /// <summary>
    /// Gets or sets the page number for pagination.
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    /// Gets or sets the limit of results per page.
    /// </summary>
    public int Limit { get; set; }
}

/// <summary>
/// Represents filtering parameters for fetching resource catalog artifact schedules.
/// </summary>
public class ArtifactSchedulesFilteringParams
{
    /// <summary>
    /// Gets or sets the frequency of the schedule.
    /// </summary>
    public string Frequency { get; set; }

    /// <summary>
    /// Gets or sets the status of the schedule.
    /// </summary>
    public string Status { get; set; }
}
