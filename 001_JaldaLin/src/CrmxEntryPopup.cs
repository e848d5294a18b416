/*
 * An EntryPopup with no members of its own, marked with two navigation interfaces.
 */
namespace JaldaLin;

public class CrmxEntryPopup : EntryPopup, INavigationForegroundRequiredElement, INavigationOnlineRequiredElement
{
}
