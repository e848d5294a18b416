/*
 * Transfer exception for REST flows that can render itself as a small XML error document holding
 * the message and, when asked, the stack trace.
 */
using System;
using System.Text;
using System.Xml;

namespace Selmerel.Transfer
{
    internal class RestFlowException : TransferException
    {
        /// <summary>
        /// Holds the UTF-8 encoding's display name.
        /// </summary>
        public string EncodingName = Encoding.UTF8.EncodingName;

        public RestFlowException(string message) : base(message) { }
        public RestFlowException(string message, Exception innerException) : base(message, innerException) { }
        public RestFlowException(Exception innerException) : base(innerException) { }

        /// <summary>
        /// Produces an error element with a message child, plus a stack child only when detailed is
        /// true.
        /// </summary>
        public string GetErrorXml(bool detailed = false)
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                writer.WriteStartElement("error");
                writer.WriteElementString("message", Message);
                if (detailed)
                    writer.WriteElementString("stack", StackTrace);
                writer.WriteEndElement();
                // Flushes before reading the builder so the written elements are in the returned
                // string.
                writer.Flush();
                return sb.ToString();
            }
        }
    }
}
