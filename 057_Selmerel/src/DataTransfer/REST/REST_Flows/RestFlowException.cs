/*
 * Exception type for REST flow failures that can render itself as a small XML error document
 * holding the message and, when detailed output is requested, the stack trace.
 */
using Selmerel.Transfer;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestFlowException : TransferException
    {
        public string EncodingName = Encoding.UTF8.EncodingName;

        public RestFlowException(string message)
            : base(message)
        {
        }

        public RestFlowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public RestFlowException(Exception innerException)
            : base(innerException)
        {
        }

        public string GetErrorXml(bool detailed = false)
        {
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder))
            {
                // The document is a single error element with a message child and, if detailed, a
                // stack child; StackTrace is null for an exception that was never thrown.
                writer.WriteStartElement("error");
                writer.WriteElementString("message", this.Message);
                if (detailed)
                {
                    writer.WriteElementString("stack", this.StackTrace);
                }
                writer.WriteEndElement();
                // XmlWriter holds buffered output, so it is flushed before the builder is read.
                writer.Flush();
                return builder.ToString();
            }
        }
    }
}
