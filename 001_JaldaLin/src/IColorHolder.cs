/*
 * Holds an optional selected color and can scroll to the selector.
 */
namespace JaldaLin
{
    public interface IColorHolder
    {
        TrueColor? SelectedColor { get; }
        bool CanUpdateColor();
        void UpdateColor();
        Task ScrollToColorSelector();
    }
}
