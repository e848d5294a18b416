/*
 * Contract for list editors: add, remove, save, and test for no current item.
 */
namespace Selmerel.ServerManager;

public interface IListEditorControl
{
    bool IsCurrentItemNull { get; }
    void AddItem();
    void RemoveItem();
    void SaveItem();
}
