/*
 * Exposes blocking methods over an asynchronous WCF SoapClient for the Salesforce SOAP API. Each
 * method passes header objects created once per instance, in the positional order the client's
 * Async method expects, waits through Call, and returns the response's result member. Only
 * describeGlobal copies the session id into the shared SessionHeader. So SessionHeaderValue must
 * be set, and describeGlobal called, before the other session-bearing calls carry a session id.
 * Setting Url swaps in a fresh client once the current one has left the Created state.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Salesforce.WebReference
{
    public class SforceService
    {
        /// <summary>
        /// SetNewAddress replaces this instance rather than reconfiguring it, and every call goes
        /// through whichever client is current.
        /// </summary>
        private SoapClient _RealClient;

        /// <summary>
        /// These header objects are built once, and the same instances go with every call, so any
        /// field set on one stays set for all later requests, as the session id in SessionHeader
        /// does.
        /// </summary>
        private LoginScopeHeader LoginScopeHeader { get; } = new LoginScopeHeader();

        private SessionHeader SessionHeader { get; } = new SessionHeader();

        private CallOptions CallOptions { get; } = new CallOptions();

        private AssignmentRuleHeader AssignmentRuleHeader { get; } = new AssignmentRuleHeader();

        private AllowFieldTruncationHeader AllowFieldTruncationHeader { get; } = new AllowFieldTruncationHeader();

        private DisableFeedTrackingHeader DisableFeedTrackingHeader { get; } = new DisableFeedTrackingHeader();

        private DuplicateRuleHeader DuplicateRuleHeader { get; } = new DuplicateRuleHeader();

        private AllOrNoneHeader AllOrNoneHeader { get; } = new AllOrNoneHeader();

        private StreamingEnabledHeader StreamingEnabledHeader { get; } = new StreamingEnabledHeader();

        private PackageVersion[] PackageVersions { get; } = new PackageVersion[0];

        private LocaleOptions LocaleOptions { get; } = new LocaleOptions();

        private QueryOptions QueryOptions { get; } = new QueryOptions();

        private MruHeader MruHeader { get; } = new MruHeader();

        private DebuggingHeader DebuggingHeader { get; } = new DebuggingHeader();

        private EmailHeader EmailHeader { get; } = new EmailHeader();

        private UserTerritoryDeleteHeader UserTerritoryDeleteHeader { get; } = new UserTerritoryDeleteHeader();

        /// <summary>
        /// This array is get-only and zero-length, so nothing can be added to it, and upsert and
        /// update always send it empty.
        /// </summary>
        public OwnerChangeOption[] OwnerChangeOptions { get; } = new OwnerChangeOption[0];

        public SforceService()
        {
            _RealClient = new SoapClient();
        }

        public string Url
        {
            // AbsoluteUri returns the normalized address, so the string read back can differ from
            // the one assigned, for example gaining a trailing slash after a bare host.
            get => _RealClient?.Endpoint.Address.Uri.AbsoluteUri;
            set => SetNewAddress(value);
        }

        private void SetNewAddress(string value)
        {
            // An opened or faulted WCF client keeps its channel's old address, so it is replaced
            // before the new address is set.
            if (_RealClient.State != CommunicationState.Created)
            {
                _RealClient.Close();
                // The fresh client starts with its default endpoint, which the next line
                // overwrites.
                _RealClient = new SoapClient();
            }

            _RealClient.Endpoint.Address = new EndpointAddress(value);
        }

        public int Timeout { get; internal set; }

        public WebProxy Proxy { get; internal set; }

        public SessionHeader SessionHeaderValue { get; internal set; }

        /// <summary>
        /// Runs the asynchronous call and blocks on Task.Result. A failure there arrives wrapped in
        /// an AggregateException; the catch passes it to FindFirstNonWrapper and throws whatever
        /// that returns.
        /// </summary>
        internal T Call<T>(Func<Task<T>> call, params object[] args)
        {
            try
            {
                return call.Invoke().Result;
            }
            catch (Exception e)
            {
                throw e.FindFirstNonWrapper();
            }
        }

        internal LoginResult login(string userId, string password)
        {
            // Runs before any session exists, so only the login-scope and call-options headers are
            // sent.
            return Call(() => _RealClient.loginAsync(LoginScopeHeader, CallOptions, userId, password)).result;
        }

        internal DescribeGlobalResult describeGlobal()
        {
            // SessionHeaderValue must be non-null or this line throws. The copied id stays in
            // SessionHeader for every later call on this instance.
            SessionHeader.sessionId = SessionHeaderValue.sessionId;

            return Call(() => _RealClient.describeGlobalAsync(SessionHeader, CallOptions, PackageVersions)).result;
        }

        internal DescribeSObjectResult[] describeSObjects(string[] tNames)
        {
            // Uses SessionHeader as left by the most recent describeGlobal. All names in tNames
            // are described in one request.
            return Call(() => _RealClient.describeSObjectsAsync(SessionHeader, CallOptions, PackageVersions,
                LocaleOptions, tNames)).result;
        }

        internal SaveResult[] create(sObject[] objects)
        {
            return Call(() => _RealClient.createAsync(SessionHeader, CallOptions, AssignmentRuleHeader, MruHeader,
                AllowFieldTruncationHeader, DisableFeedTrackingHeader, StreamingEnabledHeader, AllOrNoneHeader,
                DuplicateRuleHeader, LocaleOptions, DebuggingHeader, PackageVersions, EmailHeader, objects)).result;
        }

        internal UpsertResult[] upsert(string externalIdField, sObject[] objects)
        {
            // externalIdField names the field used to match incoming records to existing ones. The
            // headers are positional and must stay in upsertAsync's parameter order.
            return Call(() => _RealClient.upsertAsync(SessionHeader, CallOptions, AssignmentRuleHeader, MruHeader,
                AllowFieldTruncationHeader, DisableFeedTrackingHeader, StreamingEnabledHeader, AllOrNoneHeader,
                DuplicateRuleHeader, LocaleOptions, DebuggingHeader, PackageVersions, EmailHeader, OwnerChangeOptions,
                externalIdField, objects)).result;
        }

        internal DeleteResult[] delete(string[] ids)
        {
            return Call(() => _RealClient.deleteAsync(SessionHeader, CallOptions, PackageVersions,
                UserTerritoryDeleteHeader, EmailHeader, AllowFieldTruncationHeader, DisableFeedTrackingHeader,
                StreamingEnabledHeader, AllOrNoneHeader, DuplicateRuleHeader, LocaleOptions, DebuggingHeader,
                ids)).result;
        }

        internal QueryResult query(string queryText)
        {
            // Returns the first batch of results. The query locator in the returned QueryResult is
            // what queryMore takes to fetch the next batch.
            return Call(() => _RealClient.queryAsync(SessionHeader, CallOptions, QueryOptions, MruHeader,
                PackageVersions, queryText)).result;
        }

        internal QueryResult queryAll(string queryText)
        {
            // In the Salesforce SOAP API, queryAll also returns deleted and archived records. Only
            // the session, call-options and query-options headers go with it.
            return Call(() => _RealClient.queryAllAsync(SessionHeader, CallOptions, QueryOptions, queryText)).result;
        }

        internal SaveResult[] update(sObject[] objects)
        {
            return Call(() => _RealClient.updateAsync(SessionHeader, CallOptions, AssignmentRuleHeader, MruHeader,
                AllowFieldTruncationHeader, DisableFeedTrackingHeader, StreamingEnabledHeader, AllOrNoneHeader,
                DuplicateRuleHeader, LocaleOptions, DebuggingHeader, PackageVersions, EmailHeader, OwnerChangeOptions,
                objects)).result;
        }

        internal QueryResult queryMore(string queryLocator)
        {
            // Takes the locator from a previous query or queryMore result and returns the batch
            // that follows it.
            return Call(() => _RealClient.queryMoreAsync(SessionHeader, CallOptions, QueryOptions, queryLocator))
                .result;
        }
    }
}
