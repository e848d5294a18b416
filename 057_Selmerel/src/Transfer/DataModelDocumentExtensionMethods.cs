/*
 * Verifies a data model document with a verifier chosen by its runtime type and reports the
 * outcome to the current transfer server's trace, tagged with the caller's trace session id.
 * Warnings and errors each get a heading item followed by one item per message in the form "path :
 * message".
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public static class DataModelDocumentExtensionMethods
    {
        public static bool VerifyDocument(this DataModelDocumentBase dataModelDocument, long traceSessionId)
        {
            var verifier = 
                dataModelDocument is DataModelDocumentVirtual? new DataModelVirtualVerifier(new FlowDocumentContext(dataModelDocument)) :
                dataModelDocument is DataModelDocument? new DataModel2DocumentVerifier(new FlowDocumentContext(dataModelDocument)) : (FlowDocumentVerifier)null;

			// Documents of any other type are not verified and count as failed, with nothing
			// traced.
			if (verifier == null)
			{
				return false;
			}

			verifier.Verify();

			if (verifier.Messages.WarningMessages.Any())
			{
				AddTrace(new TraceItem(Localizable.Messages.VirtualModelVerificationWarningsFound.Text,
					TraceSeverity.Warning) { TraceSessionId = traceSessionId });

				verifier.Messages.WarningMessages.ForEach(item => AddTrace(
					new TraceItem(item.FullPath + " : " + item.Message,
					TraceSeverity.Warning) { TraceSessionId = traceSessionId }));
			}

			if (verifier.Messages.ErrorCount > 0)
			{
				AddTrace(new TraceItem(Localizable.Messages.VirtualModelVerificationErrorsFound.Text, TraceSeverity.Error){ TraceSessionId = traceSessionId});

				verifier.Messages.ErrorMessages.ForEach(item => AddTrace(new TraceItem(item.FullPath + " : " + item.Message, TraceSeverity.Error)
					{ TraceSessionId = traceSessionId}));
			}

			// Warnings alone do not fail verification; only a non-zero error count does.
			return verifier.Messages.ErrorCount == 0;
		}

		private static void AddTrace(TraceItem item)
		{
			// With no current server the item is neither tagged nor written.
			item.ServerName = Server?.ServerInfo.ServerName;
			Server?.WriteTrace(item);
		}

        public static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
    }
}
