/*
 * Generates a shared web connection action. Configure copies the name and cloud connection from
 * the SourceInformation. GetAction builds an action from the "SharedWebConnection" template and
 * copies the connection's WebInfo into its item data, so Configure must run before it.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI
{
    public class SharedWebConnection : IGenerateSharedAction
    {
        public string Name { get; set; }

        public string TemplateName => "SharedWebConnection";

        public SourceType Type => SourceType.SharedWebConnection;

        public CloudConnection CloudConnection;

        public object GetAction()
        {
            var action = new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(TemplateName), Name);
            (action.ItemData as DataflowItemDataSharedWebConnection).WebInfo = CloudConnection.WebInfo;

            return action;
        }

        public void Configure(SourceInformation information)
        {
            Name = information.Name;
            CloudConnection = information.CloudConnection;
        }
    }
}
