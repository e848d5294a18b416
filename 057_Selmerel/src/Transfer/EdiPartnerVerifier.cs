/*
 * Checks an EDI partner's configuration. Partner settings are verified by the partner itself. The
 * interchange, functional group and transaction set control-number sequences are looked up by name
 * in the sequence database, and each problem is added to the verification context as a message.
 */
using System;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class EdiPartnerVerifier
    {
        public void Verify(VerificationContext context, EdiPartner partner)
        {
            partner.Verify(context);
        }

        public void Verify(VerificationContext context, EdiSequenceObjects sequences)
        {
            DatabaseSequencePersister persiser = new DatabaseSequencePersister
            {
                DbInfo = sequences.DbInfo
            };

            // Any exception, such as a failure to reach the database, ends the remaining checks.
            // It is reported once, with the database details and the exception message.
            try
            {
                VerifySequence(context, persiser, sequences.InterchangeControlNumber, Strings.Interchange);
                VerifySequence(context, persiser, sequences.FunctionalGroupControlNumebr, Strings.FunctionalGroup);
                VerifySequence(context, persiser, sequences.TransactionSetControlNumber, Strings.TransactionSet);
            }
            catch (Exception ex)
            {
                context.AddMessage(Messages.CannotVerifySequenceObjects_ErrorConnectingToSequenceDatabaseP0_P1.Text, sequences.DbInfo.GetDetail(true), ex.Message);
            }

        }

        /// <summary>
        /// The type argument is the localized envelope level, placed at the start of each message.
        /// </summary>
        private void VerifySequence(VerificationContext context, DatabaseSequencePersister persister, string sequenceName, string type)
        {
            if (string.IsNullOrWhiteSpace(sequenceName))
            {
                context.AddMessage("{0} control number sequence object not specified.", type);
            }

            if (!persister.NameExists(sequenceName))
            {
                context.AddMessage("{0} control number sequence object {1} does not exist.", type, sequenceName);
            }
        }
    }
}
