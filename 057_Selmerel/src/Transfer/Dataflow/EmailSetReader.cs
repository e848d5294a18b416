/*
 * Creates one reader per dataflow task from the first referenced row of the task's mapped data. A
 * mail-message file reader is chosen when IsMailMessageReader is set, IMAP when the protocol is
 * Imap, and POP3 otherwise. The selected values are written into the shared NewMail settings
 * before the reader is constructed, because the readers take them from there. The casts accept
 * null, but a non-string value throws InvalidCastException.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Rebex.Mail;

namespace Selmerel.Transfer.Dataflow
{
    internal class EmailSetReader : ReaderSetProcessorBase
    {
        private readonly DataflowItemDataSourceEmailBase NewMail;
        private readonly DataflowRuntimeContext RuntimeContext;

        public EmailSetReader(DataflowItemDataSourceEmailBase newMail, DataflowRuntimeContext context) : base(context, newMail)
        {
            NewMail = newMail;
            RuntimeContext = context;
        }

        protected override IReader CreateReader(IDataflowTask task)
        {
            // The mail-message check runs before the protocol check, so it wins whatever the
            // protocol is.
            if (NewMail.IsMailMessageReader)
            {
                return CreateMailMessageReader(task);
            }

            if (NewMail.Protocol == EmailProtocol.Imap)
            {
                return CreateImapReader(task);
            }

            return CreatePop3Reader(task);
        }

        private IReader CreateMailMessageReader(IDataflowTask task)
        {
            // Column 2 of the referenced row holds the path of the message file.
            var value = task.Mapped.GetReferenced(0).GetValue(2);

            var path = (string)value;

            NewMail.EmailFilePath = path;

            var reader = new EmailReaderMailMessage(NewMail, RuntimeContext);

            return reader;
        }

        private IReader CreateImapReader(IDataflowTask task)
        {
            var sequence = task.Mapped.GetReferenced(0).GetValue(0);
            var emailId = task.Mapped.GetReferenced(0).GetValue(1);

            var sequenceString = (string)sequence;
            var emailIdString = (string)emailId;

            // These assignments overwrite the values left by the previous task on the shared
            // settings object.
            NewMail.SequenceNum = sequenceString;
            NewMail.EmailId = emailIdString;

            var reader = new EmailReaderImap(NewMail, RuntimeContext);

            return reader;
        }

        private IReader CreatePop3Reader(IDataflowTask task)
        {
            var sequence = task.Mapped.GetReferenced(0).GetValue(0);
            // POP3 takes the email ID from column 2, while IMAP takes it from column 1.
            var emailId = task.Mapped.GetReferenced(0).GetValue(2);

            var sequenceString = (string)sequence;
            var emailIdString = (string)emailId;

            NewMail.SequenceNum = sequenceString;
            NewMail.EmailId = emailIdString;

            var reader = new EmailReaderPop3(NewMail, RuntimeContext);

            return reader;
        }
    }
}
