/*
 * Reads and writes PromptAgentDocument instances through the shared object persister; a save with
 * an empty description takes the file name without its extension. Unlike the AiTemplateDocument
 * persister, it has no post-load step to refresh the LLM configuration.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer
{
    public class PromptAgentDocumentPersister : ObjectPersister<PromptAgentDocument>
    {
        public PromptAgentDocumentPersister(IProjectContext? repository = null, bool isRuntime = false)
            : base("Catalog Document", "CatalogDocument")
        {
            IsRuntime = isRuntime;
            Archive = repository;
        }

        public PromptAgentDocument LoadFromXml(string xml)
        {
            // Turns an XML string into a document and does not call the save or load hooks itself.
            var clone = (PromptAgentDocument)XmlConverter.XmlToClassObject(xml, typeof(PromptAgentDocument));
            return clone;
        }

        protected override void PerformPreSave(PromptAgentDocument obj, string filePath)
        {
            if (string.IsNullOrEmpty(obj.Description))
            {
                obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
            }
            base.PerformPreSave(obj, filePath);
        }
    }
}
