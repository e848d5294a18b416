/*
 * Obtains Azure SQL access tokens silently from an MSAL token cache kept as a file, and keeps that
 * file in step with a copy held on the server. AcquireTokenFromCacheAsync drives the whole path.
 * On a client it first downloads the server copy to a local file. It then builds an MSAL client
 * application bound to that file, picks a cached account and acquires a token under a Polly retry
 * policy. Finally it writes the token and its expiry into the DatabaseInfo and uploads the file
 * back. A static semaphore runs these steps one call at a time, because calls for the same user
 * and client id read and write the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using Polly.Wrap;

namespace Selmerel.Database
{
    public class ActiveDirectoryAuthProvider
    {
        /// <summary>
        /// Static, so only one token acquisition runs at a time across every instance of this
        /// class; it is held from the download of the cache file until its upload.
        /// </summary>
        static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Rebuilt on every acquisition: AuthenticationApiClient sets it and
        /// AcquireTokenFromCacheAsync assigns the same result, so the field holds the most recently
        /// built client.
        /// </summary>
        private IPublicClientApplication _app;
        private StorageCreationProperties _storageProperties;
        /// <summary>
        /// On the server the proxy comes from the current tenant's instance and may be null;
        /// elsewhere it is the client's current server connection.
        /// </summary>
        private static ITransferServerProxyAsync Server =>
            JaldaLinContext.IsServer
                ? JaldaLinContext.GetInstance(TenantContext.TenantName)?.ProxyAsync
                : JaldaLinContext.Client.Servers.CurrentAsync;

        public string CacheFilePath(DatabaseInfo dbInfo)
        {
            return Path.Combine(GetCacheDir(dbInfo), GetCacheFileName(dbInfo));
        }

        /// <summary>
        /// The same name is used for the local file and the server copy, so both sides address one
        /// cache per user and client id; e.g. user "sam" and client id "abc" give
        /// "sam-$abc-msal-cache.txt".
        /// </summary>
        private string GetCacheFileName(DatabaseInfo dbInfo)
        {
            return dbInfo.User + "-$" + dbInfo.ClientId + "-msal-cache.txt";
        }


        /// <summary>
        /// A client keeps its copy in the temp directory. The server uses the tenant's staging
        /// share, falling back to the init directory for an interactive process and to the common
        /// init directory otherwise.
        /// </summary>
        private string GetCacheDir(DatabaseInfo dbInfo)
        {
            string result;
            if (!UsageTracker.IsServer)
            {
                result = TempFileManager.TempDirectory;
            }
            else
            {
                result = JaldaLinContext.GetInstance(TenantContext.TenantName)?.ClusterSettings?.StagingDirectory?.UncPath ?? string.Empty;

                if (string.IsNullOrWhiteSpace(result))
                    result = Environment.UserInteractive ? Common.GetInitDirectory() : Common.GetCommonInitDirectory();
            }

            return result;
        }


        public async Task<AuthenticationResult> AcquireTokenFromCacheAsync(DatabaseInfo dbInfo)
        {
            await _semaphore.WaitAsync();
            try
            {
                // Cleared first, so if the download or the build below throws, no client from an
                // earlier call is left in the field.
                _app = null;
                // On a client this is the local copy just fetched; on the server it is the server
                // path itself, and the upload below does nothing there.
                string cacheFilePath = await DownloadCacheFile(dbInfo);
                _app = await AuthenticationApiClient(dbInfo);


                var accounts = await _app.GetAccountsAsync();

                // MFA logins take the first cached account whatever its name. Other types need an
                // account whose Username equals dbInfo.User, so a cache that holds only other
                // users yields null and the cache-missing error.
                var LoginAccount = GetLoginAccount(dbInfo, accounts);
                if (accounts == null || LoginAccount == null)
                {
                    throw new Exception(Localizable.Messages.TheCacheNotExists.Text);
                }

                string[] scopes = new[] { AzureSqlDbProvider.AzureSqlScope };

                AuthenticationResult result;
                try
                {
                    // Silent acquisition either serves a still-valid cached token or renews it
                    // from the cache. Transient failures are retried by the policy, and whatever
                    // still fails is rethrown as DbProviderException keeping only the message.
                    result = await GetMsalRetryPolicy().ExecuteAsync(() =>
                    {
                        return _app
                            .AcquireTokenSilent(scopes, LoginAccount)
                            .WithForceRefresh(false)
                            .ExecuteAsync();
                    });
                }
                catch (Exception ex)
                {
                    throw new DbProviderException(ex.Message);
                }

                dbInfo.AccessToken = result.AccessToken;
                // Formatted with the current culture's long date and long time patterns joined by
                // a comma, so the text depends on culture and local time zone.
                dbInfo.ExpiresOn = result.ExpiresOn.LocalDateTime.ToLongDateString() + ", " + result.ExpiresOn.LocalDateTime.ToLongTimeString();

                // Sends back any cache changes MSAL wrote to the file during acquisition, so the
                // server copy is current for the next call.
                await UploadCacheFile(cacheFilePath, dbInfo);

                return result;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task UploadCacheFile(string path, DatabaseInfo dbInfo)
        {
            // Only a client uploads. The file goes unencrypted to the same server path it was
            // downloaded from.
            if (!UsageTracker.IsServer)
            {
                var filePath = await GetServerFilePath(dbInfo);
                FileUploadSettings uploadSettings = new FileUploadSettings
                {
                    UserFilePath = path,
                    EncryptFile = false,
                    TargetFilePath = filePath,
                    TargetFileName = Path.GetFileName(filePath)
                };
                await Server.UploadFileOnServer(uploadSettings, false);
            }
        }


        private static IAccount GetLoginAccount(DatabaseInfo dbInfo, IEnumerable<IAccount> accounts)
        {
            if (dbInfo.AuthenticationType != AuthenticationType.ActiveDirectoryMFA)
            {
                return accounts.FirstOrDefault(a => a.Username == dbInfo.User);
            }
            return accounts.FirstOrDefault();
        }

        private async Task<string> DownloadCacheFile(DatabaseInfo dbInfo)
        {
            try
            {
                // Resolved first even on the server, so a failure here is also reported as a
                // missing cache.
                var serverFilePath = await GetServerFilePath(dbInfo);
                
                if (!UsageTracker.IsServer)
                {
                    string cacheFilePath = CacheFilePath(dbInfo);
                    if (FilePath.FileExists(cacheFilePath))
                    {
                        // Any byte-range lock on an existing local copy is released before the
                        // download writes over it; an unlock failure is ignored inside
                        // ReleaseLock.
                        ReleaseLock(cacheFilePath);
                    }

                    await DownloadFileFromServer(cacheFilePath, serverFilePath);

                    return cacheFilePath;
                }

                return serverFilePath;
            }
            catch
            {
                throw new Exception(Localizable.Messages.TheCacheNotExists.Text);
            }
        }

        public async Task<string> GetServerFilePath(DatabaseInfo dbInfo)
        {
            var cachePath = JaldaLinContext.GetInstance(TenantContext.TenantName)?.ClusterSettings?.StagingDirectory?.UncPath ?? string.Empty;
            if (string.IsNullOrWhiteSpace(cachePath))
            {
                // Without a staging share, a full client uses the common init directory, and any
                // other process asks the server for its configured Azure SQL cache path.
                cachePath = JaldaLinContext.IsFullClient ? Common.GetCommonInitDirectory() : (await Server.LoadServerConnectPropertiesGeneralAsync()).AzureSqlCachePath;

            }

            return FilePath.Combine(cachePath, GetCacheFileName(dbInfo));
        }

        public async Task<IPublicClientApplication> AuthenticationApiClient(DatabaseInfo dbInfo)
        {
            try
            {
                var cacheFilePath = CacheFilePath(dbInfo);

                //assumption of either having path for local or setting server for cloud
                var cacheDirectory = "";
                var actualCacheFileName = "";

                // For a cloud path MSAL is pointed at a local copy, and both directory and file
                // name are taken from that copy because its name may differ from the computed
                // cache file name.
                if (CloudPath.IsCloudPath(cacheFilePath))
                {
                    var localCachePath = await CloudPath.GetLocalCopyAsync(cacheFilePath, ".txt");
                    cacheDirectory = Path.GetDirectoryName(localCachePath);
                    actualCacheFileName = Path.GetFileName(localCachePath);
                }
                else
                {
                    cacheDirectory = GetCacheDir(dbInfo);
                    actualCacheFileName = GetCacheFileName(dbInfo);
                }

                // Unprotected storage writes the cache without platform encryption, so the copy
                // can still be read after it moves between machines by download and upload.
                _storageProperties = new StorageCreationPropertiesBuilder(actualCacheFileName, cacheDirectory)
                    .WithUnprotectedFile()
                    .Build();

                _app = PublicClientApplicationBuilder
                    .Create(clientId: dbInfo?.ClientId)
                    .WithAuthority(AadAuthorityAudience.AzureAdMultipleOrgs, true)
                    .WithRedirectUri(dbInfo?.RedirectUri)
                    .Build();

                // Registering the helper makes MSAL load the user token cache from this file and
                // write each change back to it; that file is what the later upload sends.
                var cacheHelper = await MsalCacheHelper.CreateAsync(_storageProperties);
                cacheHelper.RegisterCache(_app.UserTokenCache);

                return _app;
            }       
            catch (CPException)
            {
                throw new Exception(Localizable.Messages.TheCacheNotExists.Text);

            }catch(Exception)
            {
                throw new Exception("file path issue");
            }
        }


        /// <summary>
        /// Opens for reading with shared read/write access so that another open handle does not
        /// block it, then unlocks the whole length; an unlock failure simply returns.
        /// </summary>
        private static void ReleaseLock(string cacheFilePath)
        {
            using (var localStream = File.Open(cacheFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    localStream.Unlock(0, localStream.Length);
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    localStream.Close();
                }
            }
        }

        /// <summary>
        /// Asks the server for the part of the file that starts at StartItem, with the size of that
        /// part capped by MaxCount.
        /// </summary>
        internal static async Task<FileGetPostArgs> FetchFileDataAsync(string tempResult, int StartItem)
        {
            var fileGetRequest = new FileDataRequest()
            {
                StartIndex = StartItem,
                MaxCount = 524288,
                FileToFetch = tempResult
            };
            return await Server.GetFileData(fileGetRequest, false);
        }

        /// <summary>
        /// Chunks are appended in order, and StartItem advances by the bytes actually received;
        /// e.g. chunks of 500 and then 100 move it 0 → 500 → 600. A chunk with null data is
        /// skipped, but the loop still follows MoreData.
        /// </summary>
        private static async Task DownloadFileFromServer(string ResultFilePath, string serverFilePath)
        {
            var StartItem = 0;
            await using var fileStream = CPFileStream.CreateWrite(ResultFilePath);
            await using var writer = new BinaryWriter(fileStream);

            FileGetPostArgs filePostArgs;
            do
            {
                filePostArgs = await FetchFileDataAsync(serverFilePath, StartItem);
                if (filePostArgs.Data == null) continue;
                StartItem += filePostArgs.Data.Length;
                writer.Write(filePostArgs.Data);
            } while (filePostArgs.MoreData);

        }

        /// <summary>
        /// Allows up to five retries after the first attempt. The wait before each retry is
        /// whatever the predicate last wrote into retryAfter: the Retry-After value of an MSAL
        /// service exception, otherwise zero.
        /// </summary>
        private static AsyncRetryPolicy GetMsalRetryPolicy()
        {
            TimeSpan retryAfter = TimeSpan.FromSeconds(2);

            var policy = Policy.Handle<Exception>(ex => IsMsalRetryableException(ex, out retryAfter))
                                .WaitAndRetryAsync(5, _ => retryAfter);
                                

            return policy;
        }

        /// <summary>
        /// HttpRequestException is always retried with zero wait. MSAL exceptions are retried only
        /// when marked retryable, and only service exceptions supply a Retry-After wait. Anything
        /// else propagates at once.
        /// </summary>
        private static bool IsMsalRetryableException(Exception ex, out TimeSpan retryAfter)
        {
            retryAfter = TimeSpan.Zero;
            
            if (ex is System.Net.Http.HttpRequestException)
                return true;

            if (ex is not MsalException msalException || !msalException.IsRetryable)
                return false;

            if (msalException is MsalServiceException msalServiceException)
                retryAfter = GetRetryAfterValue(msalServiceException.Headers);

            return true;
        }

        /// <summary>
        /// An absolute Retry-After date becomes the time left from now; a delta is used as given; a
        /// missing header gives zero.
        /// </summary>
        private static TimeSpan GetRetryAfterValue(HttpResponseHeaders headers)
        {
            if (headers?.RetryAfter?.Date is {} absoluteRetryAfter)
                return absoluteRetryAfter - DateTimeOffset.Now;
            
            if (headers?.RetryAfter?.Delta is {} relativeRetryAfter)
                return relativeRetryAfter;
            
            return TimeSpan.Zero;
        }
    }
}
