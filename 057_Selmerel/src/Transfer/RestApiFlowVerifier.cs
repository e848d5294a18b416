/*
 * Checks a runtime REST dataflow. It reports a NoObjects error when the document has no actions
 * and no messages were recorded yet, then runs the request and response action verifiers, which
 * add their findings to the shared verifier.
 */
using System.Collections.Concurrent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class RestApiFlowVerifier
    {
        FlowDocumentVerifier Verifier;
        private RDataflowDocument Document;      

        public RestApiFlowVerifier(RDataflowDocument document, RtDataflowVerifier rtDataflowVerifier)
        {
            this.Verifier = rtDataflowVerifier;
            this.Document = document;            
        }

        internal void VerifyRtDataflow()
        {
            VerifyEmptyDocument();

            new RequestActionVerifier(Document, Verifier).Verify();
            new ResponseActionVerifier(Document,  Verifier).Verify();			
        }

        private void VerifyEmptyDocument()
        {
            // A null document or null action list makes the comparison false, so no error is
            // added.
            if(Verifier.Messages.Count == 0)
                if(Document?.Actions?.Count == 0)
                    Verifier.AddError(Document.Name, Localizable.Strings.NoObjects);
        }
    }
}
