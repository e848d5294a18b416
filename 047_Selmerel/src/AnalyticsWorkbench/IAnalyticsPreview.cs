/*
 * Declares one parameterless preview operation for analytics workbench components.
 */
namespace Selmerel.AnalyticsWorkbench
{
    public interface IAnalyticsPreview
    {
        void Preview();
    }
}
