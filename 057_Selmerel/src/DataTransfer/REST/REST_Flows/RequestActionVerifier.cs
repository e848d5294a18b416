/*
 * Checks a dataflow document's REST request action and reports findings to a FlowDocumentVerifier.
 * Verify requires exactly one such action and stores it in Request. It then runs VerifyProperties,
 * which calls VerifyLayout when the request has a body, and after that VerifyMaps. Verify and
 * VerifyMaps read Document, which only the first constructor sets; the second constructor supplies
 * Request directly.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
	public class RequestActionVerifier : IChainItemVerifier
	{
		private readonly RDataflowDocument Document;
		private readonly FlowDocumentVerifier Verifier;
		private DataflowItemDataRestRequest Request;

		public RequestActionVerifier(
			RDataflowDocument document, 
			FlowDocumentVerifier rtDataflowVerifier)
		{
			Verifier = rtDataflowVerifier;
			Document = document;
		}

		public RequestActionVerifier(
			DataflowItemDataRestRequest request, 
			FlowDocumentVerifier verifier)
		{
			Verifier = verifier;
			Request = request;
		}

		public void Verify()
		{
			var requestActions = Document.Actions.Where(item => item.ItemData is DataflowItemDataRestRequest);

			// Zero or several request actions produce one error carrying the count. No further
			// checks run, since there is no single Request to inspect.
			if (requestActions.Count() != 1)
			{
				Verifier.AddError(FilePath.GetFileName(Document.Name), Messages.APIflowVerifation_forRestRequestObject.Text, requestActions.Count());
				return;
			}

			Request = ((DataflowItemDataRestRequest)requestActions.First().ItemData);

			VerifyProperties();
			VerifyMaps();
		}
		
		public void VerifyLayout(DataflowItemDataWithLayout itemData = null)
		{
			// Only the referenced meta named "Body" in OutboundMeta is checked; if it is absent,
			// the layout check ends without a message.
			var index = Request.OutboundMeta.GetReferencedIndex("Body");

			if (index < 0)
			{
				return;
			}

			var fileLayoutMeta = Request.OutboundMeta.GetReferencedAt(index);

			RecordLayout tempLayout = new LayoutConverter().CreateRestLayout(fileLayoutMeta);

			var tempRecordFields = tempLayout.GetAllFields();
			// An empty body layout is only a warning, not an error.
			if (tempRecordFields.Count == 0)
			{
				Verifier.AddWarning(Request?.Name, Messages.APIflowVerification_RestRequestLayoutEmpty.Text);
				return;
			}

			var context = new LayoutVerificationContext(Request.Layout);
			
			// Each field is checked against the request's own layout, and fields that are not
			// BaseField are skipped. The errors collected in the context are reported under the
			// request name.
			tempRecordFields.OfType<BaseField>().ForEach(field => field.Verify(context, -1, null));

			Verifier.AddMessages(Request?.Name, context.Errors);
		}

		public void VerifyMaps(string actionName = null)
		{
			var map = Document.Maps.GetAllOutgoingForAction(Request.Name, false);

			// An unmapped request only gets an information message.
			if (map.Length == 0)
			{
				Verifier.AddMessage(Request.Name, Messages.RequestActionUnMapped.Text, MessageType.Information);
			}
		}

		public void VerifyProperties()
		{
			// When DescriptionAndResourceNull returns true, a single combined error is added;
			// otherwise description and resource are each checked for null or empty on their own.
			if (RestInputValidator.DescriptionAndResourceNull(Request?.Description, Request?.Resource))
            {                                             
                Verifier.AddError(Request.Name, Messages.DescriptionAndResourceMustBeSpecified.Text);
			}
            else
            {
	            if (string.IsNullOrEmpty(Request?.Description))
	            {
		            Verifier.AddError(Request.Name, Messages.DescriptionMustBeSpecified.Text);	
	            }

	            if (string.IsNullOrEmpty(Request?.Resource)) Verifier.AddError(Request.Name, Messages.ResourceMustBeSpecified.Text);
            }
            // The resource pattern check runs whatever the outcome above.
            if (RestInputValidator.VerifyResourcePathPattern(Request?.Resource)) 
			{
                Verifier.AddError(Request.Name, Messages.PathPrefixCannotControlURLSpecialCharacters.Text);
			}

			if (Request.HasRequestBody)
			{
				VerifyLayout();
			}
		}
	}
}
