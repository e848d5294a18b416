/*
 * Bridge update callbacks for progress, formatting and the final result.
 */
namespace JaldaLin
{
    public interface IBridgeUpdateListener
    {
        void OnProgress(int progress, int size, string info);
        void OnFormatting(int progress);
        void OnFinish(BridgeUpdateResult result);
    }
}
