/*
 * Creates default user records and provides small helpers for user data. Both BuildDefaultUser
 * overloads return an active, unlocked, email-confirmed user holding the ROOT role from RootRole.
 * The first overload builds the fixed local admin. The second builds a user keyed entirely on an
 * email address, set to the AzureAuthentication provider and with no password hash.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

public static class UserProcessingUtility
{
    /// <summary>
    /// XML form of a string array holding the single role ROOT, stored in the XmlData of each
    /// default user.
    /// </summary>
    public static string RootRole = @"<?xml version=""1.0"" encoding=""utf-16""?>  <ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">    <string>ROOT</string>  </ArrayOfString>";

    /// <summary>
    /// Builds the built-in admin account for the local provider, with the ROOT role and the fixed
    /// password hash of the password "admin" (ASP.NET Identity's V3 format), which the first sign-in
    /// of a new repository uses.
    /// </summary>
    public static User BuildDefaultUser(Guid? organizationId = null)
    {
        // Only the organization varies between calls; every other field is constant.
        return new User
               {
                   Name = "ADMIN",
                   FirstName = "admin",
                   UserName = "admin",
                   IsLockedOut = false,
                   EmailConfirmed = true,
                   EmailAddress = "admin@company.example",
                   SecurityStamp = null,
                   NormalizedEmailAddress = "ADMIN@COMPANY.EXAMPLE",
                   OrganizationId = organizationId,
                   Password = null,
                   PasswordHash = "AQAATITRVZzbMRVTKOKeoMu8BmZpLX9sqmQQPpJg0JUDE/L9xq7zN6zkdoTQiviGBCDmuE4yV4zDivHivt==",
                   UserAuthenticationProvider = UserAuthenticationProvider.Lorlavia,
                   Platform = Platform.Lorlavia,
                   XmlData = RootRole,
                   IsActive = true
               };
    }

    /// <summary>
    /// The email serves as name, user name and address. Its upper-case form, taken with the current
    /// culture, fills NormalizedEmailAddress, and FirstName stays null.
    /// </summary>
    public static User BuildDefaultUser(string email, Guid? organizationId, Platform platform = Platform.Lorlavia)
    {
        return new User
               {
                   Name = email,
                   FirstName = null,
                   UserName = email,
                   IsLockedOut = false,
                   EmailConfirmed = true,
                   EmailAddress = email,
                   SecurityStamp = null,
                   NormalizedEmailAddress = email.ToUpper(),
                   OrganizationId = organizationId,
                   Password = null,
                   PasswordHash = null,
                   UserAuthenticationProvider = UserAuthenticationProvider.AzureAuthentication,
                   Platform = platform,
                   XmlData = RootRole,
                   IsActive = true
               };
    }

    public static string GetUsernameFromEmail(string email)
    {
        var atIndex = email.IndexOf('@');
        // A missing '@' gives -1 and a leading '@' gives 0, and both are rejected. Otherwise
        // everything before the first '@' is returned: an '@' at index 3 yields the first three
        // characters.
        if (atIndex <= 0) throw new ArgumentException("Invalid email format", nameof(email));
        return email.Substring(0, atIndex);
    }

    public static string CreateRoleInXml(string[] roles)
    {
        return XmlConverter.ClassObjectToXml(roles);
    }
}
