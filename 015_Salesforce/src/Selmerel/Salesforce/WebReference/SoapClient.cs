using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Client of the Salesforce partner SOAP API. Each operation posts a SOAP 1.1 envelope with the
    /// given headers to Endpoint.Address, reads the result elements of the response with
    /// XmlSerializer and throws a SOAP fault as FaultException&lt;detail&gt; (or FaultException when
    /// the detail is not one this client knows). A transport failure leaves State Faulted.
    /// </summary>
    public class SoapClient
    {
        public const string PartnerNamespace = "urn:partner.soap.sforce.com";

        private const string EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private static readonly HttpClient _Http = new HttpClient();

        private static readonly ConcurrentDictionary<string, XmlSerializer> _Serializers =
            new ConcurrentDictionary<string, XmlSerializer>();

        public SoapEndpoint Endpoint { get; } = new SoapEndpoint();

        public CommunicationState State { get; private set; } = CommunicationState.Created;

        public void Close()
        {
            State = CommunicationState.Closed;
        }

        public Task<SoapResponse<LoginResult>> loginAsync(LoginScopeHeader loginScopeHeader, CallOptions callOptions,
            string username, string password)
        {
            return CallAsync<LoginResult>("login", new object[] { loginScopeHeader, callOptions },
                Tuple.Create<string, object>("username", username), Tuple.Create<string, object>("password", password));
        }

        public Task<SoapResponse<DescribeGlobalResult>> describeGlobalAsync(SessionHeader sessionHeader,
            CallOptions callOptions, PackageVersion[] packageVersions)
        {
            return CallAsync<DescribeGlobalResult>("describeGlobal",
                new object[] { sessionHeader, callOptions, PackageVersionHeader(packageVersions) });
        }

        public Task<SoapResponse<DescribeSObjectResult[]>> describeSObjectsAsync(SessionHeader sessionHeader,
            CallOptions callOptions, PackageVersion[] packageVersions, LocaleOptions localeOptions, string[] sObjectType)
        {
            return CallAsync<DescribeSObjectResult[]>("describeSObjects",
                new object[] { sessionHeader, callOptions, PackageVersionHeader(packageVersions), localeOptions },
                Tuple.Create<string, object>("sObjectType", sObjectType));
        }

        public Task<SoapResponse<SaveResult[]>> createAsync(SessionHeader sessionHeader, CallOptions callOptions,
            AssignmentRuleHeader assignmentRuleHeader, MruHeader mruHeader,
            AllowFieldTruncationHeader allowFieldTruncationHeader, DisableFeedTrackingHeader disableFeedTrackingHeader,
            StreamingEnabledHeader streamingEnabledHeader, AllOrNoneHeader allOrNoneHeader,
            DuplicateRuleHeader duplicateRuleHeader, LocaleOptions localeOptions, DebuggingHeader debuggingHeader,
            PackageVersion[] packageVersions, EmailHeader emailHeader, sObject[] sObjects)
        {
            return CallAsync<SaveResult[]>("create",
                new object[]
                {
                    sessionHeader, callOptions, assignmentRuleHeader, mruHeader, allowFieldTruncationHeader,
                    disableFeedTrackingHeader, streamingEnabledHeader, allOrNoneHeader, duplicateRuleHeader,
                    localeOptions, debuggingHeader, PackageVersionHeader(packageVersions), emailHeader
                },
                Tuple.Create<string, object>("sObjects", sObjects));
        }

        public Task<SoapResponse<SaveResult[]>> updateAsync(SessionHeader sessionHeader, CallOptions callOptions,
            AssignmentRuleHeader assignmentRuleHeader, MruHeader mruHeader,
            AllowFieldTruncationHeader allowFieldTruncationHeader, DisableFeedTrackingHeader disableFeedTrackingHeader,
            StreamingEnabledHeader streamingEnabledHeader, AllOrNoneHeader allOrNoneHeader,
            DuplicateRuleHeader duplicateRuleHeader, LocaleOptions localeOptions, DebuggingHeader debuggingHeader,
            PackageVersion[] packageVersions, EmailHeader emailHeader, OwnerChangeOption[] ownerChangeOptions,
            sObject[] sObjects)
        {
            return CallAsync<SaveResult[]>("update",
                new object[]
                {
                    sessionHeader, callOptions, assignmentRuleHeader, mruHeader, allowFieldTruncationHeader,
                    disableFeedTrackingHeader, streamingEnabledHeader, allOrNoneHeader, duplicateRuleHeader,
                    localeOptions, debuggingHeader, PackageVersionHeader(packageVersions), emailHeader,
                    OwnerChangeOptionsHeader(ownerChangeOptions)
                },
                Tuple.Create<string, object>("sObjects", sObjects));
        }

        public Task<SoapResponse<UpsertResult[]>> upsertAsync(SessionHeader sessionHeader, CallOptions callOptions,
            AssignmentRuleHeader assignmentRuleHeader, MruHeader mruHeader,
            AllowFieldTruncationHeader allowFieldTruncationHeader, DisableFeedTrackingHeader disableFeedTrackingHeader,
            StreamingEnabledHeader streamingEnabledHeader, AllOrNoneHeader allOrNoneHeader,
            DuplicateRuleHeader duplicateRuleHeader, LocaleOptions localeOptions, DebuggingHeader debuggingHeader,
            PackageVersion[] packageVersions, EmailHeader emailHeader, OwnerChangeOption[] ownerChangeOptions,
            string externalIDFieldName, sObject[] sObjects)
        {
            return CallAsync<UpsertResult[]>("upsert",
                new object[]
                {
                    sessionHeader, callOptions, assignmentRuleHeader, mruHeader, allowFieldTruncationHeader,
                    disableFeedTrackingHeader, streamingEnabledHeader, allOrNoneHeader, duplicateRuleHeader,
                    localeOptions, debuggingHeader, PackageVersionHeader(packageVersions), emailHeader,
                    OwnerChangeOptionsHeader(ownerChangeOptions)
                },
                Tuple.Create<string, object>("externalIDFieldName", externalIDFieldName),
                Tuple.Create<string, object>("sObjects", sObjects));
        }

        public Task<SoapResponse<DeleteResult[]>> deleteAsync(SessionHeader sessionHeader, CallOptions callOptions,
            PackageVersion[] packageVersions, UserTerritoryDeleteHeader userTerritoryDeleteHeader,
            EmailHeader emailHeader, AllowFieldTruncationHeader allowFieldTruncationHeader,
            DisableFeedTrackingHeader disableFeedTrackingHeader, StreamingEnabledHeader streamingEnabledHeader,
            AllOrNoneHeader allOrNoneHeader, DuplicateRuleHeader duplicateRuleHeader, LocaleOptions localeOptions,
            DebuggingHeader debuggingHeader, string[] ids)
        {
            return CallAsync<DeleteResult[]>("delete",
                new object[]
                {
                    sessionHeader, callOptions, PackageVersionHeader(packageVersions), userTerritoryDeleteHeader,
                    emailHeader, allowFieldTruncationHeader, disableFeedTrackingHeader, streamingEnabledHeader,
                    allOrNoneHeader, duplicateRuleHeader, localeOptions, debuggingHeader
                },
                Tuple.Create<string, object>("ids", ids));
        }

        public Task<SoapResponse<QueryResult>> queryAsync(SessionHeader sessionHeader, CallOptions callOptions,
            QueryOptions queryOptions, MruHeader mruHeader, PackageVersion[] packageVersions, string queryString)
        {
            return CallAsync<QueryResult>("query",
                new object[] { sessionHeader, callOptions, queryOptions, mruHeader, PackageVersionHeader(packageVersions) },
                Tuple.Create<string, object>("queryString", queryString));
        }

        public Task<SoapResponse<QueryResult>> queryAllAsync(SessionHeader sessionHeader, CallOptions callOptions,
            QueryOptions queryOptions, string queryString)
        {
            return CallAsync<QueryResult>("queryAll", new object[] { sessionHeader, callOptions, queryOptions },
                Tuple.Create<string, object>("queryString", queryString));
        }

        public Task<SoapResponse<QueryResult>> queryMoreAsync(SessionHeader sessionHeader, CallOptions callOptions,
            QueryOptions queryOptions, string queryLocator)
        {
            return CallAsync<QueryResult>("queryMore", new object[] { sessionHeader, callOptions, queryOptions },
                Tuple.Create<string, object>("queryLocator", queryLocator));
        }

        /// <summary>
        /// List headers go out as one header element holding the entries; an empty list is left out.
        /// </summary>
        private static Tuple<string, object> PackageVersionHeader(PackageVersion[] packageVersions) =>
            Tuple.Create<string, object>("PackageVersionHeader", packageVersions);

        private static Tuple<string, object> OwnerChangeOptionsHeader(OwnerChangeOption[] ownerChangeOptions) =>
            Tuple.Create<string, object>("OwnerChangeOptions", ownerChangeOptions);

        private async Task<SoapResponse<T>> CallAsync<T>(string operation, object[] headers,
            params Tuple<string, object>[] parameters)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Endpoint.Address.Uri)
            {
                Content = new StringContent(BuildEnvelope(operation, headers, parameters), Encoding.UTF8, "text/xml")
            };
            request.Headers.Add("SOAPAction", "\"\"");

            HttpResponseMessage response;
            string body;
            try
            {
                State = CommunicationState.Opened;
                response = await _Http.SendAsync(request).ConfigureAwait(false);
                body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (HttpRequestException)
            {
                State = CommunicationState.Faulted;
                throw;
            }

            var document = new XmlDocument();
            try
            {
                document.LoadXml(body);
            }
            catch (XmlException)
            {
                // Not a SOAP answer at all: report the HTTP status.
                response.EnsureSuccessStatusCode();
                throw;
            }

            var bodyElement = document.DocumentElement?.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.LocalName == "Body" && e.NamespaceURI == EnvelopeNamespace);
            var content = bodyElement?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (content == null)
            {
                response.EnsureSuccessStatusCode();
                throw new CommunicationException($"The response to {operation} has no SOAP body.");
            }
            if (content.LocalName == "Fault" && content.NamespaceURI == EnvelopeNamespace)
                throw ReadFault(content);

            var results = content.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "result").ToArray();
            var answer = new SoapResponse<T>();
            if (typeof(T).IsArray)
            {
                var itemType = typeof(T).GetElementType();
                var array = Array.CreateInstance(itemType, results.Length);
                for (var i = 0; i < results.Length; i++)
                    array.SetValue(Deserialize(itemType, results[i]), i);
                answer.result = (T)(object)array;
            }
            else if (results.Length > 0)
            {
                answer.result = (T)Deserialize(typeof(T), results[0]);
            }
            return answer;
        }

        private static string BuildEnvelope(string operation, object[] headers, Tuple<string, object>[] parameters)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("soapenv", "Envelope", EnvelopeNamespace);
                writer.WriteStartElement("soapenv", "Header", EnvelopeNamespace);
                foreach (var header in headers)
                {
                    if (header is Tuple<string, object> list)
                    {
                        var entries = (Array)list.Item2;
                        if (entries == null || entries.Length == 0)
                            continue;
                        writer.WriteStartElement(list.Item1, PartnerNamespace);
                        foreach (var entry in entries)
                            Serialize(writer, entry.GetType().Name, entry);
                        writer.WriteEndElement();
                    }
                    else if (header != null && !IsEmpty(header))
                    {
                        Serialize(writer, header.GetType().Name, header);
                    }
                }
                writer.WriteEndElement();
                writer.WriteStartElement("soapenv", "Body", EnvelopeNamespace);
                writer.WriteStartElement(operation, PartnerNamespace);
                foreach (var parameter in parameters)
                {
                    if (parameter.Item2 is Array values)
                    {
                        foreach (var value in values)
                            Serialize(writer, parameter.Item1, value);
                    }
                    else if (parameter.Item2 != null)
                    {
                        Serialize(writer, parameter.Item1, parameter.Item2);
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// A header whose properties are all unset carries nothing and is not sent.
        /// </summary>
        private static bool IsEmpty(object header) =>
            header.GetType().GetProperties().All(p => p.GetValue(header) == null);

        private static void Serialize(XmlWriter writer, string elementName, object value)
        {
            if (value is string text)
            {
                writer.WriteElementString(elementName, PartnerNamespace, text);
                return;
            }
            var names = new XmlSerializerNamespaces();
            names.Add("", PartnerNamespace);
            GetSerializer(value.GetType(), elementName, PartnerNamespace).Serialize(writer, value, names);
        }

        private static object Deserialize(Type type, XmlElement element)
        {
            using (var reader = new XmlNodeReader(element))
                return GetSerializer(type, element.LocalName, element.NamespaceURI).Deserialize(reader);
        }

        private static XmlSerializer GetSerializer(Type type, string elementName, string elementNamespace) =>
            _Serializers.GetOrAdd(type.FullName + "|" + elementNamespace + "|" + elementName,
                key => new XmlSerializer(type, new XmlRootAttribute(elementName) { Namespace = elementNamespace }));

        /// <summary>
        /// A fault whose detail names a fault type of this namespace (such as InvalidSObjectFault)
        /// becomes FaultException of that type; any other fault becomes a plain FaultException.
        /// </summary>
        private static Exception ReadFault(XmlElement fault)
        {
            var code = fault.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "faultcode")?.InnerText;
            var reason = fault.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "faultstring")?.InnerText;
            var faultCode = new FaultCode(string.IsNullOrEmpty(code) ? "Server" : code);
            var faultReason = new FaultReason(reason ?? string.Empty);

            var detail = fault.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "detail")
                ?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            var detailType = detail == null ? null : typeof(ApiFault).Assembly.GetType(
                typeof(ApiFault).Namespace + "." + detail.LocalName);
            if (detailType != null && typeof(ApiFault).IsAssignableFrom(detailType))
            {
                try
                {
                    var value = Deserialize(detailType, detail);
                    return (Exception)typeof(SoapClient).GetMethod(nameof(DetailFault),
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .MakeGenericMethod(detailType).Invoke(null, new[] { value, faultReason, faultCode });
                }
                catch (InvalidOperationException)
                {
                    // The detail holds a value this client does not know (e.g. an unlisted code).
                }
            }
            return new FaultException(faultReason, faultCode, null);
        }

        private static Exception DetailFault<TDetail>(TDetail detail, FaultReason reason, FaultCode code) =>
            new FaultException<TDetail>(detail, reason, code);
    }
}
