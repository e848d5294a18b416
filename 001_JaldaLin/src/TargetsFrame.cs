/*
 * View contracts for the targets screens: appear and disappear hooks with a reload, update process
 * types, arrange mode with removal of selected targets, and adding or removing grid pages.
 */
namespace JaldaLin
{
    public interface ITargetsView
    {
        void OnAppeared();
        void OnDisappearing();

        void ReloadData();
    }

    public enum UpdateType
    {
        NormalProcess,
        NewProcessWithVisualFeedback,
        NewProcessWithoutVisualFeedback
    }

    public interface IUpdatePage2Content
    {
        void Refresh();
    }

    public interface ITargetsAdminView
    {
        bool ArrangeMode { get; }
        void StartArrangeMode();
        void EndArrangeMode();
        void RemoveSelectedTargets();
    }

    public interface ITargetsGridView
    {
        bool WaitNewItemsPosition { get; set; }
        void AddEmptyPage(bool next);
        void RemoveCurrentPage();
    }
}
