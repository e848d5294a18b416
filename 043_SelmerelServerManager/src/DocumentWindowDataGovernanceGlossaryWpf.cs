/*
 * Governance browser window named as the glossary. It points at the fixed glossary URL, which the
 * base turns into its home URI once the window is loaded.
 */
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceGlossaryWpf : DocumentWindowDataGovernanceBrowserBaseWpf
    {
        public DocumentWindowDataGovernanceGlossaryWpf(Selmerel.IDE.IDocumentWindow holder) : base(holder)
        {
            DataGovernanceUrl = Controls.DataGovernanceWebBrowserConstant.GlossaryUrl;
        }

        protected override void SetDocumentProperties()
        {
            Name = Localizable.Strings.DataGovernanceGlossary;
        }
    }
}
