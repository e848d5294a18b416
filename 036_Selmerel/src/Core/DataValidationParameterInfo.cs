namespace Selmerel.Core;

/// <summary>
/// Represents the properties selected by the user to perform data validation.
/// </summary>
public class DataValidationParameterInfo
{
    /// <summary>
    /// Gets or sets the regression properties selected by the user.
    /// </summary>
    public RegressionProperties RegressionProperties { get; set; }

    /// <summary>
    /// Gets or sets the selected file for preview.
    /// </summary>
    public string FilePath { get; set; }
}
