namespace Selmerel.Localization
{
    /// <summary>
    /// Base of every localized entry that is looked up by name in a LocList.
    /// </summary>
    public class LocNamedBase : ILocNamed
    {
        public string Name { get; set; }
    }
}
