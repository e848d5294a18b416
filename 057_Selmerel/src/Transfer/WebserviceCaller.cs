/*
 * Posts CallInputBody as a UTF-8 SOAP request to EndpointUrl with OperationName in a quoted
 * SOAPAction header, and returns the response body as text. The call blocks until the whole reply
 * is read.
 */
using System.IO;
using System.Net;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    ///  Makes a webservice call and returns the reply.
    /// </summary>
    internal class WebserviceCaller
    {
        public string EndpointUrl { get; set; }
        public string OperationName { get; set; } = "";
        public string CallInputBody { get; set; }

        public string Call()
        {
            HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(EndpointUrl);

            string Payload = this.CallInputBody;
            UTF8Encoding encoding = new UTF8Encoding(false);
            byte[] byte1 = encoding.GetBytes(Payload);
            Request.Method = "POST";
            Request.ContentLength = byte1.Length;
            // With the default empty OperationName the header becomes SOAPAction: "".
            Request.Headers.Add("SOAPAction: \"" + this.OperationName + "\"");
            Request.ContentType = "text/xml; charset=utf-8";
            Stream newStream = Request.GetRequestStream();
            newStream.Write(byte1, 0, byte1.Length);
            newStream.Close();
            // A non-success HTTP status makes GetResponse throw WebException, so error replies
            // reach the caller as exceptions rather than returned text.
            HttpWebResponse response = (HttpWebResponse)Request.GetResponse();

            Stream responseStream = response.GetResponseStream();
            var reader = CPStreamReader.Create(responseStream);
            var result = reader.ReadToEnd();
            return result;
        }
    }
}
