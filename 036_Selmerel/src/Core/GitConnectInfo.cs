/*
 * Holds Git connection settings, a simple validation result and an authentication choice for
 * display; GitConnectInfo starts with no authentication and a committer derived from the current
 * user, and its copy constructor takes the other instance's values.
 */
using System;
using Selmerel.Core.RestApi;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Core
{
    public class GitConnectInfo
    {
        public GitConnectInfo()
        {
            AuthenticationInfo = GetDefaultAuthenticationInfo();
            CommitterInfo = GetDefaultCommitterInfo();
        }
        
        public GitConnectInfo(GitConnectInfo other)
        {
            CommitterInfo = other.CommitterInfo;
            AuthenticationInfo = other.AuthenticationInfo;
        }
        
        public OAuthTokenParam AuthenticationInfo { get; set; }
        public GitCommitterInfo CommitterInfo { get; set; }

        private GitCommitterInfo GetDefaultCommitterInfo()
        {
            // The committer email is formed by appending a fixed domain to the user name taken
            // from JaldaLinContext.UserContext.
            var name = JaldaLinContext.UserContext.Name;
            var email = name + "@example.com";
            return new GitCommitterInfo(name, email);
        }

        private OAuthTokenParam GetDefaultAuthenticationInfo()
        {
            return new OAuthTokenParam() { ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth };
        }
    }    
    
    public class ValidationResult
    {
        public readonly string Message;
        public readonly bool Result;

        public ValidationResult(bool result, string message)
        {
            Result = result;
            Message = message;
        }
    }

    public class GitAuthenticationItem
    {
        public GitAuthenticationItem(ApiSecuritySchemeType type)
        {
            Type = type;
            // Computed once at construction through EnumProcessor's description lookup, not on
            // each read.
            Description = EnumProcessor.GetDescription(type);
        }
        
        public ApiSecuritySchemeType Type { get; }
        public string Description { get; }
    }
}
