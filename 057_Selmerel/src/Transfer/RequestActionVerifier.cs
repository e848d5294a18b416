/*
 * Checks a dataflow document's REST request action. Verify requires exactly one such action, then
 * checks its description, resource and path pattern, verifies the body layout when the request has
 * a body, and reports when no maps leave the action. Findings go to the shared
 * FlowDocumentVerifier as errors, warnings or information messages. Verify and VerifyMaps read
 * Document, which only the first constructor sets. VerifyProperties and VerifyLayout read Request,
 * which the second constructor or Verify sets.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.Transfer
{
    public class RequestActionVerifier : IChainItemVerifier
    {
        private FlowDocumentVerifier Verifier;
        private RDataflowDocument Document;
        private DataflowItemDataRestRequest Request;

        public RequestActionVerifier(RDataflowDocument document, FlowDocumentVerifier rtDataflowVerifier)
        {
            Verifier = rtDataflowVerifier;
            Document = document;
        }
        public RequestActionVerifier(DataflowItemDataRestRequest request, FlowDocumentVerifier verifier)
        {
            Verifier = verifier;
            Request = request;
        }

        public void Verify()
        {
            var restInputList = Document.Actions.Where(item => item.ItemData is DataflowItemDataRestRequest);

            // Zero and several request actions are both an error. The error carries the found
            // count and stops the remaining checks.
            if (restInputList.Count() != 1)
            {
                Verifier.AddError(FilePath.GetFileName(Document.Name), Localizable.Messages.APIflowVerifation_forRestRequestObject.Text, restInputList.Count());
                return;
            }

            // Request is assigned only after the count check passes, so the checks below always
            // see the single request action.
            Request = (DataflowItemDataRestRequest)restInputList.First().ItemData;

            VerifyProperties();
            VerifyMaps();
        }

        public void VerifyLayout(DataflowItemDataWithLayout itemData = null)
        {
            // A negative index means the outbound meta has no Body reference, and the layout check
            // is skipped.
            var dbObjIndex = Request.OutboundMeta.GetReferencedIndex("Body");

            if (dbObjIndex < 0)
                return;

            var table = Request.OutboundMeta.GetReferencedAt(dbObjIndex);

            // The expected fields come from converting the referenced Body table to a REST layout.
            // An empty result produces a warning instead of field checks.
            var requestObject = new LayoutConverter().CreateRestLayout(table);

            var fields = requestObject.GetAllFields().ToList();
            if (fields.Count == 0)
            {
                Verifier.AddWarning(Request?.Name, Localizable.Messages.APIflowVerification_RestRequestLayoutEmpty.Text);
                return;
            }

            var context = new LayoutVerificationContext(Request.Layout);

            // Each field verifies itself against the request's own layout. The errors collected in
            // the context are then reported under the request name.
            fields.OfType<BaseField>().ForEach(field => field.Verify(context));

            Verifier.AddMessages(Request?.Name, context.Errors);
        }

        public void VerifyMaps(string actionName = null)
        {
            // Only outgoing maps count. A request with none is reported as information, not as an
            // error.
            var restInputOutgoingMaps = Document.Maps.GetAllOutgoingForAction(Request.Name);

            if (restInputOutgoingMaps.Length == 0)
            {
                Verifier.AddMessage(Request.Name, Localizable.Messages.RequestActionUnMapped.Text, MessageType.Information);
            }
        }

        public void VerifyProperties()
        {
            // If the validator reports both description and resource as absent, a single combined
            // error is added. Otherwise each empty value is reported separately.
            if (RestInputValidator.DescriptionAndResourceNull(Request?.Description, Request?.Resource))
            {
                Verifier.AddError(Request.Name, Localizable.Messages.DescriptionAndResourceMustBeSpecified.Text);
            }
            else
            {
                if (string.IsNullOrEmpty(Request?.Description))
                {
                    Verifier.AddError(Request.Name, Localizable.Messages.DescriptionMustBeSpecified.Text);
                }
                if (string.IsNullOrEmpty(Request?.Resource))
                {
                    Verifier.AddError(Request.Name, Localizable.Messages.ResourceMustBeSpecified.Text);
                }
            }
            // This check runs whatever the result above, and a true result adds the path-prefix
            // error.
            if (RestInputValidator.VerifyResourcePathPattern(Request?.Resource))
            {
                Verifier.AddError(Request.Name, Localizable.Messages.PathPrefixCannotControlURLSpecialCharacters.Text);
            }

            // Layout checks run only for requests that have a body.
            if (Request.HasRequestBody)
            {
                VerifyLayout();
            }
        }
    }
}
