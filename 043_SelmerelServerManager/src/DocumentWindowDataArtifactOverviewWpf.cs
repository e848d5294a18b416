/*
 * Governance browser window for one artifact's overview. It names itself and, when the base has an
 * artifact id, appends the id to the overview URL.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataArtifactOverviewWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataArtifactOverviewWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DocumentWindowDataArtifactOverview;
        }

        protected override void UpdateUrl()
        {
            DataGovernanceUrl = $"{Controls.DataGovernanceWebBrowserConstant.DataArtifactOverviewUrl}{ArtifactId}";
        }
    }
}
