/*
 * Refresh contracts for a sidebar view and its container.
 */
namespace JaldaLin
{
    public interface ISidebarView
    {
        void Refresh();
    }
    
    public interface ISidebarContainer
    {
        void RefreshViews();
    }
}
