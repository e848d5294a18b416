/*
 * Contract for items that can be collapsed and expanded.
 */
namespace Selmerel.WindowsControls
{
    public interface ICollapsible
    {
        void Collapse();
        void Expand();
    }
}
