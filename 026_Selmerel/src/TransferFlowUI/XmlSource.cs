/*
 * Generates a shared XML source action from a name and an optional file path set by Configure.
 * GetAction builds an action from the "XmlSource" template. A Layout file path becomes the XSD
 * path, any other non-empty path becomes the data file path, and an empty path leaves both unset.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI
{
    public class XmlSource : IGenerateSharedAction
    {
        public string FilePath { get; set; }

        public string Name { get; set; }

        public string TemplateName => "XmlSource";

        public SourceType Type => SourceType.XML;

        public object GetAction()
        {
            var flowAction = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);
            // The direct cast throws if the template's item data is not DataflowItemDataSourceXml.
            var xmlSource = (DataflowItemDataSourceXml)flowAction.ItemData;

            if (!string.IsNullOrEmpty(FilePath))
            {
                // Only Layout files are treated as schemas, and returning early leaves FilePath
                // unset in that case.
                if (FilePath.GetFileType() == FileType.Layout)
                {
                    xmlSource.XsdFilePath = FilePath;
                    return flowAction;
                }

                xmlSource.FilePath = FilePath;
            }

            return flowAction;
        }

        public void Configure(SourceInformation information)
        {
            Name = information.Name;
            FilePath = information.FilePath;
        }
    }
}
