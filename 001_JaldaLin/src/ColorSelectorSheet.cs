/*
 * Names the color selector sheets and a base sheet interface, which IEditableSheet extends with
 * Update and ISortableSheet with sorting.
 */
namespace JaldaLin
{
    public interface IColorSelectorSheet
    {
        void UpdateCurrentColor();
    }

    public enum ColorSelectorSheet
    {
        ColorWheel,
        FavoritesList,
        IndexColorsList,
        HSIEditor,
        FavoriteColorEditor
    }

    public interface IEditableSheet : IColorSelectorSheet
    {
        void Update();
    }
    
    public interface ISortableSheet : IColorSelectorSheet
    {
        bool IsSorted { get; }
        void Sort();
    }
}
