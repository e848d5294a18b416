/*
 * Governance browser window for requesting access to an artifact. UpdateUrl appends the artifact
 * id to the request-access URL, so id 7 gives that URL followed by 7.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataArtifactRequestAccessWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataArtifactRequestAccessWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DocumentWindowDataArtifactRequestAccess;
        }

        protected override void UpdateUrl()
        {
            DataGovernanceUrl = $"{Controls.DataGovernanceWebBrowserConstant.DataArtifactRequestAccessUrl}{ArtifactId}";
        }
    }
}
