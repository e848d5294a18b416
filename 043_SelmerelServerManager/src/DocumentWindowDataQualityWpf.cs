/*
 * Governance browser window for an artifact's data quality. UpdateUrl appends the artifact id to
 * the quality URL, so id 3 gives that URL followed by 3.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataQualityWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataQualityWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DocumentWindowDataQuality;
        }

        protected override void UpdateUrl()
        {
            DataGovernanceUrl = $"{Controls.DataGovernanceWebBrowserConstant.DataQualityUrl}{ArtifactId}";
        }
    }
}
