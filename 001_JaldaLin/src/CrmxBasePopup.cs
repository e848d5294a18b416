/*
 * Adds no members; it only joins BasePopup with the foreground-required and online-required
 * navigation interfaces.
 */
namespace JaldaLin;

public class CrmxBasePopup : BasePopup, INavigationForegroundRequiredElement, INavigationOnlineRequiredElement
{
}
