/*
 * Shows a Hint, with optional anchor, or selects a tab by index.
 */
namespace JaldaLin
{
    public interface ISelmerelCorePage
    {
        void ShowHint(Hint hint, object anchor = null);

        void ShowTab(int index);
    }
}
