/*
 * Governance browser window named as the scheduler. It points at the fixed scheduler URL, which
 * the base turns into the home URI once the window is loaded.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceSchedulerWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataGovernanceSchedulerWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
            DataGovernanceUrl = Controls.DataGovernanceWebBrowserConstant.SchedulerUrl;
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DataGovernanceScheduler;
        }
    }
}
