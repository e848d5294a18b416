/*
 * Carries one progress report. Percents holds a fraction: received bytes over total bytes.
 */
namespace JaldaLin
{
    public class PlayerDownloadProgress
    {
        public float Percents;
    }
}
