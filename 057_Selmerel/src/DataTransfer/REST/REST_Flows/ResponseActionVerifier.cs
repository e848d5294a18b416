/*
 * Checks the REST response actions of a dataflow document and records any problems as errors,
 * warnings or messages in a shared FlowDocumentVerifier. Verify is the entry point. It collects
 * the actions whose item data is a REST response, records an error if there are none, and warns if
 * none has a 2xx status. It then checks each action. A structured body gets layout and pagination
 * checks; a body-text response gets content-mapping and duplicate ContentType checks. Every action
 * is then checked for incoming maps.
 */
using Selmerel.Localization;
using Selmerel.Core;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;



namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public class ResponseActionVerifier : IChainItemVerifier
    {
        private readonly RDataflowDocument Document;
        private readonly FlowDocumentVerifier Verifier;

        public ResponseActionVerifier(RDataflowDocument document, FlowDocumentVerifier rtDataflowVerifier)
        {
            Verifier = rtDataflowVerifier;
            Document = document;
        }

        public void Verify()
        {
            var restResponseActions = GetRestOutputAction();
            // With no REST response actions, an error is recorded and every later check is
            // skipped.
            if(restResponseActions.Length == 0)
            {
                Verifier.AddError(Document.Name, Localizable.Messages.APIflowVerifation_forRestResponseObject.Text, restResponseActions.Length);
                return;
            }

            Verify2xxUseCase(restResponseActions);
            restResponseActions.ForEach(VerifyAction);
        }

        public void VerifyLayout(
            DataflowItemDataWithLayout itemData = null)
        {
            // Layout checks run only when the outbound metadata references an object named "Body";
            // otherwise nothing is reported.
            var bodyReferencedIndex = itemData.OutboundMeta.GetReferencedIndex("Body");
            if (bodyReferencedIndex < 0) return;

            var bodyReferenced = itemData.OutboundMeta.GetReferencedAt(bodyReferencedIndex);
            var restLayout = new LayoutConverter().CreateRestLayout(bodyReferenced);
            // Root pagination is checked on the referenced body before its fields are verified.
            VerifyRootPagination(bodyReferenced, itemData);

            var fields = restLayout.GetAllFields();

            // The context gathers the errors from every field's Verify call, so they are added
            // under the item's name in a single call.
            var context = new LayoutVerificationContext(itemData.Layout);
            fields.OfType<BaseField>().ForEach(field => field.Verify(context));

            Verifier.AddMessages(itemData?.Name, context.Errors);
        }

        public void VerifyRootPagination(IMetaObject body, DataflowItemDataWithLayout itemData)
        {

            // Stops for a REST response whose pagination pattern is anything other than HttpLink;
            // HttpLink responses and other item types go on to the root checks.
            if (itemData is DataflowItemDataRestResponse { ResponseOptions.PaginationPattern: not RestPaginationPattern.HttpLink }) 
                return;

            // A body with no "root" as either a child or a reference gets one warning and no
            // further check.
            if (body.GetChildIndex("root") < 0 && body.GetReferencedIndex("root") < 0)
            {
                Verifier.AddWarning(itemData?.Name, Localizable.Messages.WarningResponseBodyRootIsNotAvailable.Text);
                return;
            }
            
            // Reaching here means "root" exists. If it is only a reference and not a child, the
            // warning says it is not a collection.
            if (body.GetChildIndex("root") < 0)
            {
                Verifier.AddWarning(itemData?.Name, Localizable.Messages.WarningResponseBodyRootIsNotCollection.Text);
            }
        }

        public void VerifyMaps(string actionName = null)
        {
            var incomingMap = Document.Maps.GetAllIncomingForAction(actionName);
            // Reported as a plain message, not a warning, when no incoming map targets this
            // action.
            if (!incomingMap.Any())
                Verifier.AddMessage(actionName, Localizable.Messages.RespActionUnMapped.Text);

        }

        public void VerifyProperties()
        {
        }

        private void VerifyAction(FlowDocumentItemAction action)
        {
            // The cast holds because GetRestOutputAction keeps only actions with REST response
            // item data.
            var itemData = (DataflowItemDataRestResponse) action.ItemData;

            var useBodyText = itemData.UseBodyText;
            if (!useBodyText) VerifyLayout(itemData);
            else
            {
                VerifyBodyTextFieldsMerged(itemData);
                VerifyDublicateHeader(itemData);
            }

            VerifyMaps(itemData.Name);
        }

        private void Verify2xxUseCase(FlowDocumentItemAction[] actions)
        {
            foreach (var action in actions)
            {
                var itemData = (DataflowItemDataRestResponse) action.ItemData;

                var code = (int) itemData.HttpStatusCode;
                // The first status from 200 to 299 ends the search. A document with 404 and 204
                // passes, while one with only 301 and 404 gets the warning.
                if (code is >= 200 and < 300) 
                    return;
            }
            Verifier.AddWarning(Document.Name, Localizable.Messages.APIflowVerification_RestDocDontHave2xxCase.Text);
        }

        private void VerifyDublicateHeader(DataflowItemDataRestResponse itemData)
        {
            var bodyFields = itemData?.Layout?.Fields;
            if (bodyFields == null || bodyFields.Count is 0)
                return;

            // For a body-text response, a layout field named "ContentType" would duplicate the
            // ContentType header, so it triggers a warning.
            var hasDublicateContentType = bodyFields.Contains("ContentType");

            if (hasDublicateContentType)
                Verifier.AddWarning(itemData.Name, Localizable.Messages.APIflowVerification_DublicateContentType.Text);
        }

        private void VerifyBodyTextFieldsMerged(DataflowItemDataRestResponse itemData)
        {
            var hasContent = Document.Maps.Any(x => x.End == 
                $"{itemData.Name}.ResponseInfo.Content");
            
            var hasContentType = Document.Maps.Any(x => x.End ==
                $"{itemData.Name}.ResponseInfo.ContentType"); 

            // A map ending at either Content or ContentType is enough. The warning appears only
            // when neither is mapped, for example when no map ends at "Resp1.ResponseInfo.Content"
            // or "Resp1.ResponseInfo.ContentType".
            if(!hasContent && !hasContentType)
                Verifier.AddWarning(itemData.Name , Localizable.Messages.APIflowVerification_BodyTextFieldsUnmapped.Text);
        }

        private FlowDocumentItemAction[] GetRestOutputAction() =>
            Document.Actions.Where(item => item.ItemData is DataflowItemDataRestResponse).ToArray();
    }
}
