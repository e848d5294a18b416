/*
 * Governance browser window for lineage and impact. It names itself and sets the fixed lineage
 * URL, which the base uses as its home URI once loaded.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceLineageAndImpact : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataGovernanceLineageAndImpact(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
            DataGovernanceUrl = Controls.DataGovernanceWebBrowserConstant.LineageAndImpactUrl;
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DataGovernanceLineageAndImpact;
        }
    }
}
