/*
 * Registers the LLM generation template as a document type that can be created new, opened and
 * shown as a top-level document. Both creating an empty file and loading one go through an
 * LLMGenerationTemplateDocumentPersister built with a null argument.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.DataTransfer;
using Selmerel.Persistence;

namespace Selmerel.TransferFlowUI
{
    class DocumentTemplateLLMGeneration : DocumentTemplateBase
    {
        public DocumentTemplateLLMGeneration()
        {
            Name = Strings.LLMGenerateTemplate;
            base.Description = DocDesc.LLMTemplateFile.Description;
            ImageName = Images.Catalog;
            FileType = FileType.LLMGenerationTemplate;
            DocumentWindowClass = typeof(DocumentWindowLLMGenerationTemplate);
            NewFileNamePrefix = DocDesc.LLMTemplateFile.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.TopLevelDocument | DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanOpen;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            var persister = new LLMGenerationTemplateDocumentPersister(null);
            persister.CreateAndSaveInstance(filePath);
        }

        /// <summary>
        /// Performs no checks, so every file passes with an empty message list.
        /// </summary>
        public override VerificationMessageList Verify(string filePath)
        {
            return new VerificationMessageList();
        }

        /// <summary>
        /// Returns whatever the persister reads from the XML file, typed only as object.
        /// </summary>
        public override object Load(string filePath)
        {
            var persister = new LLMGenerationTemplateDocumentPersister(null);
            return persister.LoadXmlFromFile(filePath);
        }
    }
}
