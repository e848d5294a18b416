/*
 * Plugs EDI support into the IDE as a licensed module. It records MRU tags for repository and
 * partner files, ties each EDI file type to its window class, registers both document templates,
 * and adds the two "new" commands to the File new-object expander. The keys
 * "Edi.NewCustomRepository" and "Edi.NewPartnerProfile" join the "Edi" category with the names set
 * in the command classes.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.QueryEditor
{
    public class EdiModule : DiagramModuleBase, ILicensedModule
    {
        public EdiModule()
        {
            AddFileMruTags();
        }

        protected override Type CommandType => typeof(EDIMaintenanceCommandBase);

        protected override string NewCommandName => "Edi.NewCustomRepository";

        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.EdiCustomRepository, "IconMissing16", "EDI Custom Reporitory");

        public string LicenseCode
        {
            get { return "ModuleEdi"; }
        }
        
        private void AddFileMruTags()
        {
            base.AddMruTag(new FileMruInfo(Localizable.Mru.EdiCustomRepository, "EdiRepository", "EDI Custom Reporitory"));

            base.AddMruTag(new FileMruInfo(Localizable.Mru.EdiTradingPartnerProfile, "Account16", "EDI Trade Partner Profile"));
        }

        protected override void AddCommandsToMenuItems()
        {
            var ide = IdeManager.Instance;
            // The hard cast requires the command registered as "File.NewObjectExpander" to be an
            // expander button command; otherwise it throws.
            var menu = (ISelmerelBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"];
            menu.CommandLinks.Add(ide.MakeLink("Edi.NewCustomRepository"));
            menu.CommandLinks.Add(ide.MakeLink("Edi.NewPartnerProfile"));
        }

        protected override void AddDockableWindows()
        {
        }

        protected override void AddDocumentWindowTypes()
        {
            // Each window type is bound to exactly one file type and to the same localized
            // new-file prefix that its template uses.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowEdiWpf), new FileType[] { FileType.EdiRepository }, Localizable.DocDesc.EdiRepository.NewFilePrefix));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowPartnerWpf), new FileType[] { FileType.EdiPartner }, Localizable.DocDesc.EdiPartner.NewFilePrefix));

            DocumentTemplates.Add(new DocumentTemplateEdi());
            DocumentTemplates.Add(new DocumentTemplateTpp());
        }
    }
}
