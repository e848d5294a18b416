/*
 * Refresh and Restore operations; IPropertyEditorHelper holds its UiElement as this type.
 */
namespace Selmerel.Transfer
{
    public interface IRefreshable
    {
        void Refresh();
        void Restore();
    }
}
