/*
 * Creates an organization record on a remote proxy service for a license, then records on the
 * license whether that worked and persists it. CreateOrganization builds the request from the
 * license and the deployment context, authorizes it with a freshly generated bearer token, posts
 * JSON synchronously and reads back the service's record. The finally block sets the license flag
 * and calls the persister's Save whatever happens, so the outcome is stored even when null is
 * returned.
 */
using Selmerel.Core;
using Selmerel.Core.Server;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Licensing;

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Selmerel.Licensing.Client
{
    public class LicenseCloudOrganizationClient
    {
        private const int timeout = 100;
        private readonly HttpClient _httpClient;

        public LicenseCloudOrganizationClient()
        {
            // Requests running past 100 seconds are cancelled with an exception, which
            // CreateOrganization turns into null.
            _httpClient = new HttpClient(BuildClientHandler())
            {
                Timeout = TimeSpan.FromSeconds(timeout)
            };
        }

        private static HttpClientHandler BuildClientHandler()
        {
            return new HttpClientHandler()
            {
                ClientCertificateOptions = ClientCertificateOption.Manual
            };
        }

        public OrganizationLicense CreateOrganization(License license, ILicensePersister persister)
        {
	        var token = ServiceTokenGenerator.GenerateToken();

	        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
	        
	        var isOrgCreated = false;
	        try
        {
	        var orgRequest =  new OrganizationLicense()
	        {
		        OrganizationId = license.RemoteOrganizationId ?? Guid.Empty,
		        CreateDtTm = DateTime.Now,
		        OrganizationType = JaldaLinContext.IsCloudDeployment ? OrganizationType.Cloud : OrganizationType.Local,
		        LicenseKey = license.Key
	        };

			StringContent content = new StringContent(JsonSerializer.Serialize(orgRequest), Encoding.UTF8, "application/json");

			var endPoint = GetEndPoint();

	        var response = _httpClient.PostAsync(endPoint, content).GetAwaiter().GetResult();

	        if (response.IsSuccessStatusCode)
	        {
		        isOrgCreated = true;
		        return response.Content.ReadAsAsync<OrganizationLicense>().GetAwaiter().GetResult();
	        }
	        return null;
        }
        catch (Exception)
        {
	        return null;
        }
        finally
        {
	        // This runs after either return and after the catch, so a non-success status or an
	        // exception leaves the flag false and that value is still saved.
	        license.IsRemoteOrganizationCreated = isOrgCreated;
	        persister.Save();
        }

        }

        private string GetEndPoint()
        {
            // Trimming a trailing slash keeps a single separator whether or not the configured
            // base ends in "/".
            return $"{ServerConstants.AiProxyServiceUri.TrimEnd('/')}/api/v2/aiproxy/CreateOrganization";
        }
    }
}
