namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A control or form that ControlSkinner may restyle; AllowSkinning false keeps it as it is.
    /// </summary>
    public interface ISkinnable
    {
        bool AllowSkinning { get; }
    }
}
