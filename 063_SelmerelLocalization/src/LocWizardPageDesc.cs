namespace Selmerel.Localization
{
    /// <summary>
    /// Localized title, tooltip, image and width of one wizard page; Name is the page type's full name.
    /// </summary>
    public class LocWizardPageDesc : LocNamedBase
    {
        public string Title { get; set; }
        public string Tooltip { get; set; }
        public string ImageName { get; set; }
        public int Width { get; set; }
    }
}
