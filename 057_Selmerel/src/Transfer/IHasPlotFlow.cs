/*
 * Carries a settable plot path string.
 */
namespace Selmerel.Transfer
{
    public interface IHasPlotFlow
    {
        string PlotPath { get; set; }
    }
}
