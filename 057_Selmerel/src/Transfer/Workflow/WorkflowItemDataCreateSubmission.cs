/*
 * Describes a workflow step that creates a submission through a web API. It holds the API address,
 * credentials, file path, organization and file type ids, and optional notes, channel and reply
 * address, and hands itself to a CreateSubmissionProcessor. Inbound mapping overwrites these from
 * a WorkflowItemDataCreateSubmissionInbound map, matching each path by the property name it
 * contains. GetOrganizations and GetFileTypes share one flow: get a token with the stored
 * credentials, call a list endpoint with a bearer header, and turn the returned entries into an
 * Id-to-Name dictionary.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

using System.Xml.Serialization;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("CreateSubmission")]
    public class WorkflowItemDataCreateSubmission : WorkflowItemDataBuiltIn, IFlowItemDataCreateSubmission, IFlowItemDataPortalConnection
    {
        public WorkflowItemDataCreateSubmission()
        {
            InboundType = typeof(WorkflowItemDataCreateSubmissionInbound);
        }

        /// <summary>
        /// ToString returns FilePath, so the display text is the file path and is null while
        /// FilePath is unset.
        /// </summary>
        public string DisplayText => ToString();

        #region Required Properties

        /// <summary>
        /// Required marks these for the reflection check in WorkflowItemDataBuiltIn.Verify. The
        /// three strings here and FilePath must be non-blank, while the two long ids take the
        /// object check, which tests for null.
        /// </summary>
        [Required, Parameterize(17)]
        public string ApiUrl { get; set; }

        [Required, Parameterize(19)]
        public string UserName { get; set; }

        [Required, Parameterize(21, IsMasked = true)]
        public string Password { get; set; }

        [Required]
        public string FilePath { get; set; }

        [Required]
        public long OrganizationId { get; set; }

        [Required]
        public long FileTypeId { get; set; }

        #endregion

        public string Notes { get; set; }
        public string Channel { get; set; }
        public string EmailResponseTo { get; set; }

        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues,
            IFlowRuntimeContext context = null)
        {
            // Throws InvalidCastException when mappedValue is not the inbound type set in the
            // constructor.
            var inboundMappedValue = (WorkflowItemDataCreateSubmissionInbound)mappedValue;

            foreach (var mappedPath in inboundMappedValues.Keys)
            {
                // Matching is by substring of the whole path text, tried in this order, and the
                // first name found wins. Paths that match no name are skipped without error.
                if (mappedPath.ToString().Contains(nameof(OrganizationId)))
                {
                    // Convert.ToInt64 accepts numbers or numeric strings, so a mapped "42" and a
                    // mapped 42 both give 42; a non-numeric string throws FormatException.
                    long? organizationId = Convert.ToInt64( inboundMappedValues[mappedPath]);
                    if (organizationId != null)
                        OrganizationId = (long)organizationId;
                }
                else if (mappedPath.ToString().Contains(nameof(FileTypeId)))
                {
                    long? fileTypeId = Convert.ToInt64(inboundMappedValues[mappedPath]);
                    if (fileTypeId != null)
                        FileTypeId = (long)fileTypeId;
                }
                else if (mappedPath.ToString().Contains(nameof(ApiUrl)))
                {
                    // Text fields use as string, so a non-string mapped value sets the property to
                    // null.
                    ApiUrl = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(UserName)))
                {
                    UserName = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(Password)))
                {
                    Password = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(FilePath)))
                {
                    FilePath = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(Notes)))
                {
                    Notes = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(Channel)))
                {
                    Channel = inboundMappedValues[mappedPath] as string;
                }
                else if (mappedPath.ToString().Contains(nameof(EmailResponseTo)))
                {
                    EmailResponseTo = inboundMappedValues[mappedPath] as string;
                }
            }
        }

        public override string ToString()
        {
            return FilePath;
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) =>
            new CreateSubmissionProcessor(context, this);

        public Dictionary<long, string> GetOrganizations()
        {
            // IsNullOrEmpty lets whitespace-only values through; a null or empty credential
            // returns null with no request made.
            if(string.IsNullOrEmpty(ApiUrl)|| string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                return null;

            var token = SubmissionAuthenticationToken.GetToken(ApiUrl, UserName, Password);
            // A null token here and a non-success status below both raise ArgumentException with
            // the same message.
            if (token == null)
                throw new ArgumentException(Messages.InvalidApiUrlOrCredentials.Text);

            Dictionary<long, string> output = new();
            // This is plain concatenation, so ApiUrl needs its trailing slash: a base of "base/"
            // gives "base/api/OrganizationList".
            var actionUrl = ApiUrl + "api/OrganizationList";

            // The using declaration disposes the client when the method returns or throws.
            using var client = new HttpClient();

            // The Authorization header is added only for a non-blank access_token; otherwise the
            // request goes out without it.
            if (!string.IsNullOrWhiteSpace(token.access_token))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {token.access_token}");
            }

            // RunAndResult waits for the async call and returns its result, so the method stays
            // synchronous.
            var apiResponse = AsyncHelpers.RunAndResult(() => client.GetAsync(actionUrl), default);
            if (apiResponse.IsSuccessStatusCode)
            {
                var responseStr = AsyncHelpers.RunAndResult(() => apiResponse.Content.ReadAsStringAsync(), default);
                var organizations = JsonConvert.DeserializeObject<EntityList>(responseStr);
                // Dictionary.Add throws ArgumentException if the response lists the same Id twice.
                organizations.data.ForEach(e =>
                {
                    output.Add(e.Id, e.Name);
                });
            }
            else
            {
                throw new ArgumentException(Messages.InvalidApiUrlOrCredentials.Text);
            }

            return output;
        }

        /// <summary>
        /// Follows the same flow as GetOrganizations, against the api/ActiveFileTypeList endpoint.
        /// </summary>
        public Dictionary<long, string> GetFileTypes()
        {
            if (string.IsNullOrEmpty(ApiUrl) || string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                return null;

            var token = SubmissionAuthenticationToken.GetToken(ApiUrl, UserName, Password);
            if (token == null)
                throw new ArgumentException(Messages.InvalidApiUrlOrCredentials.Text);

            Dictionary<long, string> output = new();
            var actionUrl = ApiUrl + "api/ActiveFileTypeList";

            using var client = new HttpClient();

            if (!string.IsNullOrWhiteSpace(token.access_token))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {token.access_token}");
            }

            var apiResponse = AsyncHelpers.RunAndResult(() => client.GetAsync(actionUrl), default);
            if (apiResponse.IsSuccessStatusCode)
            {
                var responseStr = AsyncHelpers.RunAndResult(() => apiResponse.Content.ReadAsStringAsync(), default);
                var uploadConfigs = JsonConvert.DeserializeObject<EntityList>(responseStr);
                uploadConfigs.data.ForEach(e => output.Add(e.Id, e.Name));
            }
            else
            {
                throw new ArgumentException(Messages.InvalidApiUrlOrCredentials.Text);
            }
            return output;
        }

        private class EntityForLookUp
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Deserialization target for both list responses; the code reads only data, where each
        /// entry supplies Id and Name.
        /// </summary>
        private class EntityList
        {
            public int draw { get; set; }
            public int recordsFiltered { get; set; }
            public int recordsTotal { get; set; }
            public List<EntityForLookUp> data { get; set; }
        }
    }

    /// <summary>
    /// Shape of the values an inbound map can supply; ApplyInboundMapValues casts to it and looks
    /// for these names in the path text.
    /// </summary>
    public class WorkflowItemDataCreateSubmissionInbound
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FilePath { get; set; }
        public long OrganizationId { get; set; }
        public long FileTypeId { get; set; }
        public string Notes { get; set; }
        public string Channel { get; set; }
        public string EmailResponseTo { get; set; }
    }
}
