using Selmerel.Versioning;

namespace Selmerel.Transfer;

/// <summary>
/// Describes one project file as returned by dependency and tree listings.
/// </summary>
public class ProjectItemInfo
{
    /// <summary>
    /// Project item in the project tree.
    /// </summary>
    public ProjectItemFile ProjectItem
    {
        get;
        set;
    }

    /// <summary>
    /// Relative path to the project item.
    /// </summary>
    public string RelativePath
    {
        get;
        set;
    }

    /// <summary>
    /// Full file path
    /// </summary>
    public string AbsolutePath
    {
        get;
        set;
    }

    /// <summary>
    /// Holds the loaded document only when content was requested; otherwise null.
    /// </summary>
    public object Contents
    {
        get;
        set;
    }

    public ProjectErrorInfo ErrorInfo
    {
        get;
        set;
    }

    public bool InProject
    {
        get; 
        set;
    }
}
