/*
 * Governance browser window named as the home of artifacts. It uses the fixed governance home URL,
 * which the base turns into the home URI on load.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceHomeWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataGovernanceHomeWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
            DataGovernanceUrl = Controls.DataGovernanceWebBrowserConstant.GovernanceHomeUrl;
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DataGovernanceHomeArtifacts;
        }
    }
}
