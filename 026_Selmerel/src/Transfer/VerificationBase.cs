/*
 * Holds the verifier and document name that the verification window helpers share, and turns the
 * verifier's grouped messages into a flat list for display. Each message is stamped with
 * DocumentName and then copied with its file paths reduced to bare names.
 */
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class VerificationBase: DisposableBase
    {
        protected DataflowVerifier Verifier;
        protected string DocumentName;
        
        
        public VerificationMessage MakeAMessage(VerificationMessage item)
        {
            VerificationMessage newItem = new VerificationMessage();

            try
            {

                    // Directory and extension are dropped from Name and Document; if that throws,
                    // the catch keeps the raw values. MessageType and Message are copied in
                    // finally either way.
                    newItem.Name = Path.GetFileNameWithoutExtension(item.Name);
                    newItem.Document = Path.GetFileNameWithoutExtension(item.Document);
                    newItem.ContextType = item.ContextType;
            }
            catch (Exception)
            {
                newItem.Name = item.Name;
                newItem.Document = item.Document;
                newItem.ContextType = item.ContextType;

            }
            finally
            {
                newItem.MessageType = item.MessageType;
                newItem.Message = item.Message;

            }
            return newItem;
        }
        
        protected VerificationMessageList GenerateVerificationMessageList()
        {
            var messages = new VerificationMessageList();

            // A flow that could not be loaded or verified has no verifier, so it has no messages.
            if (Verifier is null)
                return messages;

            // Each entry's Value list is flattened in enumeration order; no sorting is done here.
            var sortedMessages = Verifier.Messages.ToList().SelectMany(item => item.Value.ToList(),
                (item, bucket) => bucket);
            foreach (var message in sortedMessages)
            {
                // This overwrites Document on the verifier's own message before the copy is made.
                message.Document = DocumentName;
                messages.Add(MakeAMessage(message));
            }

            return messages;
        }
    }

}
