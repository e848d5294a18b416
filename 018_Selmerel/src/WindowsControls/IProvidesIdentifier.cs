namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A control that names the item it shows by an identifier.
    /// </summary>
    public interface IProvidesIdentifier
    {
        string Id { get; }
    }
}
