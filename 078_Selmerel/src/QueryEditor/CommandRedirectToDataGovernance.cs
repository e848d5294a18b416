using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Governance menu entries: each opens (or reuses) the data governance browser window of its page.
    /// </summary>
    public abstract class CommandRedirectToDataGovernanceBase : CommandBaseWPF
    {
        private readonly Type _documentType;
        private readonly string _documentText;

        protected CommandRedirectToDataGovernanceBase(string name, LocalizableCommand descriptor, Type documentType, string documentText)
        {
            Name = name;
            Descriptor = descriptor;
            _documentType = documentType;
            _documentText = documentText;
        }

        protected override void Perform()
        {
            try
            {
                DocumentWindowsHelper.OpenWithType(_documentType, _documentText);
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
        }
    }

    public class CommandRedirectToDataGovernanceResourceCatalog : CommandRedirectToDataGovernanceBase
    {
        public CommandRedirectToDataGovernanceResourceCatalog() : base(nameof(CommandRedirectToDataGovernanceResourceCatalog), Localizable.Commands.RedirectToDataGovernanceResourceCatalog,
            typeof(DocumentWindowDataGovernanceHomeWpf), Localizable.Strings.DataGovernanceHomeArtifacts) { }
    }

    public class CommandRedirectToDataGovernanceGlossary : CommandRedirectToDataGovernanceBase
    {
        public CommandRedirectToDataGovernanceGlossary() : base(nameof(CommandRedirectToDataGovernanceGlossary), Localizable.Commands.RedirectToDataGovernanceGlossary,
            typeof(DocumentWindowDataGovernanceGlossaryWpf), Localizable.Strings.DataGovernanceGlossary) { }
    }

    public class CommandRedirectToDataGovernanceScheduler : CommandRedirectToDataGovernanceBase
    {
        public CommandRedirectToDataGovernanceScheduler() : base(nameof(CommandRedirectToDataGovernanceScheduler), Localizable.Commands.RedirectToDataGovernanceScheduler,
            typeof(DocumentWindowDataGovernanceSchedulerWpf), Localizable.Strings.DataGovernanceScheduler) { }
    }

    public class CommandRedirectToDataGovernanceAccessManagement : CommandRedirectToDataGovernanceBase
    {
        public CommandRedirectToDataGovernanceAccessManagement() : base(nameof(CommandRedirectToDataGovernanceAccessManagement), Localizable.Commands.RedirectToDataGovernanceAccessManagement,
            typeof(DocumentWindowDataGovernanceAccessManagementWpf), Localizable.Strings.DataGovernanceAccessManagement) { }
    }

    public class CommandRedirectToDataGovernanceLineageAndImpact : CommandRedirectToDataGovernanceBase
    {
        public CommandRedirectToDataGovernanceLineageAndImpact() : base(nameof(CommandRedirectToDataGovernanceLineageAndImpact), Localizable.Commands.RedirectToDataGovernanceLineageAndImpact,
            typeof(DocumentWindowDataGovernanceLineageAndImpact), Localizable.Strings.DataGovernanceLineageAndImpact) { }
    }
}
