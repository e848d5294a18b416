/*
 * String constants for Windows and LDAP user lookup, for user table column names, for dropdown
 * labels and for error keys.
 */
namespace Selmerel.Core;

public static class WindowsUserAuthenticationConstants
{
    public const string FilterString = "samaccountname";
    public const string LdapString = "LDAP://";
    public const string PrincipalString = "userPrincipalName";
    /// <summary>
    /// A greedy pattern that captures the text after the last backslash, so with the replacement
    /// $1, DOMAIN\account becomes account.
    /// </summary>
    public const string RegexParameter1 = @".*\\(.*)";
    public const string RegexParameter2 = "$1";
    /// <summary>
    /// Followed by an account name and BracketChar, this gives the filter (SAMAccountName=account).
    /// </summary>
    public const string SAMString = "(SAMAccountName=";
    public const char BracketChar = ')';
    public const string RegisterColumn = "IsRegistered";
    public const string ActivationColumn = "IsActive";
    public const string UserEmailIdColumn = "UserId";
    public const string UserRolesColumn = "UserRoles";
    public const string SelectRoleDropDownText = "Select Roles";
    public const string NotSelectedDropDownText = "not selected";
    public const string BadRequest = "Bad Request";
    public const string Email = "Email";
    public const string Errors = "errors";
}
