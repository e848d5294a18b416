/*
 * Manages repositories in one fixed GitHub organisation by acting as a GitHub App. Each public
 * operation first signs a short-lived JWT with the app's private key and exchanges it for an
 * installation access token. It then calls the GitHub REST API, either directly over HttpClient or
 * through Octokit. Tokens are not cached, so each operation first makes two requests to GitHub.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Microsoft.IdentityModel.Tokens;
using Octokit;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    public partial class GitHubRepositoryManager : IGitRepositoryManager
    { 
        private readonly string _appId;
        private readonly string _privateKey;
        private readonly long _installationId;

        public GitHubRepositoryManager()
        {
            _appId = "";
            _privateKey = "";
            _installationId = -1;
        }

        /// <summary>
        /// Creates a private repository with an initial commit and returns its id, name, clone URL
        /// and owner. A 403 response logs the body and throws with a permission hint; any other
        /// failure status throws from EnsureSuccessStatusCode.
        /// </summary>
        public async Task<CloudGitRepositoryInfo?> CreateRepositoryAsync(string repositoryName)
        {
            var jwtToken = GenerateJwtToken();

            var accessToken = await GetInstallationTokenAsync(jwtToken);
            Console.WriteLine("Access Token acquired.");


            using var client = new HttpClient();
            // The installation token uses the "token" scheme here, while the app JWT further below
            // is sent with "Bearer".
            client.DefaultRequestHeaders.Add("Authorization", $"token {accessToken}");
            client.DefaultRequestHeaders.Add("Accept", "application/vnd.github+json");
            // GitHub rejects API requests that have no User-Agent header.
            client.DefaultRequestHeaders.Add("User-Agent", "SelmerelLorlavia");

            var jsonContent = new StringContent(JsonSerializer.Serialize(new
            {
                name = repositoryName,
                description = "Repository for tenant",
                @private = true,
                auto_init = true
            }), Encoding.UTF8, "application/json");

            // Send request to create the repository
            var response = await client.PostAsync($"https://api.github.com/orgs/SelmerelLorlavia/repos", jsonContent);

            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                var responseBody = await response.Content.ReadAsStringAsync();
                Console.WriteLine("Forbidden: " + responseBody);
                throw new Exception("Forbidden: Check if your GitHub App has repository creation permissions.");
            }

            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync();

            return CreateCloudGitRepositoryInfo(responseString);
        }

        /// <summary>
        /// Reads GitHub's repository creation response: its id, name, clone URL and owning
        /// organisation.
        /// </summary>
        private static CloudGitRepositoryInfo CreateCloudGitRepositoryInfo(string responseString)
        {
            using var document = JsonDocument.Parse(responseString);
            var root = document.RootElement;

            // GetRawText keeps the numeric id as written, e.g. 123456 becomes the string "123456".
            // ProjectName is null when the response has no owner object.
            return new CloudGitRepositoryInfo
            {
                RepositoryId = root.GetProperty("id").GetRawText(),
                RepositoryName = root.GetProperty("name").GetString(),
                RemoteUrl = root.GetProperty("clone_url").GetString(),
                ProjectName = root.TryGetProperty("owner", out var owner) ? owner.GetProperty("login").GetString() : null
            };
        }

        /// <summary>
        /// Deletes the repository under the fixed organisation through Octokit with a fresh
        /// installation token; failures reported by GitHub propagate.
        /// </summary>
        public async Task DeleteRepositoryAsync(string tenantId, string repositoryId)
        {
            var jwtToken = GenerateJwtToken();
            var accessToken = await GetInstallationTokenAsync(jwtToken);
            var githubClient = new GitHubClient(new ProductHeaderValue("SelmerelLorlavia"))
            {
                Credentials = new Credentials(accessToken)
            };

            await githubClient.Repository.Delete("SelmerelLorlavia", repositoryId);
        }


        /// <summary>
        /// Only a not-found response maps to false; other Octokit errors, such as authentication
        /// failures, propagate.
        /// </summary>
        public async Task<bool> RepositoryExistsAsync(string tenantId, string repositoryName)
        {
            var jwtToken = GenerateJwtToken(); 
            var accessToken = await GetInstallationTokenAsync(jwtToken);
            var githubClient = new GitHubClient(new ProductHeaderValue("SelmerelLorlavia"))
            {
                Credentials = new Credentials(accessToken)
            };

            try
            {
                var repository = await githubClient.Repository.Get("SelmerelLorlavia", repositoryName);
                return repository != null;
            }
            catch (NotFoundException)
            {
                return false;
            }
        }


        /// <summary>
        /// Builds the app JWT with the app id as issuer and no audience, signed RS256 with an RSA
        /// key imported from PEM. It is issued now and expires ten minutes later. The iat and exp
        /// claims are Unix seconds, so an iat of t gives an exp of t + 600.
        /// </summary>
        public string GenerateJwtToken()
        {
            var rsa = RSA.Create();
            rsa.ImportFromPem(_privateKey.AsSpan());

            var issuedAt = DateTimeOffset.UtcNow;
            var expiresAt = issuedAt.AddMinutes(10);
            var claims = new List<Claim>
            {
                new Claim("iat", issuedAt.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                new Claim("exp", expiresAt.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64)
            };

            var token = new JwtSecurityToken(
                _appId,
                null,
                claims,
                issuedAt.UtcDateTime,
                expiresAt.UtcDateTime,
                new SigningCredentials(new RsaSecurityKey(rsa), SecurityAlgorithms.RsaSha256)
            );

            var handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(token);
        }

        /// <summary>
        /// Posts the JWT to the installation token endpoint for the stored installation id and
        /// returns the "token" field of the JSON reply; a non-success status throws.
        /// </summary>
        private async Task<string> GetInstallationTokenAsync(string jwtToken)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", $"Bearer {jwtToken}");
            client.DefaultRequestHeaders.Add("Accept", "application/vnd.github+json");
            client.DefaultRequestHeaders.Add("User-Agent", "SelmerelLorlavia");

            var installationTokenUrl = $"https://api.github.com/app/installations/{_installationId}/access_tokens";
            var response = await client.PostAsync(installationTokenUrl, null);

            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadFromJsonAsync<JsonElement>();
            return json.GetProperty("token").GetString();
        }
    }
}
