/*
 * IDE module that registers the analytics workbench. It names its new-document command, gives the
 * recent-files entry and licence code, adds no dockable windows, and adds one document template
 * for workbench files.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.AnalyticsWorkbench
{

    public class AnalyticsWorkbenchModule : DiagramModuleBase, ILicensedModule
    {
        protected override string NewCommandName => "AnalyticsWorkbench.NewAnalyticsWorkbench";

        protected override Type CommandType { get; }

        protected override FileMruInfo ModuleMruInfo =>
            new FileMruInfo(Localizable.Mru.AnalyticsWorkbench, Localizable.Images.AnalyticsWorkBench50,
                Localizable.Mru.AnalyticsWorkbench);

        public string LicenseCode => "Analytics Workbench";

        protected override void AddDockableWindows()
        {
        }

        protected override void AddDocumentWindowTypes()
        {
            DocumentTemplates.Add(new DocumentTemplateAnalyticsWorkbench());
        }
    }
}
