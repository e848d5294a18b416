/*
 * Governance browser window for access management. It points at the fixed all-requests URL, and no
 * artifact id is ever appended because UpdateUrl is not overridden.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceAccessManagementWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataGovernanceAccessManagementWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
            DataGovernanceUrl = Controls.DataGovernanceWebBrowserConstant.AllRequestUrl;
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DataGovernanceAccessManagement;
        }
    }
}
