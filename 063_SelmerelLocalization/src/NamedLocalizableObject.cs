namespace Selmerel.Localization
{
    /// <summary>
    /// A named localized text.
    /// </summary>
    public class NamedLocalizableObject : LocNamedBase
    {
        public string Text { get; set; }
    }
}
