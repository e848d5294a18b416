/*
 * A color editor sheet that can save its edits.
 */
namespace JaldaLin
{
    public interface IColorEditorSheet
    {
        void Save();
    }
}
