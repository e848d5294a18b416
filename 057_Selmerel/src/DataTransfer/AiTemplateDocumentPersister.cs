/*
 * Reads and writes AiTemplateDocument instances through the shared object persister, set up with a
 * catalog-document label and tag. Before a save, an empty description is replaced by the file name
 * without its extension. After a load, a template whose LLM has a name gets its Config looked up
 * by that name, so the configuration is not taken from the stored XML.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer
{
    public class AiTemplateDocumentPersister : ObjectPersister<AiTemplateDocument>
    {
        public AiTemplateDocumentPersister(IProjectContext? repository = null, bool isRuntime = false)
            : base("Catalog Document", "CatalogDocument")
        {
            IsRuntime = isRuntime;
            Archive = repository;
        }

        /// <summary>
        /// Deserializes straight from a string and does not call the pre-save or post-load hooks
        /// itself, so Config is not refreshed here.
        /// </summary>
        public AiTemplateDocument LoadFromXml(string xml)
        {
            var clone = (AiTemplateDocument)XmlConverter.XmlToClassObject(xml, typeof(AiTemplateDocument));
            return clone;
        }

        protected override void PerformPreSave(AiTemplateDocument obj, string filePath)
        {
            if (string.IsNullOrEmpty(obj.Description))
            {
                obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
            }
            base.PerformPreSave(obj, filePath);
        }

        protected override void PerformPostLoad(AiTemplateDocument obj, string filePath)
        {
            base.PerformPostLoad(obj, filePath);

            // The lookup needs both the Llm object and a non-empty name; otherwise Config keeps
            // whatever the load produced.
            if (obj.Template?.Llm != null && !string.IsNullOrEmpty(obj.Template.Llm.Name))
            {
                var llmConfigHelper = new Selmerel.Transfer.AiAgent.LlmConfigHelper();
                obj.Template.Llm.Config = llmConfigHelper.GetLlmInfo(obj.Template.Llm.Name);
            }
        }
    }
}
