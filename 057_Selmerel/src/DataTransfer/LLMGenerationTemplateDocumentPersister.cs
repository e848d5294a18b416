/*
 * Reads and writes LLMGenerationDocument instances through the shared object persister. Before a
 * save, an empty description is set from the file name; LoadFromXml turns an XML string into a
 * document directly.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer
{
    public class LLMGenerationTemplateDocumentPersister : ObjectPersister<LLMGenerationDocument>
    {
        public LLMGenerationTemplateDocumentPersister(IProjectContext? repository = null, bool isRuntime = false)
            : base("Catalog Document", "CatalogDocument")
        {
            IsRuntime = isRuntime;
            Archive = repository;
        }

        public LLMGenerationDocument LoadFromXml(string xml)
        {
            var clone = (LLMGenerationDocument)XmlConverter.XmlToClassObject(xml, typeof(LLMGenerationDocument));
            return clone;
        }

        protected override void PerformPreSave(LLMGenerationDocument obj, string filePath)
        {
            if (string.IsNullOrEmpty(obj.Description))
            {
                // Saving to "reports/summary.xml" with no description stores "summary".
                obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
            }
            base.PerformPreSave(obj, filePath);
        }
    }
}
