namespace JaldaLin
{
    /// <summary>
    /// Marks a popup whose content scrolls: BasePopup and PopupContainer give its content row all
    /// the remaining height instead of sizing it to the content.
    /// </summary>
    public interface IScrollPopup
    {
    }
}
