namespace Selmerel.Core;

/// <summary>
/// Represents the properties used to queue a regression job.
/// </summary>
public class RegressionJobProperties
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RegressionJobProperties"/> class.
    /// </summary>
    /// <param name="regressionProperties">The properties selected by the user in the regression tester.</param>
    /// <param name="regressionType">The type of the regression.</param>
    /// <param name="filePaths">The file paths of the selected files in a module.</param>
    public RegressionJobProperties(RegressionProperties regressionProperties, RegressionType regressionType,
        IEnumerable<string> filePaths)
    {
        RegressionProperties = regressionProperties;
        RegressionType = regressionType;
        FilePaths = filePaths;
    }

    /// <summary>
    /// Parameterless constructor leaves every property at its default, so FilePaths and
    /// RegressionProperties are null until set.
    /// </summary>
    public RegressionJobProperties()
    {
    }

    /// <summary>
    /// Gets or sets the properties used to perform regression.
    /// </summary>
    public RegressionProperties RegressionProperties { get; set; }

    /// <summary>
    /// Gets or sets the type of the regression (preview/run).
    /// </summary>
    public RegressionType RegressionType { get; set; }

    /// <summary>
    /// Gets or sets the file path or project path of the selected module file.
    /// </summary>
    public IEnumerable<string> FilePaths { get; set; }
}
