/*
 * Describes a file-system connection on top of the inherited web connection settings. ProviderType
 * chooses which registered provider opens it, and Protocol chooses which protocol-details object
 * it carries. Setting Protocol replaces Details, so Protocol must be set before Details is
 * customized. Detail and ToString assemble summary text from provider-specific pieces and drop one
 * trailing separator character.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts.Base;
using System.Reflection;

namespace Selmerel.Core;

[Serializable]
public class FtpConnectInfo : WebConnectInfo
{
    /// <summary>
    /// Written only by the Protocol setter, which keeps Details matched to it.
    /// </summary>
    private FtpProtocol _Protocol;

    [Parameterize(order: 53)]
    public FSConnectionType Type { get; set; } = FSConnectionType.Local;
    /// <summary>
    /// Replaced whenever Protocol is set. An object made by the copy constructor gets a clone of
    /// the source's details.
    /// </summary>
    public RemoteFileProtocolDetails Details { get; set; } = new FtpsProtocolDetails();

    public FtpConnectInfo() {}

    /// <summary>
    /// Protocol is assigned before Details so that the clone of the source's details overwrites the
    /// fresh object the setter creates; swapping the two steps would lose the copied details. A
    /// source with null Details leaves the setter's new object in place.
    /// </summary>
    public FtpConnectInfo(FtpConnectInfo other)
        : base(other)
    {
        Protocol = other.Protocol;

        if (other.Details != null)
            Details = (RemoteFileProtocolDetails)other.Details.Clone();

        ProviderType = other.ProviderType;
    }

    /// <summary>
    /// Each of these static properties builds a new instance on every read, so changing the result
    /// affects no other caller.
    /// </summary>
    public static FtpConnectInfo Local => new()
    {
        sharedConnectionName = "Local",
        ProviderType = FSProviderType.Local
    };

    public static FtpConnectInfo ResourceCatalog => new()
    {
        sharedConnectionName = "ResourceCatalog",
        ProviderType = FSProviderType.ResourceCatalog
    };

    public static FtpConnectInfo Server => new()
    {
        ProviderType = FSProviderType.TransferServer,
        sharedConnectionName = "SERVER"
    };

    /// <summary>
    /// Returns the tenant subtype, set to the Azure provider.
    /// </summary>
    public static TenantFtpConnectInfo Tenant => new()
    {
        ProviderType = FSProviderType.Azure,
        sharedConnectionName = "CloudStorage"
    };

    [Parameterize(order: 55, ValueType = ParameterValueType.FtpConnectionName,
        ParameterLabel = "SharedConnectionName")]
    public string sharedConnectionName { get; set; }

    /// <summary>
    /// Compares against fixed defaults: empty Url, port 21, timeout 30, defaultRetryCount retries,
    /// SSL off and default details. Any one difference returns true. Details must not be null here.
    /// </summary>
    public bool HasNonDefaultValues()
    {
        return !string.IsNullOrEmpty(Url) ||
               Port != 21 ||
               Timeout != 30 ||
               RetryCount != defaultRetryCount ||
               RequireSSL ||
               Details.HasNonDefaultValues();
    }

    /// <summary>
    /// String view of Protocol. Parsing ignores case, so "sftp" sets Sftp. A value that does not
    /// parse is ignored and leaves Protocol and Details unchanged.
    /// </summary>
    [Parameterize(order: 64)]
    public string WebProtocol
    {
        get { return Protocol.ToString(); }
        set
        {
            if (Enum.TryParse(value, ignoreCase: true, out FtpProtocol protocol))
                Protocol = protocol;
        }
    }
    [Parameterize(order: 74)]
    public FtpProtocol Protocol
    {
        get => _Protocol;
        // Every protocol except Sftp gets a fresh details object, even when the value is
        // unchanged, so earlier settings are dropped. Sftp keeps existing SFTP details. Any value
        // not listed here gets HDFS details.
        set
        {
            _Protocol = value;

            if (value == FtpProtocol.Ftps)
                Details = new FtpsProtocolDetails();
            else if (value == FtpProtocol.Sftp)
            {
                if (Details is not SftpProtocolDetails)
                    Details = new SftpProtocolDetails();
            }
            else if (value == FtpProtocol.Scp)
                Details = new ScpProtocolDetails();
            else if (value == FtpProtocol.Smb)
                Details = new SmbProtocolDetails();
            else
                Details = new HdfsProtocolDetails();
        }
    }

    [Parameterize(order: 100)]
    public FSProviderType ProviderType { get; set; }

    public override string Detail => BuildDetail();

    /// <summary>
    /// Builds parameter metadata for the credential, address, port, timeout, retry and SSL
    /// properties. It also adds referenced sub-objects for Authentication and Proxy.
    /// </summary>
    public MetaObject BuildFtpConnectInfoParameterMetaObject(string name)
    {
        MetaObject meta = new(name);

        meta.AddProperty(GetType(), nameof(UserName), DataType.String);
        meta.AddProperty(GetType(), nameof(Password), DataType.String);
        AddAuthParameterInfo(ref meta);
        AddProxyParameterInfo(ref meta);
        meta.AddProperty(GetType(), nameof(Url), DataType.String);
        meta.AddProperty(GetType(), nameof(Port), DataType.Integer);
        meta.AddProperty(GetType(), nameof(Timeout), DataType.Integer);
        meta.AddProperty(GetType(), nameof(RetryCount), DataType.Integer);
        meta.AddProperty(GetType(), nameof(RequireSSL), DataType.Boolean);

        return meta;
    }

    private void AddAuthParameterInfo(ref MetaObject meta)
    {
        var authMeta = Authentication.BuildAuthenticationParameterMetaObject("Authentication");
        var prop = GetType().GetProperty("Authentication");
        authMeta.Tag = prop;

        meta.Referenced.Add(authMeta);
    }

    /// <summary>
    /// The proxy entry is also built from the Authentication settings, named "Proxy", with its Tag
    /// set to the Proxy property found by reflection, or null if there is none.
    /// </summary>
    private void AddProxyParameterInfo(ref MetaObject meta)
    {
        var authMeta = Authentication.BuildAuthenticationParameterMetaObject("Proxy");
        var prop = GetType().GetProperty("Proxy");

        authMeta.Tag = prop;

        meta.Referenced.Add(authMeta);
    }

    /// <summary>
    /// Returns false for Azure, Google Cloud Storage, Dropbox, Amazon S3 and SMB, and true for
    /// every other provider type.
    /// </summary>
    protected bool IsCloud()
    {
        return ProviderType switch
        {
            FSProviderType.Azure or FSProviderType.GoogleCloudStorage
                or FSProviderType.Dropbox or FSProviderType.AmazonS3 or FSProviderType.Smb => false,
            _ => true
        };
    }

    /// <summary>
    /// Combines RootPath with a user folder and returns this same instance, so calling it twice
    /// nests the name twice. An explicit username wins; otherwise the current user context name is
    /// used, or an empty string.
    /// </summary>
    public FtpConnectInfo ApplyUserAccessControl(string? username = null)
    {
        RootPath = FilePath.Combine(RootPath, DecideAndGetUsername(username));
        return this;
    }

    private string DecideAndGetUsername(string? username)
    {
        if (!string.IsNullOrEmpty(username))
            return username;

        return JaldaLinContext.UserContext.Name ?? string.Empty;
    }

	/// <summary>
	/// Returns null when no provider registry is set. Otherwise it indexes the registry by
	/// ProviderType.
	/// </summary>
	public IFSProvider? GetProvider()
	{
		if (JaldaLinContext.FSProviders == null)
		{
			return null;
		}

		return JaldaLinContext.FSProviders[ProviderType];
	}

    public IFSConnection? CreateConnection()
    {
        return GetProvider()?.CreateConnection(this);
    }

    /// <summary>
    /// For another FtpConnectInfo, the base comparison must hold and protocol, provider type,
    /// consumer key and secret, and Type must all match. For any other WebConnectInfo, the base
    /// comparison alone decides.
    /// </summary>
    public override bool IsSameConnection(WebConnectInfo other)
    {
        if (other is not FtpConnectInfo info)
        {
            return base.IsSameConnection(other);
        }

        return base.IsSameConnection(other)
            && info.Protocol == Protocol
            && info.WebProtocol == WebProtocol
            && info.ProviderType == ProviderType
            && info.Authentication.ConsumerKey.Value == Authentication.ConsumerKey.Value
            && info.Authentication.ConsumerSecret.Value == Authentication.ConsumerSecret.Value
            && info.Type == Type;
    }

    private string GetAccessToken() => Authentication?.AccessToken ?? string.Empty;
    private string GetRefreshToken() => Authentication?.RefreshToken ?? string.Empty;

    /// <summary>
    /// For CPServer this returns a colon plus Port, for example ":8080", ready to follow the bare
    /// Url. Otherwise it returns the proxy port from Details as text, or an empty string when
    /// Details is null.
    /// </summary>
    private string GetPort()
    {
        if (ProviderType == FSProviderType.CPServer)
            return ":" + Port;
        else if (Details != null)
            return !string.IsNullOrEmpty(Details.ProxyPort.ToString()) ? Details.ProxyPort.ToString() : "";
        else
            return string.Empty;
    }

    /// <summary>
    /// Azure and SMB use Url followed by ", ". CPServer uses the bare Url so the port joins it
    /// directly. Other providers use the proxy address followed by ", ".
    /// </summary>
    private string GetAddress()
    {
        if (ProviderType == FSProviderType.Azure ||
            ProviderType == FSProviderType.Smb)
        {
            return !string.IsNullOrEmpty(Url) ? Url + ", " : "";
        }
        else if (ProviderType == FSProviderType.CPServer)
            return !string.IsNullOrEmpty(Url) ? Url : "";
        else if (Details != null)
            return !string.IsNullOrEmpty(Details.ProxyAddress) ? Details.ProxyAddress + ", " : "";
        else
            return string.Empty;
    }

    /// <summary>
    /// Only Azure and Amazon S3 include the consumer key, followed by ", ".
    /// </summary>
    private string GetKey()
    {
        if ((ProviderType == FSProviderType.Azure || ProviderType == FSProviderType.AmazonS3) &&
            !string.IsNullOrEmpty(Authentication.ConsumerKey.Value))
        {
            return Authentication.ConsumerKey.Value + ", ";
        }

        return "";
    }

    private string GetUsername() => 
       !string.IsNullOrEmpty(Authentication?.UserName?.Value) ? Authentication?.UserName?.Value + ", " : "";

    /// <summary>
    /// Example: CPServer with Url "host", Port 8080, no tokens and RootPath "/in" gives
    /// "CPServer:host:8080/in". Other providers also put the key and user name first, and any empty
    /// piece adds nothing.
    /// </summary>
    private string BuildProviderDetail() =>
        ProviderType == FSProviderType.CPServer
            ? $"{ProviderType}:{GetAddress()}{GetPort()}{GetRefreshToken()}{GetAccessToken()}{RootPath}"
            : $"{ProviderType}:{GetKey()}{GetUsername()}{GetAddress()}{GetPort()}{GetRefreshToken()}{GetAccessToken()}{RootPath}";

    /// <summary>
    /// For CPServer the text is built here. Every other provider formats it through
    /// GetProvider().BuildString, which needs a registered provider.
    /// </summary>
    private string BuildToString() =>
        ProviderType == FSProviderType.CPServer
            ? $"{ProviderType}: {GetAddress()}{GetPort()}"
            : GetProvider().BuildString(this);

    /// <summary>
    /// Drops exactly one trailing space or comma, so "Azure:key, " becomes "Azure:key,".
    /// </summary>
    private string FormatDetails(string detail)
        => (detail.EndsWith(" ") || detail.EndsWith(",")) ? detail[0..^1] : detail;

    protected override string BuildDetail() => FormatDetails(BuildProviderDetail());
    public override string ToString() => FormatDetails(BuildToString());

    /// <summary>
    /// Same values as the Server property, as a new object on each call.
    /// </summary>
    public static FtpConnectInfo BuildForServer()
    {
        return new FtpConnectInfo
        {
            ProviderType = FSProviderType.TransferServer,
            sharedConnectionName = "SERVER"
        };
    }

    /// <summary>
    /// Same values as the Local property, as a new object on each call.
    /// </summary>
    public static FtpConnectInfo BuildLocalConnectInfo()
    {
        return new FtpConnectInfo
        {
            ProviderType = FSProviderType.Local,
            sharedConnectionName = "Local"
        };
    }

    /// <summary>
    /// Same values as the ResourceCatalog property, as a new object on each call.
    /// </summary>
    public static FtpConnectInfo BuildCatalogConnectInfo()
    {
        return new FtpConnectInfo
        {
            ProviderType = FSProviderType.ResourceCatalog,
            sharedConnectionName = "ResourceCatalog"
        };
    }

}
