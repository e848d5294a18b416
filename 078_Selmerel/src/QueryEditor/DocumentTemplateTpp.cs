/*
 * Describes the EDI trading-partner document type: its localized texts, file type, partner window
 * class and icon, with opening and new creation allowed. Creating a blank file and loading one
 * each go through a fresh EdiPartnerPersister.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
    class DocumentTemplateTpp : DocumentTemplateBase
    {
        public DocumentTemplateTpp()
        {
            Name = Localizable.DocDesc.EdiPartner.Name;
            Description = Localizable.DocDesc.EdiPartner.Description;
            FileType = FileType.EdiPartner;
            DocumentWindowClass = typeof(DocumentWindowPartnerWpf);
            NewFileNamePrefix = Localizable.DocDesc.EdiPartner.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.CanOpen | DocumentTemplateFlags.CanCreateNew;
            ImageName = "EdiPartner";
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            new EdiPartnerPersister().CreateAndSaveInstance(filePath);
        }

        /// <summary>
        /// The object read from the XML file comes back untyped, so the caller decides which
        /// partner type to cast it to.
        /// </summary>
        public override object Load(string filePath)
        {
            return new EdiPartnerPersister().LoadXmlFromFile(filePath);
        }
    }
}
