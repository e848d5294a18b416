/*
 * Lets callers delete stored uuids and set a delay time.
 */
namespace JaldaLin
{
    public interface IBridgeLightObserver
    {
        void DeleteUuids();
        void SetDelay(int time);
    }

}
