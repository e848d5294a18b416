/*
 * The contract for a paged editor: current page, boundary checks, back and next steps, index
 * jumps, display.
 */
namespace Selmerel.Transfer.Wizards;

public interface IEditor
{
    IEditorPage CurrentPage { get; }

    bool IsFirstPage { get; }
    
    bool IsLastPage { get; }

    bool Back();

    bool Next();

    int GoToIndex(int index);

    void Show();
}
