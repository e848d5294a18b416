namespace Selmerel.Localization
{
    /// <summary>
    /// A LocList of named objects; the sections built from fields (messages, controls, commands)
    /// derive from it.
    /// </summary>
    public class LocNamedObjectList<T> : LocList<T> where T : LocNamedBase
    {
    }
}
