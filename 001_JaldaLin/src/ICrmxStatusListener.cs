/*
 * Notified of an info response, along with whether something changed.
 */
namespace JaldaLin
{
    public interface ICrmxStatusListener
    {
        void OnInfoResponse_127(bool changed);
    }
}
