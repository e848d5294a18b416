/*
 * Builds Google Cloud Storage clients for three ways of signing in, and checks that a built client
 * works. The base type holds the StorageClient and project id that the provider code reads, and
 * each subclass constructor fills both before any call is made. The service-account variant reads
 * both from a key file. The token-based variant wraps stored access and refresh tokens in a user
 * credential. The OAuth variant also refreshes an expired token and writes the new values back
 * into the connection info. TestConnection lists the project's buckets and rethrows each failure
 * as an FSException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Selmerel.Localization;
using Google;
using Google.Api.Gax;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Services;
using Google.Apis.Storage.v1;
using Google.Apis.Storage.v1.Data;
using Google.Apis.Util.Store;
using Google.Cloud.Storage.V1;
using ModelContextProtocol.Protocol;

namespace Selmerel.Core.Files;

/// <summary>
/// Shared base for the sign-in variants. Its own constructor sets neither Client nor ProjectId, so
/// a bare instance, as the provider's fallback creates, has a null client.
/// </summary>
public class FSConnectionGoogleCloudStorage : FSConnectionBase
{
    internal StorageClient Client;

    internal string ProjectId;

    public FSConnectionGoogleCloudStorage(FtpConnectInfo info) : base(info)
    {
    }

    public override void TestConnection()
    {
        try
        {
            // On a bare base connection Client is null, so this yields null and the check below
            // reports no buckets instead of throwing a NullReferenceException.
            var buckets = Client?.ListBuckets(ProjectId);

            // Any() enumerates the paged listing, so the first request is sent here and its errors
            // reach the handlers below. A project with zero buckets also counts as a failed test.
            if (buckets == null || !buckets.Any())
            {
                // This FSException is raised inside the try block, so the handlers below catch it
                // again and rewrap it.
                throw new FSException(Localizable.Messages.ProjectDoesNotContainBuckets.Text);
            }
        }
        catch (GoogleApiException exc)
        {
            // For API errors, the message comes from the parsed error response rather than from
            // the exception's own text.
            throw new FSException(exc.Error.Message, exc);
        }
        catch (TokenResponseException exc)
        {
            // Token exchange or refresh failures carry the OAuth error description.
            throw new FSException(exc.Error.ErrorDescription, exc);
        }
        catch (InvalidOperationException exc)
        {
            // Only the first element that SplitCsv returns for the message is kept.
            throw new FSException(exc.Message.SplitCsv().First(), exc);
        }
        catch (Exception exc)
        {
            throw new FSException(exc.Message, exc);
        }
    }
}

/// <summary>
/// Service-account sign-in from a key file whose path is in the authentication settings.
/// </summary>
public class FSConnectionGoogleCloudStorageServiceAccount : FSConnectionGoogleCloudStorage
{
    public FSConnectionGoogleCloudStorageServiceAccount(FtpConnectInfo info) : base(info)
    {
        var file = info.Authentication.FilePath;

        // Checked first, so that a missing file gives a localized message instead of an IO error
        // from the library.
        if (!FilePath.FileExists(file))
        {
            throw new FSException(string.Format(Localizable.Messages.PathProvidedIsInvalidOrDoesNotExistP0.Text, file));
        }

        var credential = GoogleCredential.FromFile(file);

        // The project id is read from the service-account key itself, so the cast succeeds only
        // when the file holds that credential type.
        var cred = (ServiceAccountCredential)credential.UnderlyingCredential;
        this.ProjectId = cred.ProjectId;
        // Written back into the connection info, where the provider's BuildString reads ProjectId
        // for the display string.
        info.Authentication.ProjectId = this.ProjectId;

        Client = StorageClient.Create(credential);
    }
}

/// <summary>
/// Builds a client from the stored client id and secret plus saved access and refresh tokens,
/// without an interactive sign-in.
/// </summary>
public class FSConnectionGoogleCloudStorageTokenBased : FSConnectionGoogleCloudStorage
{
    /// <summary>
    /// Protected so that the OAuth subclass can refresh this credential after the base constructor
    /// has run.
    /// </summary>
    protected UserCredential Credential;

    public FSConnectionGoogleCloudStorageTokenBased(FtpConnectInfo info) : base(info)
    {
        var scopes = new List<string>
        {
            "https://www.googleapis.com/auth/cloud-platform"
        };

        // UserCredential uses this flow to refresh the access token with the client id and secret.
        // The scope requested is the full cloud-platform scope.
        var flow = new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer()
        {
            ClientSecrets = new ClientSecrets()
            {
                ClientId = info.Authentication.ConsumerKey.Value,
                ClientSecret = info.Authentication.ConsumerSecret.Value
            },
            Scopes = scopes
        });

        var token = new TokenResponse()
        {
            AccessToken = info.Authentication.AccessToken,
            RefreshToken = info.Authentication.RefreshToken,
        };

        // Environment.UserName is passed as the credential's user id.
        Credential = new UserCredential(flow, Environment.UserName, token);
       
        // With token sign-in the project id cannot be taken from the credential, so it must come
        // from the settings. CheckForEmptyCredential requires it for BearerToken.
        ProjectId = info.Authentication.ProjectId;


        var storageService = new StorageService(new BaseClientService.Initializer()
        {
            HttpClientInitializer = Credential,
            ApplicationName = StorageClientImpl.ApplicationName,
        });

        // Wrapping a hand-built StorageService makes the client send requests with this user
        // credential.
        Client = new StorageClientImpl(storageService);
    }
}

public class FSConnectionGoogleCloudStoragOAuthAccount : FSConnectionGoogleCloudStorageTokenBased
{

    public FSConnectionGoogleCloudStoragOAuthAccount(FtpConnectInfo info) : base(info)
    {
        try
        {
            // A refresh happens only once the stored expiry has passed. While the token is still
            // valid, the client built by the base constructor is kept.
            if (info.Authentication.TokenExpiryDateTime < DateTime.Now)
            {
                // Waits synchronously on the async refresh, because a constructor cannot await.
                if (Credential.RefreshTokenAsync(CancellationToken.None).GetAwaiter().GetResult())
                {
                    // The refreshed tokens are copied back into the connection info, so the caller
                    // sees the new values.
                    info.Authentication.AccessToken = Credential.Token.AccessToken;
                    info.Authentication.RefreshToken = Credential.Token.RefreshToken;
                    // Expiry is the issue time plus the lifetime. For example, issued at 10:00:00
                    // with ExpiresInSeconds 3600 gives 11:00:00.
                    info.Authentication.TokenExpiryDateTime =
                        Credential.Token.IssuedUtc.AddSeconds((int)Credential.Token.ExpiresInSeconds!);
                }
            
                // A new service and client are built around the refreshed credential and replace
                // the ones made by the base constructor.
                var storageService = new StorageService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = Credential,
                    ApplicationName = StorageClientImpl.ApplicationName,
                });

                Client = new StorageClientImpl(storageService);
            }
        }
        catch (TokenResponseException exc)
        {
            throw new FSException(exc.Error.ErrorDescription, exc);
        }
    }
}

/// <summary>
/// Bearer-token sign-in uses the token-based setup unchanged and does no refresh up front.
/// </summary>
public class FSConnectionGoogleCloudStorageAccessToken : FSConnectionGoogleCloudStorageTokenBased
{
    public FSConnectionGoogleCloudStorageAccessToken(FtpConnectInfo info) : base(info)
    {
    }
}
