using System;
using System.Xml.Serialization;

namespace Selmerel.Core;

[Serializable]
public class UserInfo : IUserInfo
{
    private static UserInfo _CurrentUser;
    public static UserInfo CurrentUser;

    /// <summary>
    /// Default constructor for use with XML serialization
    /// </summary>
    public UserInfo ()
    {
        ClientSessionGuid = Guid.NewGuid ();
    }

    /// <summary>
    /// The type initializer needs JaldaLinContext.Client before any instance can exist, because
    /// the bool constructor reads it. On a full client, CurrentUser is then replaced with an
    /// environment user that gets a fresh session Guid.
    /// </summary>
    static UserInfo ()
    {
        var user = new UserInfo (true);
        _CurrentUser = user;
        _CurrentUser = user;
        CurrentUser = user;
        if (JaldaLinContext.ProductType == ProductType.ClientFull)
        {
            CurrentUser = new UserInfo (Environment.UserName, Environment.UserDomainName)
            {
                MachineName = Environment.MachineName,
                ClientSessionGuid = Guid.NewGuid ()
            };
        }
    }

    /// <summary>
    /// A null source copies from CurrentUser instead.
    /// </summary>
    public UserInfo (UserInfo source)
    {
        var spec = source ?? CurrentUser;

        UserName = spec.UserName;
        UserDomain = spec.UserDomain;
        MachineName = spec.MachineName;
        ClientSessionGuid = spec.ClientSessionGuid;
        Email = spec.Email;
        Permission = spec.Permission;
    }

    /// <summary>
    /// The session Guid comes from the app client and is not newly generated.
    /// </summary>
    public UserInfo (string userName, string domainName)
    {
        UserName = userName;
        UserDomain = domainName;
        ClientSessionGuid = JaldaLinContext.Client.ClientSessionGuid;
    }

    /// <summary>
    /// Constructor that takes a domain\userName string
    /// </summary>
    /// <param name="fullName">required userName as domain\userName or userName</param>
    public UserInfo (string fullName)
    {
        if (string.IsNullOrEmpty (fullName))
        {
            // An empty name leaves every field null, including the Guid, which stays Guid.Empty.
            return;
        }
        if (fullName.IndexOf ('\\') < 0)
        {
            UserName = fullName;
            UserDomain = Environment.UserDomainName;
            return;
        }
        var names = fullName.Split (new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        if (names.Length != 0)
        {
            UserName = names[names.Length - 1];
        }
        if (names.Length > 1)
        {
            UserDomain = names[0];
        }
    }

    /// <summary>
    /// Constructor that takes the current environment and user details
    /// </summary>
    /// <param name="useCurrent"></param>
    public UserInfo (bool useCurrent)
    {
        UserName = Environment.UserName;
        UserDomain = Environment.UserDomainName;
        MachineName = Environment.MachineName;
        ClientSessionGuid = JaldaLinContext.Client.ClientSessionGuid;
    }

    public string UserName { get; set; }

    public string Email { get; set; }

    /// <summary>
    /// Gets/sets user's resource access permission
    /// </summary>
    public ResourcePermission Permission { get; set; }

    public string FullUserName
    {
        get => UserName;
        // Setting a non-empty value replaces only UserName and leaves UserDomain as it was.
        set
        {
            if (string.IsNullOrEmpty (value))
            {
                UserName = string.Empty;
                UserDomain = string.Empty;
                return;
            }
            UserName = value;
        }
    }

    public string UserDomain { get; set; }
    public string MachineName { get; set; }
    public Guid ClientSessionGuid { get; set; }

    /// <summary>
    /// Equality uses the name and domain only, while the hash uses the name only, so equal objects
    /// still hash alike.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }
        var other = (UserInfo)obj;
        return UserName == other.UserName && UserDomain == other.UserDomain;
    }

    public override int GetHashCode()
    {
        return FullUserName?.GetHashCode() ?? Environment.UserName.GetHashCode();
    }

    public override string ToString()
    {
        return FullUserName ?? Environment.UserName;
    }
}
