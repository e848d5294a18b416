namespace Selmerel.Visualization;

/// <summary>
/// Indicates the given plot requires a minimum number of fields of data.
/// </summary>
internal interface INeedsMinimumFields
{
    /// <summary>
    /// The minimum number of fields required for the given plot.
    /// </summary>
    public int MinimumRequiredFields { get; set; }

    /// <summary>
    /// The message to display to the user when the given data source do not meet the requirements.
    /// </summary>
    public string MinimumRequiredFieldsMessage { get; set; }
}
