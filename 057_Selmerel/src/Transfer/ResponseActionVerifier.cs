/*
 * Checks every REST response action in a dataflow document. It reports an error when there is
 * none, and warns once if no response action has a 2xx status. Layout-based responses get their
 * Body layout verified. Body-text responses get checks on their ResponseInfo content maps and on a
 * ContentType header field. Any response with no incoming maps is reported as information, and all
 * findings go to the shared FlowDocumentVerifier.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.Transfer
{
    public class ResponseActionVerifier : IChainItemVerifier
    {
        private FlowDocumentVerifier Verifier;
        private RDataflowDocument Document;
        public ResponseActionVerifier(RDataflowDocument document, FlowDocumentVerifier rtDataflowVerifier)
        {
            Verifier = rtDataflowVerifier;
            Document = document;
        }

        public void Verify()
        {
            var restOutputList = GetRestOutputAction();

            // Several response actions are allowed; only zero is an error. The count passed with
            // the message is then always 0.
            if (restOutputList.Length == 0)
            {
                Verifier.AddError(Document.Name, Localizable.Messages.APIflowVerifation_forRestResponseObject.Text, restOutputList.Length);
                return;
            }

            Verify2xxUseCase(restOutputList);

            restOutputList.ForEach(VerifyAction);
        }

        private void VerifyAction(FlowDocumentItemAction action)
        {
            var itemData = (DataflowItemDataRestResponse)action.ItemData;

            // The two modes are exclusive: a layout check, or the body-text map and header checks.
            if (!itemData.UseBodyText)
            {
                VerifyLayout(itemData);
            }
            else
            {
                VerifyBodyTextFieldsMerged(itemData);
                VerifyDublicateHeader(itemData);
            }

            VerifyMaps(itemData.Name);
        }

        /// <summary>
        /// Returns at the first action whose status lies in 200–299. Actions with 404 and 201 give
        /// no warning, while 400 and 500 give one document-level warning.
        /// </summary>
        private void Verify2xxUseCase(FlowDocumentItemAction[] actions)
        {
            foreach (var action in actions)
            {
                var itemData = (DataflowItemDataRestResponse)action.ItemData;
                // The cast gives the numeric code, so OK becomes 200.
                var statusCode = (int)itemData.HttpStatusCode;

                if (statusCode >= 200 && statusCode < 300)
                    return;
            }

            Verifier.AddWarning(Document.Name, Localizable.Messages.APIflowVerification_RestDocDontHave2xxCase.Text);
        }

        private void VerifyDublicateHeader(DataflowItemDataRestResponse itemData)
        {
            // The headers checked are the fields of the action's Layout. A null or empty list
            // leaves nothing to check.
            var Headers = itemData?.Layout?.Fields;

            if (Headers == null || Headers.Count == 0)
                return;

            // A layout field matching "ContentType" draws the duplicate-content-type warning.
            var contains = Headers.Contains("ContentType");

            if (contains)
            {
                Verifier.AddWarning(itemData.Name, Localizable.Messages.APIflowVerification_DublicateContentType.Text);
            }
        }

        private void VerifyBodyTextFieldsMerged(DataflowItemDataRestResponse itemData)
        {
            // Maps are matched by their end path, "<name>.ResponseInfo.Content" or
            // "<name>.ResponseInfo.ContentType". The warning fires only when neither is mapped, so
            // mapping either one is enough.
            var contentMerged = Document.Maps.Any(x => x.End == $"{itemData.Name}.ResponseInfo.Content");
            var contentTypeMerged = Document.Maps.Any(x => x.End == $"{itemData.Name}.ResponseInfo.ContentType");

            if (!contentMerged && !contentTypeMerged)
            {
                Verifier.AddWarning(itemData.Name, Localizable.Messages.APIflowVerification_BodyTextFieldsUnmapped.Text);
            }
        }

        public void VerifyLayout(DataflowItemDataWithLayout itemData = null)
        {
            // Uses the same Body lookup as the request verifier but has no empty-fields warning,
            // so an empty field list yields no messages.
            var dbObjIndex = itemData.OutboundMeta.GetReferencedIndex("Body");

            if (dbObjIndex < 0)
                return;

            var table = itemData.OutboundMeta.GetReferencedAt(dbObjIndex);

            var requestObject = new LayoutConverter().CreateRestLayout(table);

            var fields = requestObject.GetAllFields().ToList();

            // Fields are verified against the response action's own layout, and the resulting
            // errors are reported under its name.
            var context = new LayoutVerificationContext(itemData.Layout);

            fields.OfType<BaseField>().ForEach(field => field.Verify(context));

            Verifier.AddMessages(itemData?.Name, context.Errors);
        }

        public void VerifyMaps(string actionName = null)
        {
            // Incoming maps are counted here, since data flows into a response.
            var restOutputIncomingMaps = Document.Maps.GetAllIncomingForAction(actionName);

            if (!restOutputIncomingMaps.Any())
            {
                Verifier.AddMessage(actionName, Localizable.Messages.RespActionUnMapped.Text, MessageType.Information);
            }
        }

        /// <summary>
        /// Response actions have no property checks.
        /// </summary>
        public void VerifyProperties() { }

        private FlowDocumentItemAction[] GetRestOutputAction()
        {
            // Actions are selected by the type of their ItemData, not by name, so every action
            // holding a response item is checked.
            return Document.Actions.Where(item => item.ItemData is DataflowItemDataRestResponse).ToArray();
        }
    }
}
