/*
 * Abstract page base that combines SelmerelPage with the INavigationOnlineRequiredElement
 * interface and adds no behaviour.
 */
namespace JaldaLin;

public abstract class BaseLightsDetailsPage : SelmerelPage, INavigationOnlineRequiredElement
{
    protected BaseLightsDetailsPage()
    {
    }
}
