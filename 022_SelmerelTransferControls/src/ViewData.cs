namespace Selmerel.TransferControls
{
    /// <summary>
    /// Which side of the transfer a profile view shows; the name is appended to the view's heading.
    /// </summary>
    public enum ViewData
    {
        Source,
        Destination
    }
}
