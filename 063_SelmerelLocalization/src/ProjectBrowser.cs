namespace Selmerel.Localization
{
    /// <summary>
    /// Texts of the project browser; Localizable.Project returns it.
    /// </summary>
    public class ProjectBrowser
    {
    }
}
