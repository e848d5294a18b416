/*
 * Gives one place to show, hide, refresh and fetch the two Git dock windows, which are addressed
 * by their string keys. An instance built with listenEvents subscribes to the changes browser's
 * commit event at construction. It re-raises that event as its own OnAfterCommit, with itself as
 * sender, and Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.QueryEditor.Git.Managers
{
    public class GitBrowsersManager : DisposableBase
    {
        private readonly bool _ListenInternalEvents;
        public GitBrowsersManager(bool listenEvents = false)
        {
            _ListenInternalEvents = listenEvents;
            // The changes browser control is fetched at this point, so the subscription is bound
            // to whatever control that dock window holds now.
            if (_ListenInternalEvents) RegisterInternalEvents();
        }

        public event EventHandler OnAfterCommit;

        private void RegisterInternalEvents()
        {
            GetChangesBrowserControl().OnAfterCommit += GitBrowsersManagerOnAfterCommit;
        }

        public void ActivateGitDockWindows()
        {
            DockWindows.Activate("GitBranchesBrowser", true);
            DockWindows.Activate("GitChangesBrowser", true);
        }

        public void HideGitDockWindows()
        {
            DockWindows.Hide("GitChangesBrowser");
            DockWindows.Hide("GitBranchesBrowser");
        }

        /// <summary>
        /// The two refreshes run one after the other: the branches refresh starts only when the
        /// changes refresh has finished.
        /// </summary>
        public async Task RefreshGitDockWindows()
        {
            await RefreshGitChangesControl();
            await RefreshGitBranchesControl();
        }

        public async Task RefreshGitChangesControl()
        {
            await IdeManager.Instance.RefreshGitBrowser("GitChangesBrowser");
        }
        
        public async Task RefreshGitBranchesControl()
        {
            await IdeManager.Instance.RefreshGitBrowser("GitBranchesBrowser");
        }

        public GitChangesBrowserControlWPF GetChangesBrowserControl()
        {
            // This is a direct cast, so if the dock window holds a control of another type it
            // throws InvalidCastException.
            return (GitChangesBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("GitChangesBrowser");
        }

        public GitBranchesBrowserControlWPF GetBranchesBrowserControl()
        {
            return (GitBranchesBrowserControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("GitBranchesBrowser");
        }

        protected override void Dispose(bool disposing)
        {
            // Mirrors the constructor, so an instance that isn't listening never touches the dock
            // window when disposed.
            if (_ListenInternalEvents) GetChangesBrowserControl().OnAfterCommit -= GitBrowsersManagerOnAfterCommit;
            base.Dispose(disposing);
        }

        private void GitBrowsersManagerOnAfterCommit(object sender, EventArgs e)
        {
            OnAfterCommit?.Invoke(this, EventArgs.Empty);
        }
    }
}
