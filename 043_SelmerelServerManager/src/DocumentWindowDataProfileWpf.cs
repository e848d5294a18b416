/*
 * Governance browser window for an artifact's data profile. UpdateUrl appends the artifact id to
 * the profile URL, so id 12 gives that URL followed by 12.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataProfileWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataProfileWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DocumentWindowDataProfile;
        }

        protected override void UpdateUrl()
        {
            DataGovernanceUrl = $"{Controls.DataGovernanceWebBrowserConstant.DataProfileUrl}{ArtifactId}";
        }
    }
}
