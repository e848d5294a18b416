/*
 * Describes the EDI repository document type to the IDE: its localized texts, file type, window
 * class, new-file prefix and icon, with both opening and new creation allowed.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
    class DocumentTemplateEdi : DocumentTemplateBase
    {
        public DocumentTemplateEdi()
        {
            Name = Localizable.DocDesc.EdiRepository.Name;
            Description = Localizable.DocDesc.EdiRepository.Description;
            FileType = FileType.EdiRepository;
            DocumentWindowClass = typeof(DocumentWindowEdiWpf);
            NewFileNamePrefix = Localizable.DocDesc.EdiRepository.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.CanOpen | DocumentTemplateFlags.CanCreateNew;
            ImageName = "EdiRepository";
        }

        /// <summary>
        /// A blank repository is written straight to filePath by EdiRepository.CreateDb, and
        /// nothing is returned.
        /// </summary>
        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            EdiRepository.CreateDb(filePath);
        }
    }
}
