/*
 * Describes a web connection and its FTP and email variants: address, port, timeouts, credentials,
 * and nested authentication, proxy and transport security settings. Instances are filled from
 * parameter data objects by property name and checked by Verify. They are also turned into a
 * WebRequest whose URL joins Url, Port and a file path. Timeout is stored in seconds and
 * multiplied by 1000 wherever milliseconds are needed.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

[XmlInclude (typeof (FtpConnectInfo))]
[XmlInclude (typeof (EmailConnectInfo))]
[Serializable]
public class WebConnectInfo : IVerifiable
{
    /// <summary>
    /// Seeds RetryCount in the parameterless constructor. Field initializers run before the
    /// constructor body, so the value there is 3.
    /// </summary>
    protected int defaultRetryCount = 3;

    public WebConnectInfo()
    {
        Timeout = 30;
        RetryCount = defaultRetryCount;
        Port = 21;
        LogLevel = LoggingLevel.Off;
    }

    /// <summary>
    /// Authentication, transport security and proxy settings are cloned through XML serialization,
    /// so edits to the copy do not reach the source.
    /// </summary>
    public WebConnectInfo(WebConnectInfo other)
    {
        Url = other.Url;
        Port = other.Port;
        Timeout = other.Timeout;
        RetryCount = other.RetryCount;
        RequireSSL = other.RequireSSL;
        EmailProtocol = other.EmailProtocol;
        Authentication = other.Authentication.CloneWithXmlSerialization();

        TransportSecurity = other.TransportSecurity.CloneWithXmlSerialization();
        

        LogLevel = other.LogLevel; 

        Proxy = other.Proxy.CloneWithXmlSerialization();

        // When the source holds null, the property keeps the empty EncryptedString from its
        // initializer.
        if (other.UserName != null)
        {
            UserName = new EncryptedString()
            {
                E = other.UserName.E,
                Value = other.UserName.Value
            };
        }

        if (other.Password != null)
        {
            Password = new EncryptedString()
            {
                E = other.Password.E,
                Value = other.Password.Value
            };
        }
    }

    public string RootPath { get; set; }

    [ParameterContainer(49)]
    public WebAuthentication Authentication { get; set; } = new WebAuthentication();

    [Parameterize(62)]
    public string Url { get; set; }

    [Parameterize(63)]
    public int Port { get; set; } //default for ftp 21

    [Parameterize(64)]
    public int Timeout { get; set; }

	[XmlIgnore]
	public int TimeoutInMiliseconds => Timeout * 1000; 
	
    [Parameterize(66)]
    public int RetryCount { get; set; }

    [Parameterize(67)]
    public bool RequireSSL { get; set; }

    [Parameterize(68)]
    public EncryptedString UserName { get; set; } = new EncryptedString();

    [Parameterize(69)]
    public EncryptedString Password { get; set; } = new EncryptedString();

    [ParameterContainer(51)]
    public ProxySettings Proxy { get; set; } = new ProxySettings();

    public TransportSecurity TransportSecurity { get; set; } = new TransportSecurity();

    [XmlIgnore]
    public FilePath LogFilePath { get; set; } = new FilePath (FilePath.Combine (JaldaLinContext.Paths.SystemFilePath, "email.log"), true);

    public EmailProtocol EmailProtocol { get; set; }

    public LoggingLevel LogLevel { get; set; } = LoggingLevel.Off;

    /// <summary>
    /// BuildDetail returns ToString here, and derived types can override it to change this text.
    /// </summary>
    public virtual string Detail => BuildDetail ();

    /// <summary>
    /// Verify web connection
    /// </summary>
    /// <param name="context"></param>
    /// <param name="contextIndex"></param>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // Url is the only field checked. A missing Url adds an error to the context rather than
        // throwing.
        if (string.IsNullOrWhiteSpace (Url))
        {
            context.Errors.Add (Strings.WebConnection, Strings.ConnectionURLNotProvided, MessageType.Error);
        }
    }

    /// <summary>
    /// Builds <see cref="WebConnectInfo"/> side load parameter meta object
    /// </summary>
    /// <param name="name">Name</param>
    /// <returns>Side load parameters meta object</returns>
    public static MetaObject BuildWebConnectInfoParameterMetaObject(string name)
    {
        var obj = new MetaObject (name);

        // Element names match property names, which lets ApplyParameters find the property for
        // each element.
        obj.AddElement(nameof(UserName), DataType.String);
        obj.AddElement(nameof(Password), DataType.String);
        obj.AddElement("Url", DataType.String);
        obj.AddElement(nameof(Port), DataType.Integer);
        obj.AddElement(nameof(Timeout), DataType.Integer);
        obj.AddElement(nameof(RetryCount), DataType.Integer);
        obj.AddElement(nameof(RequireSSL), DataType.Boolean);

        return obj;
    }
    public void ApplyParameters(IDataObject obj, bool[] skipElements)
    {
        // For each element not flagged, this sets the public WebConnectInfo property with the
        // element's name, and names without a property are ignored. skipElements needs an entry
        // for every element index. Properties declared only on derived types are never found,
        // because the lookup uses this base type.
        for (var i = 0; i < obj.Meta.Elements.Count; i++)
        {
            if (skipElements[i])
            {
                continue;
            }
            var element = (IMetaElement)((IList)obj.Meta.Elements)[i];
            var prop = typeof(WebConnectInfo).GetProperty(element.Name, BindingFlags.Public | BindingFlags.Instance);
            prop?.SetValue(this, obj.GetValue(i));
        }
    }

    public WebRequest BuidWebRequest(string filePath, FileDirection direction)
    {
        WebRequest request = WebRequest.Create (CreateUrl (filePath));
        // WebRequest.Create picks the request class from the URL scheme. Only FTP and file
        // requests get an explicit download or upload method.
        if (request is FtpWebRequest)
        {
            request.Method = direction == FileDirection.Download ? WebRequestMethods.Ftp.DownloadFile: WebRequestMethods.Ftp.UploadFile;
        }
        else if (request is FileWebRequest)
        {
            request.Method = direction == FileDirection.Download ? WebRequestMethods.File.DownloadFile: WebRequestMethods.File.UploadFile;
        }
        request.Timeout = Timeout * 1000;
        // An empty user name falls back to the process's default credentials.
        if (!string.IsNullOrEmpty(UserName.Value))
        {
            request.Credentials = new NetworkCredential(UserName.Value, Password.Value);
        }
        else
		{
			request.Credentials = CredentialCache.DefaultCredentials;
		}
        return request;
    }

	public virtual bool IsSameConnection(WebConnectInfo other)
	{
		// Password, timeout, retry count and SSL are not compared, so connections differing only
		// in those count as the same.
		return other.Authentication.IsSameAs(Authentication) &&
			   other.EmailProtocol == EmailProtocol &&
			   other.Port == Port &&
			   other.RootPath == RootPath &&
			   other.Url == Url &&
			   other.UserName.Value == UserName.Value;
	}

    /// <summary>
    /// Creates a URL string.
    /// </summary>
    /// <returns>URL string.</returns>
    private Uri CreateUrl (string filePath)
    {
        var url = Url;

        if (Port != 0)
        {
            url = url + ":" + Port.ToString();
        }

        url = url + "/" + filePath;
        return new Uri (url);
    }
    protected virtual string BuildDetail()
    {
        return ToString ();
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty (Url))
        {
            return string.Empty;
        }
        var retVal = new StringBuilder ();
        retVal.AppendFormat("{0}; ", Url);
        retVal.AppendFormat("Port:{0}; ", Port);
        if (UserName != null)
        {
            retVal.AppendFormat("User:{0}; ", UserName.Value);
        }
        retVal.AppendFormat ("Protocol:{0};", EmailProtocol);
        return retVal.ToString ();
    }
}
