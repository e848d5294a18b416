namespace Selmerel.Core;

/// <summary>
/// Specifies enumerated integers for authentication types used by Azure databases.
/// </summary>
public enum AuthenticationType
{
    /// <summary>
    /// Members without explicit values take their position, so inserting a member shifts every
    /// later number.
    /// </summary>
    [EnumDescription("SQL Server Authentication")]
    SqlServerAuth = 0,

    [EnumDescription("Azure Active Directory - Universal with MFA")]
    ActiveDirectoryMFA = 1,

    [EnumDescription("Azure Active Directory - Password")]
    ActiveDirectoryPassword = 2,

    [EnumDescription("Azure Active Directory - Integrated")]
    ActiveDirectoryIntegrated = 3,
}
