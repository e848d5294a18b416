using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// A client of one WSDL port. <see cref="DynamicObject.ObjectType"/> lists the port's operations
    /// as methods; invoking one on <see cref="DynamicObject.ObjectInstance"/> (this proxy) posts a
    /// SOAP 1.1 or 1.2 envelope to the endpoint address with HttpClient and reads the response.
    /// </summary>
    public class DynamicProxy : DynamicObject, IDisposable
    {
        private readonly ServiceEndpoint _Endpoint;
        private readonly DynamicProxyBindingOptions _Options;
        private HttpClient _Client;

        internal DynamicProxy(SoapServiceType type, ServiceEndpoint endpoint, DynamicProxyBindingOptions options)
        {
            ObjectType = type;
            ObjectInstance = this;
            _Endpoint = endpoint;
            _Options = options;
        }

        public ClientCredentials ClientCredentials { get; } = new ClientCredentials();

        public ServiceEndpoint Endpoint => _Endpoint;

        /// <summary>
        /// Soap 1.2 endpoints carry a 1.2 message version on their binding; all others speak 1.1.
        /// </summary>
        private bool IsSoap12 => _Endpoint.Binding.MessageVersion?.Envelope == EnvelopeVersion.Soap12;

        private HttpClient Client
        {
            get
            {
                if (_Client == null)
                {
                    var address = _Endpoint.Address.Uri.ToString();
                    var binding = _Endpoint.Binding;
                    _Options?.ConfigureBinding(ref binding, address);
                    _Client = new HttpClient { Timeout = binding.SendTimeout };
                }
                return _Client;
            }
        }

        internal object Call(SoapOperationMethod method, object[] args)
        {
            string envelopeNs = IsSoap12 ? "http://www.w3.org/2003/05/soap-envelope" : "http://schemas.xmlsoap.org/soap/envelope/";
            string envelope = "<s:Envelope xmlns:s=\"" + envelopeNs + "\"><s:Body>" + method.BuildBody(args) + "</s:Body></s:Envelope>";

            using var request = new HttpRequestMessage(HttpMethod.Post, _Endpoint.Address.Uri);
            request.Content = new StringContent(envelope, Encoding.UTF8);
            if (IsSoap12)
            {
                var contentType = new MediaTypeHeaderValue("application/soap+xml") { CharSet = "utf-8" };
                if (!string.IsNullOrEmpty(method.SoapAction))
                    contentType.Parameters.Add(new NameValueHeaderValue("action", "\"" + method.SoapAction + "\""));
                request.Content.Headers.ContentType = contentType;
            }
            else
            {
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("text/xml") { CharSet = "utf-8" };
                request.Headers.TryAddWithoutValidation("SOAPAction", "\"" + method.SoapAction + "\"");
            }

            var userName = ClientCredentials.UserName.UserName;
            if (!string.IsNullOrWhiteSpace(userName))
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + ClientCredentials.UserName.Password)));

            using var response = Client.Send(request);
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            var document = new XmlDocument();
            if (!string.IsNullOrWhiteSpace(body) && body.TrimStart().StartsWith("<"))
                document.LoadXml(body);
            else
                response.EnsureSuccessStatusCode();

            var ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("s", envelopeNs);
            var bodyElement = document.SelectSingleNode("/s:Envelope/s:Body", ns) as XmlElement;
            var content = bodyElement?.ChildNodes.OfType<XmlElement>().FirstOrDefault();

            if (content != null && content.LocalName == "Fault" && content.NamespaceURI == envelopeNs)
            {
                // 1.1 faults hold faultstring, 1.2 faults Reason/Text.
                var reason = content.SelectSingleNode("faultstring")?.InnerText
                             ?? content.SelectSingleNode("s:Reason/s:Text", ns)?.InnerText
                             ?? content.InnerText;
                throw new FaultException(reason);
            }

            response.EnsureSuccessStatusCode();
            if (bodyElement == null)
                throw new CommunicationException("The response of " + _Endpoint.Address.Uri + " is not a SOAP envelope.");

            return method.ReadResult(content);
        }

        public void Close()
        {
            _Client?.Dispose();
            _Client = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
