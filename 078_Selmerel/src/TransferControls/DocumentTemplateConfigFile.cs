/*
 * Describes the deployment config file document type by its localized name, description, file
 * type, new-file prefix and image, marks it as not compilable, and creates an empty file of that
 * type when a new document is requested.
 */
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    class DocumentTemplateConfigFile: DocumentTemplateBase
    {
        public DocumentTemplateConfigFile()
        {
            Name = Localizable.DocDesc.ConfigFile.Name;
            Description = Localizable.DocDesc.ConfigFile.Description;
            FileType = Selmerel.Core.FileType.ConfigFile;
            DocumentWindowClass = typeof(DocumentTemplateConfigFile);
            NewFileNamePrefix = Localizable.DocDesc.ConfigFile.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.None | DocumentTemplateFlags.CompileNotSupported;
            ImageName = Localizable.Images.ConfigFile;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            ConfigFile.Create(filePath);
        }
    }
}
