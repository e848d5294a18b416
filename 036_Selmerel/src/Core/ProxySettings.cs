using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// These are grouped into WebConnectInfo.Proxy and deep-copied with it through XML serialization.
/// </summary>
[Serializable()]
public class ProxySettings
{
    /// <summary>
    /// True if proxy is required.
    /// </summary>
    [Parameterize(285)]
    public bool UseProxy { get; set; }

    /// <summary>
    /// Optional: Gets/sets the address of the proxy server.
    /// </summary>
    [Parameterize(286)]
    public string ProxyAddress { get; set; }

    /// <summary>
    /// Optional: Gets/sets the port number of the proxy server.
    /// </summary>
    [Parameterize(287)]
    public int ProxyPort { get; set; } = 8080;

    /// <summary>
    /// Gets/sets whether proxy is http or socket
    /// </summary>
    public ProxyType ProxyType { get; set; }

    /// <summary>
    /// Optional: Gets/sets proxy logging parameters
    /// </summary>
    public LoggingLevel LogLevel { get; set; } = LoggingLevel.Off;

    /// <summary>
    /// Optional: Gets/sets the login name of the proxy server.
    /// </summary>
    [Parameterize(293)]
    public EncryptedString ProxyLoginName { get; set; } = new EncryptedString();

    /// <summary>
    /// Optional: Gets/sets the password of the proxy server.
    /// </summary>
    [Parameterize(294)]
    public EncryptedString ProxyPassword { get; set; } = new EncryptedString();

    /// <summary>
    /// Builds <see cref="ProxySettings"/> side load parameter meta object
    /// </summary>
    /// <param name="name">Name</param>
    /// <returns>Side load parameters meta object</returns>
    public MetaObject BuildProxySettingsParameterMetaObject(string name)
    {
        var obj = new MetaObject(name);

        obj.AddProperty(GetType(), nameof(UseProxy), DataType.String);
        obj.AddProperty(GetType(), nameof(ProxyAddress), DataType.String);
        obj.AddProperty(GetType(), nameof(ProxyPort), DataType.String);
        obj.AddProperty(GetType(), nameof(ProxyLoginName), DataType.String);
        obj.AddProperty(GetType(), nameof(ProxyPassword), DataType.String);

        return obj;
    }
}
