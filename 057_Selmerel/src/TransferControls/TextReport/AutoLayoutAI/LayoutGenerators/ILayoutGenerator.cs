/*
 * Contract with a single parameterless Generate step that returns nothing.
 */
namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators
{
    public interface ILayoutGenerator
    {
        void Generate();
    }
}
