/*
 * Fills placeholder tokens in a command text with tenant directory or user values. Both public
 * methods build a token-to-value map and hand it to Replace, which swaps every occurrence of each
 * token in turn. Values are escaped by doubling single quotes. Only OrganizationParameter is also
 * wrapped in quotes here, so the command text must put quotes around the other tokens itself.
 */
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;
using RestSharp.Serializers.Xml;

namespace Selmerel.DataContracts;

public static class RepoParameterProcessor
{
    public static string FillDeploymentAndStagingDirectoriesForTenant(string command, TenantInfo tenantInfo)
    {
        // Each directory is inserted as the XML of a FilePath object, not as the raw path string.
        string serializedDeploymentDirectory = ConvertToSerializedFilePath(tenantInfo.DeploymentDirectory);
        string serializedStagingDirectory = ConvertToSerializedFilePath(tenantInfo.StagingDirectory);

        var replacements = new Dictionary<string, string>
        {
            { "DeploymentDirectoryParameter", serializedDeploymentDirectory },
            { "StagingDirectoryParameter", serializedStagingDirectory }
        };

        return Replace(command, replacements);
    } 
    
    private static string ConvertToSerializedFilePath(string filePath)
    {
        var xmlSerializer = new DotNetXmlSerializer();
        return xmlSerializer.Serialize(new FilePath(filePath, true));
    }

    public static string FillUserValues(string command, User user)
    {
        // FirstNameParameter must be replaced before NameParameter, because the second token is
        // contained in the first. The listing order here provides that.
        var replacements = new Dictionary<string, string>
        {
            { "FirstNameParameter", user.FirstName },
            { "NameParameter", user.Name },
            { "UserParameter", user.UserName },
            { "EmailAddressParameter", user.EmailAddress },
            { "NormalizedEmailParameter", user.NormalizedEmailAddress },
            { "PasswordHashParameter", user.PasswordHash },
            { "OrganizationParameter", user.OrganizationId?.ToString() ?? "NULL" },
            { "IsActiveParameter", user.IsActive.ToString() },
            { "UserAuthenticationProviderParameter", user.UserAuthenticationProvider.ToString() }
        };

        return Replace(command, replacements);
    }

    private static string Replace(string command, Dictionary<string, string> replacements)
    {
        var commandBuilder = new StringBuilder(command);

        foreach (var kvp in replacements)
        {
            var value = kvp.Key == "OrganizationParameter" ? 
                        HandleValueForOrganizationParam(kvp) : 
                        EscapeSqlLiteral(kvp.Value);

            // StringBuilder.Replace swaps every occurrence of the token. A null value, such as a
            // missing first name, removes the token from the text.
            commandBuilder.Replace(kvp.Key, value);
        }

        return commandBuilder.ToString();
    }

    private static string HandleValueForOrganizationParam(KeyValuePair<string, string> kvp)
    {
        var lValue = kvp.Value;

        // A missing organization id arrives as "NULL" and is written unquoted, as SQL NULL. Any
        // other value is quoted and escaped, so ab'c becomes 'ab''c'.
        return lValue != "NULL" ?
               $"'{EscapeSqlLiteral(lValue)}'" :
               "NULL";
    }

    private static string EscapeSqlLiteral(string value)
    {
        return value?.Replace("'", "''");
    }
}
