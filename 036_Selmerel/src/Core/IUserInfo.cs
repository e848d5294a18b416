/*
 * Describes the user and client session behind a call. Equals, GetHashCode and ToString are
 * already public on System.Object, so any class meets these members without overriding them.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core;

public interface IUserInfo
{
    Guid ClientSessionGuid { get; set; }
    string Email { get; set; }
    string FullUserName { get; set; }
    string MachineName { get; set; }
    ResourcePermission Permission { get; set; }
    string UserDomain { get; set; }
    string UserName { get; set; }

    bool Equals(object obj);

    int GetHashCode();

    string ToString();
}
