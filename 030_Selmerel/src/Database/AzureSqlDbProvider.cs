/*
 * Connects to Azure SQL through the SQL Server provider and adds Azure Active Directory access
 * tokens. For any authentication other than SQL Server login, CreateConnection checks the token
 * held in DatabaseInfo. It refreshes that token through ActiveDirectoryAuthProvider when the token
 * is near or past expiry, then sets it on the connection. The constructor fixes the capability
 * flags, and the provider supplies Azure-specific code generation and CDC.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Microsoft.Data.SqlClient;
using Microsoft.Identity.Client;

namespace Selmerel.Database;

public class AzureSqlDbProvider : SqlDbProviderMicrosoft
{
    public override string LicenseCode { get; set; } = "AzureSql";

    public readonly ActiveDirectoryAuthProvider AuthProvider;
    /// <summary>
    /// The scope requested during silent token acquisition in ActiveDirectoryAuthProvider.
    /// </summary>
    public const string AzureSqlScope = "https://database.windows.net//.default";
    public const string AzureSqlErrorCode1 = "unknown_user_type";
    public const string AzureSqlErrorCode2 = "unknown_user";

    public AzureSqlDbProvider(IDbProviderDriver driver)
        : base(driver)
    {
        _ProviderType = DataProviderType.AzureSql;
        SupportsCrossDatabaseJoins = false;
        SupportsWinAuthentication = false;
        SupportsForwardEngineering = true;
        SupportsReverseEngineering = true;
        SupportsDatabaseCdc = true;
        // The repository is offered only in cloud deployments.
        SupportsRepository = JaldaLinContext.IsCloudDeployment;
        SupportsUpdateWithTempTable = true;
        Name = "Azure SQL Server";
        AuthProvider = new ActiveDirectoryAuthProvider();
    }

    public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
    {
        return new SqlCodeGeneratorAzureSql(sql, this, dbInfo);
    }

    public override ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
    {
        return new AzureSqlServerCdcProvider(options);
    }

    public override IDbConnection CreateConnection(DatabaseInfo dbinfo)
    {
        try
        {
            var connection = base.CreateConnection(dbinfo);
            if (dbinfo.AuthenticationType == AuthenticationType.SqlServerAuth)
            {
                return connection;
            }


            // Only an existing token is checked and refreshed; an empty one is passed to the
            // connection unchanged.
            if (!string.IsNullOrEmpty(dbinfo.AccessToken))
            {
                var tokenExpiryDateTimeInUTC = OAuth2HelperMethods.GetTokenExpiryDateTimeInUTC(dbinfo.AccessToken);

                // Check token expiry date/time and acquire new access token 15 minutes before token expiry
                if (tokenExpiryDateTimeInUTC == new DateTime() || DateTime.UtcNow >= tokenExpiryDateTimeInUTC.AddMinutes(-15))
                {
                    // An expiry that cannot be read comes back as the default DateTime and also
                    // forces a refresh; e.g. a token that expires at 10:00 UTC is refreshed from
                    // 09:45 on. RunAndWait blocks this synchronous call until the new token is in
                    // dbinfo.
                    AsyncHelpers.RunAndWait(() => AuthProvider.AcquireTokenFromCacheAsync(dbinfo));
                }
            }

            // Only these two connection types receive the token; a connection of any other type is
            // returned without one.
            switch (connection)
            {
                case SqlConnection connectionClient:
                    connectionClient.AccessToken = dbinfo.AccessToken;
                    break;
                case DbConnectionClient connectionClient:
                    connectionClient.AccessToken = dbinfo.AccessToken;
                    break;
            }
            return connection;
        }
        catch (Exception e)
        {
            // Any failure, including a failed refresh, is wrapped with the original as the inner
            // exception.
            throw new DbProviderException(e.Message, e);
        }
    }

    public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
    {
        var details = Localizable.Strings.AzureSqlServer;
        if (info.UseCurrentDatabase)
        {
            details += Localizable.Strings.UseCurrentWorkingDatabase;
        }
        else
        {
            if (!includeDatabase)
            {
                details = details + " " + info.Server + "; ";
            }
            else
            {
                details += string.Format(Localizable.Strings.P0_DBP1, info.Server, info.Database);
            }
            if (info.UseWindowsAuthentication)
            {
                details += Localizable.Strings.Trusted;
            }
            else
            {
                details += string.Format(Localizable.Strings.UserP0, info.User);
            }
        }
        return details;
    }

    public override bool AreDbInfoEqual(DatabaseInfo dbInfo1, DatabaseInfo dbInfo2)
    {
        // The token and its expiry text are compared as well, so two otherwise equal infos differ
        // once either one has refreshed its token.
        if (!base.AreDbInfoEqual(dbInfo1, dbInfo2)) return false;

        if (dbInfo1.RedirectUri != dbInfo2.RedirectUri ||
            dbInfo1.AccessToken != dbInfo2.AccessToken ||
            dbInfo1.ExpiresOn != dbInfo2.ExpiresOn ||
            dbInfo1.ClientId != dbInfo2.ClientId) return false;

        return true;
    }
}
