/*
 * Setup failure exception; the list-based constructor keeps the verification errors and uses their
 * ToString text as the message.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class CPSetupException : CPException
    {
        /// <summary>
        /// Stays null when the message-only constructor is used.
        /// </summary>
        public VerificationMessageList VerificationErrors;

        public CPSetupException(string message) : base(message)
        {
        }

        public CPSetupException(string objectname, VerificationMessageList verficationErrors)
            : base(verficationErrors.ToString())
        {
            VerificationErrors = verficationErrors;
        }
    }
}
