/*
 * Carries a reading error message, optionally with the causing exception, plus the line and
 * position that the data reader fills in.
 */
using System;


namespace Selmerel.Transfer
{
    internal class XmlDataReaderException : TransferException
    {
        /// <summary>
        /// Set by XmlDataReader.BuildException from the reader's line info; stays 0 otherwise.
        /// </summary>
        public int LineNumber;
        public int LinePosition;

        public XmlDataReaderException(string message)
            : base(message)
        {

        }

        public XmlDataReaderException(string message, Exception exception)
            : base(message, exception)
        {

        }
    }
}
