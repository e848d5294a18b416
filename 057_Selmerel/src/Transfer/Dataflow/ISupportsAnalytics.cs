/*
 * Maps a base layout to the DelimitedLayout returned by GetModifiedLayout.
 */
namespace Selmerel.Transfer.Dataflow
{
    public interface ISupportsAnalytics
    {
        DelimitedLayout GetModifiedLayout(BaseLayout layout);
    }
}
