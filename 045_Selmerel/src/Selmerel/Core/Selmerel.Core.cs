using System.Collections;
using System.Collections.Concurrent;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Serilog;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Identity.Client;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Selmerel.Core
{
	#region Class MetaObjectVisitor
	/// <summary>
	/// This class is helpful for processing the meta layer data structure through traversing it. 
	/// Derived classes can provide the custom logic they want to execute while traversing the
	/// meta data structure.
	/// </summary>
	public class MetaObjectVisitor
	{
		/// <summary>
		/// The method which needs to be called when visiting each node.
		/// </summary>
		private readonly MetaObjectVisitorDelegate _MethodToCall;

        /// <summary>
        /// The delegate method which does not require public return visible value explicitly
        /// </summary>
		private readonly MetaObjectVisitorVoidDelegate _VoidMethodToCall;


		/// <summary>
		/// Default constructor taking callback delegate that returns a bool.
		/// </summary>
		/// <param name="methodToCall">delegate that returns bool.</param>
		/// <remarks>
		/// Passing null as the delegate throws an exception.
		/// </remarks>
		public MetaObjectVisitor(MetaObjectVisitorDelegate methodToCall)
		{
			// Both constructors reject a null delegate, so Visit can call whichever one is set
			// without a null check.
			CheckMethodToCall(methodToCall);
			_VoidMethodToCall = null;
			_MethodToCall = methodToCall;
		}

        /// <summary>
        /// Default constructor taking callback delegate that does not return a value
        /// </summary>
        /// <param name="methodToCall">delegate that does not return a value.</param>
        /// <remarks>
        /// Passing null as the delegate throws an exception.
        /// </remarks>
        public MetaObjectVisitor(MetaObjectVisitorVoidDelegate methodToCall)
        {
           CheckMethodToCall(methodToCall);
           _MethodToCall = null;
           _VoidMethodToCall = methodToCall;
        }

		/// <summary>
		/// Typically called externally to process the root meta of a single ObjectPath.
		/// </summary>
		/// <param name="meta"></param>
		public void Process(ObjectPath meta)
		{
            Accept(meta, MemberType.ThisPointer);
		}

		/// <summary>
		/// Checks if the method is not null. Throws an exception if the method is null.
		/// </summary>
		/// <param name="methodToCall"></param>
		private static void CheckMethodToCall(object methodToCall)
		{
			if (methodToCall == null)
			{
				throw new CPException(Selmerel.Localization.Localizable.Messages.YouMustOverrideThisMethodOrProvideACallbackDelegateForThisVisitor.Text);
			}
		}

		public void Accept(ObjectPath meta, MemberType memberType)
		{
			// Each public call starts with a fresh set, so separate Process calls never share
			// visit state.
			Dictionary<IMetaObject, IMetaObject> metasVisited = new Dictionary<IMetaObject, IMetaObject>();
			Accept(meta, memberType, metasVisited);
		}

		/// <summary>
		/// Internal call to the delegate method provided on construction.
		/// </summary>
		/// <param name="meta"></param>
		/// <param name="memberType"></param>
		/// <returns>The returned value of the delegate for single call. False if method delegate returned false indicating
		/// not to continue or to stop processing, true otherwise.</returns>
		private bool Visit(ObjectPath meta, MemberType memberType)
		{
			// The constructors always leave exactly one delegate set. The void form always counts
			// as "continue".
			if (_MethodToCall != null)
				return _MethodToCall(meta, memberType);
			else
			{
				_VoidMethodToCall(meta, memberType);
				return true;
			}
		}

		/// <summary>
		/// An internal recursive method that visits all the contained children of a given ObjectPath. Calls itself to visit
		/// the children of each such contained child and so on.
		/// </summary>
		/// <param name="meta"></param>
		/// <param name="memberType">The type of the member. Indicates whethers it is a contained child object or referenced child object.</param>
		/// <param name="metasVisited">Stores already visited child metaobjects to avoid recursive loops galore.</param>
		/// <returns>False if processing of a child returned false, true otherwise.</returns>
		private bool Accept(ObjectPath meta, MemberType memberType, Dictionary<IMetaObject, IMetaObject> metasVisited)
		{
			// The set holds only the metas on the current path from the root, because each one is
			// removed again once its subtree is done. A cycle back to an ancestor is skipped, but
			// a meta reached through two separate branches is visited once per branch.
			if (metasVisited.ContainsKey(meta.Meta))
				return true;
			metasVisited.Add(meta.Meta, meta.Meta);
			if (!Visit(meta, memberType))
				return false;
			foreach (IMetaObject childMeta in meta.Meta.Children)
			{
				// Contained children are walked before referenced ones; each kind is passed to the
				// delegate as its MemberType.
				if (!Accept(new ObjectPath(meta, childMeta), MemberType.Child, metasVisited))
					return false;
			}
			foreach (IMetaObject referenecedMeta in meta.Meta.Referenced)
			{
				if (!Accept(new ObjectPath(meta, referenecedMeta), MemberType.Referenced, metasVisited))
					return false;
			}
			// Removing after both child loops is what limits the set to ancestors; moving it
			// earlier would allow infinite recursion on cycles.
			metasVisited.Remove(meta.Meta);
			return true;
		}
	}

	#endregion
}

namespace Selmerel.Core
{
	#region Class MailSender

	/// <summary>
	/// Furnishes machinery to send email through a MailSetup instance.
	/// </summary>
	public class MailSender
	{
		/// <summary>
		/// <see cref="MailSetup"/>
		/// </summary>
		private readonly MailSetup _Setup;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="setup"><see cref="MailSetup"/></param>
		public MailSender(MailSetup setup)
		{
			_Setup = setup;
		}

		/// <summary>
		/// To send a mail message
		/// </summary>
		/// <param name="message">The <see cref="Rebex.Mail.MailMessage"/></param>
		public void Send(Rebex.Mail.MailMessage message)
		{
			using Rebex.Net.Smtp client = CreateClient();

			try
			{
				client.Send(message);
			}
			catch (System.Exception ex)
			{
				// The inner message is appended with no separator, for example "Send failed." +
				// "Timeout" gives "Send failed.Timeout".
				string errorMessage = ex.Message;

				if(ex.InnerException != null)
				{
					errorMessage += ex.InnerException.Message;
				}

				throw new MailSenderException(errorMessage, ex);
			}
		}

		private Rebex.Net.Smtp CreateClient()
		{
			try
			{
				// On the OAuth path, the host, port, SSL mode and timeout below are not applied
				// here; the connection comes entirely from the setup.
				if (_Setup.IsOAuthAuthenticated())
				{
					return AuthenticateOAuth2User();
				}

				var client = new Rebex.Net.Smtp();
				// Explicit mode connects in plain text and upgrades with STARTTLS on the same
				// port.
				var sslMode = _Setup.UseSSL ? Rebex.Net.SslMode.Explicit : Rebex.Net.SslMode.None;
				client.Connect(_Setup.Host, _Setup.Port, sslMode);
				// The timeout is set after Connect, so it governs later commands, not the connect
				// itself.
				client.Timeout = _Setup.Timeout;

				if (!_Setup.UseDefaultCredentials)
				{
					// Only Password.Value is null-checked, so Password itself must be non-null
					// when default credentials are off.
					if (_Setup.UserId == null || _Setup.Password.Value == null)
					{
						throw new CPException(Selmerel.Localization.Localizable.Messages.UnableToAuthenticateUserLoginFailedMessage.Text);
					}

					client.Login(_Setup.UserId, _Setup.Password.Value);
				}
				return client;
			}
			catch (Rebex.Net.SmtpException e) when (e?.Response?.Code == 535)
			{
				throw new Rebex.Net.SmtpException(Selmerel.Localization.Localizable.Messages.AuthenticationUnsuccessful_IncorrectDetails.Text);
			}
			catch
			{
				throw;
			}
		}

		private Rebex.Net.Smtp AuthenticateOAuth2User()
		{
			// The token refresh completes before the connection below is created, and any failure
			// in it surfaces here.
			Task.Run(async () => await _Setup.RefreshToken()).Wait();

            // Blocking on Task.Run keeps Send synchronous. A failure surfaces wrapped in an
            // AggregateException and is then wrapped again by Send.
            var oAuth2ConnectionTask = Task.Run(async () => await _Setup.CreateSmtpOAuth2Connection());
			oAuth2ConnectionTask.Wait();

            return oAuth2ConnectionTask.Result;
		}
	}

	/// <summary>
	/// MailSenderException wraps around any exceptions thrown from MailSender.
	/// The specific exception is the ones provided by the Rebex Library:
	/// Rebex.Mail.MailException
	/// Rebex.Net.SmtpException
	/// Rebex.ClientException
	/// Rebex.Net.HttpRequestException
	/// </summary>
	[Serializable()]
	public class MailSenderException : CPException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public MailSenderException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor which sets an inner exception too.
		/// </summary>
		/// <param name="message">Message</param>
		/// <param name="innerException"><see cref="System.Exception"/></param>
		public MailSenderException(string message, System.Exception innerException) : base(message, innerException)
		{ }
	}

	#endregion
}

namespace Selmerel.Core
{
	#region Extended Event Args

	public class NotificationEventArgs : EventArgs
	{
		public NotificationEventArgs(Notification[] notification)
		{
			Notifications = notification;
		}

		public Notification[] Notifications { get; }
	}

	#endregion
	/// <summary>
	/// Notifier class - Stands for the primary notion abstraction in the system.
	/// Patterns -> Singleton.
	/// </summary>
	public sealed class Notifier
	{
		#region internal fields
		private SelmerelTimer _InternalTimer;
		private readonly int _Delay = 1000;
		private readonly object _Locker = new();
		private readonly int _MaxQueueLength = 10;
		private readonly int _MessageLimit = 5;
		private readonly int _NextCheck = 60000;
		#endregion

		#region public properties
		/// <summary>
		/// Return the count of the notifications.
		/// </summary>
		/// <returns></returns>
		public int NotificationCount => NotificationQueue.Count;

		/// <summary>
		/// Check whether or not the notification is present.
		/// </summary>
		/// <returns></returns>
		public bool HasNotifications => NotificationCount > 0;

		/// <summary>
		/// Timestamp for when it happen and new information property.
		/// </summary>
		/// <returns></returns>
		public DateTime MostRecentNotification { get; set; }
		#endregion

		#region internal properties
		/// <summary>
		/// Concurrent queue is holding each of the notifications in session/instance.
		/// </summary>
		/// <returns></returns>
		private ConcurrentQueue<Notification> NotificationQueue { get; } = new();
		#endregion

		#region public events
		/// <summary>
		/// Main notification event for IUI provider.
		/// </summary>
		public event EventHandler<NotificationEventArgs> NotificationReceived;
		#endregion

		#region Ctor

		/// <summary>
		/// Singleton instance of the notification-class used in the system. All the notifications
		/// should go through this instance. If notification are needed to be stacked up, 
		/// then a queue is also define - due to its thread safe issues, it is now concurrent queue. 
		/// </summary>
		private Notifier()
		{
		}
		#endregion

		#region Public methods

		/// <summary>
		/// New Notify method is called on the <see cref="Notifier"/>.
		/// The notification is queued and delivered through the <see cref="NotificationReceived"/> event.
		/// </summary>
		/// <param name="notification"></param>
		public void Notify(Notification notification)
		{
			// The queue is capped at 10 by dropping the oldest entry before adding the new one.
			// The count check and dequeue are not atomic, so concurrent callers can briefly exceed
			// the cap.
			if (NotificationCount >= _MaxQueueLength)
			{
				GetNextNotification(true);
			}

			SetLastNotification(notification);
			NotificationQueue.Enqueue(notification);
			// Every Notify creates and starts a new timer and replaces the field. Earlier timers
			// are not stopped here.
			StartTimer();
		}

		private void SetLastNotification(Notification notification)
		{
			MostRecentNotification = notification.NotificationDate;
		}

		/// <summary>
		/// Get the next notification on the queue.
		/// </summary>
		/// <param name="remove"></param>
		/// <returns></returns>
		public Notification GetNextNotification(bool remove)
		{
			// Either dequeue the notification or just peek...
			Notification notification = null;

			// Both calls return null when the queue is empty.
			if (remove) NotificationQueue.TryDequeue(out notification);
			else NotificationQueue.TryPeek(out notification);

			return notification;
		}

		/// <summary>
		/// Notify method...
		/// </summary>
		/// <param name="message"></param>
		/// <param name="subject"></param>
		public void Notify(string message, string subject = null)
		{
			Notify(new Notification(message, subject));
		}
		#endregion

		#region Private methods

		private void RaiseNotifcation()
		{
			// With no subscriber nothing is dequeued, so notifications stay queued up to the cap.
			if (NotificationReceived is not null)
			{
				var args = BuildNotificationEventArgs();

				// An empty batch raises no event.
				if (args.Notifications.Length == 0)
				{
					return;
				}
				NotificationReceived?.Invoke(this, args);
			}
		}

		private NotificationEventArgs BuildNotificationEventArgs()
		{
			var index = 0;
			var notifications = new List<Notification>();

			// At most 5 notifications go into one event. Anything left waits for a later timer
			// tick. For example, 12 queued means batches of 5, 5 and 2.
			while (index < _MessageLimit)
			{
				// Get our notification request
				if (!NotificationQueue.TryDequeue(out Notification notification)) break;

				notifications.Add(notification);
				index++;
			}

			// Check our queue
			lock (_Locker)
			{
				// A batch smaller than the limit means the queue was empty at that moment, so the
				// timer reference is dropped.
				if (index < _MessageLimit) StopTimer();
			}

			return new NotificationEventArgs(notifications.ToArray());
		}

		private void StopTimer()
		{
			_InternalTimer = null;
		}

		private void StartTimer()
		{
			_InternalTimer = new SelmerelTimer(_NextCheck, _Delay);
			_InternalTimer.Elapsed += _InternalTimer_Elapsed;
			_InternalTimer.Start();
		}

		private void _InternalTimer_Elapsed(object sender, EventArgs e)
		{
			RaiseNotifcation();
		}
		#endregion

		/// <summary>
		/// Get all notification 
		/// </summary>
		/// <returns></returns>
		public Notification[] GetAllNotifications()
		{
			// This returns a snapshot copy and leaves the queue untouched.
			return NotificationQueue.ToArray();
		}

		/// <summary>
		/// This is the single shared instance; the private constructor blocks any other.
		/// </summary>
		public static Notifier Instance { get; } = new();
	}
}

namespace Selmerel.Core
{
	#region Class ResourceComparer

	/// <summary>
	/// Compare <see cref="Resource"/> for Sorting.
	/// </summary>
	[Serializable()]
	public class ResourceComparer : IComparer<Resource>
	{
		public int Compare(Resource x, Resource y)
		{
			// The comparison is culture-sensitive, and a null Name sorts before any other name.
			return string.Compare(x.Name, y.Name);
		}
	}

	#endregion
}

namespace Selmerel.Core
{
	#region Class ResourceCollection

	/// <summary>
	/// A strongly typed collection of <see cref="Resource"/>
	/// </summary>
	[Serializable()]
	public class ResourceCollection : System.Collections.ObjectModel.Collection<Resource>
	{
		/// <summary>
		/// LookUp by ID
		/// </summary>
		private readonly System.Collections.Hashtable _Resources = new System.Collections.Hashtable();

		/// <summary>
		/// Access elements by resource code.
		/// </summary>
		/// <param name="resourceCd"></param>
		public Resource this[string resourceCd]
		{
			get
			{
				// An unknown code returns null rather than throwing.
				if (_Resources.ContainsKey(resourceCd))
				{
					return (Resource)_Resources[resourceCd];
				}
				return null;
			}
		}

		/// <summary>
		/// Sort the collection by Name.
		/// </summary>
		public void Sort()
		{
			var tempCol = new List<Resource>(Count);

			foreach (Resource res in this)
			{
				tempCol.Add(res);
			}

			tempCol.Sort(new ResourceComparer());
			// Clear runs ClearItems, which also empties the lookup. Without that, the re-adds
			// below would be rejected as duplicates.
			Clear();

			foreach (Resource res in tempCol)
			{
				Add(res);
			}
		}

		/// <summary>
		/// Add a new item to the collection. Overriden to store in a hashtable as well.
		/// </summary>
		/// <param name="resource"></param>
		public new void Add(Resource resource)
		{
			// A resource whose code is already present is ignored silently. A null ResourceCd
			// throws from Hashtable, so every added resource needs a code.
			if (!_Resources.ContainsKey(resource.ResourceCd))
			{
				base.Add(resource);
				_Resources.Add(resource.ResourceCd, resource);
			}
		}

		/// <summary>
		/// Clears the collection and the lookup.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			_Resources.Clear();
		}

		/// <summary>
		/// Removes an item from the collection and the lookup.
		/// </summary>
		/// <param name="index"></param>
		protected override void RemoveItem(int index)
		{
			_Resources.Remove(Items[index].ResourceCd);
			base.RemoveItem(index);
		}
	}

	#endregion
}

namespace  Selmerel.Core
{
	#region Class Resource

	/// <summary>
	/// Represents a resource in the security subsystem.
	/// </summary>
	[Serializable()]
	public class Resource : ISecurable
	{
		public string BaseObjectName { get; set; }

		/// <summary>
		/// ParentResourceCd
		/// </summary>
		public string ParentResourceCd { get; set; }
	
		/// <summary>
		/// ApplicationCd
		/// </summary>
		public string ApplicationCd { get; set; }
	
		/// <summary>
		/// Name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public string Description { get; set; }
	
		/// <summary>
		/// ResourceTypeCd
		/// </summary>
		public string ResourceTypeCd { get; set; }
	
		/// <summary>
		/// OqlFilter
		/// </summary>
		public string OqlFilter { get; set; }
	
		/// <summary>
		/// SqlFilter
		/// </summary>
		public string SqlFilter { get; set; }

        public string ResourceCd
        {
            get;
            set;
        }
    }

	#endregion
}

namespace Selmerel.Core
{
	#region Class SecurityContext

	/// <summary>
	/// A class that holds security information for a particular security enquiry.
	/// </summary>
	[Serializable()]
	public class SecurityContext
	{
		private CPPrimaryKey _KeyObject;
		private string _ResourceCd;
		private string _RoleCd;
		private string _UserCd;

		/// <summary>
		/// RoleCd
		/// </summary>
		public string RoleCd
		{
			get { return _RoleCd; }
			set { _RoleCd = value; }
		}

		/// <summary>
		/// UserCd
		/// </summary>
		public string UserCd
		{
			get { return _UserCd; }
			set { _UserCd = value; }
		}

		/// <summary>
		/// A key to check in the key object
		/// </summary>
		/// <example>
		/// A resource bound to a particular key object of type File with key field value of 1
		/// Resource.KeyObject = FileClass.KeyObject
		/// </example>
		public CPPrimaryKey KeyObject
		{
			get { return _KeyObject; }
			set { _KeyObject = value; }
		}

		/// <summary>
		/// ResourceCd
		/// </summary>
		public string ResourceCd
		{
			get { return _ResourceCd; }
			set { _ResourceCd = value; }
		}
	}

	#endregion
}

namespace Selmerel.Core
{
	#region Class SecurityException

	/// <summary>
	/// SecurityException will suffice for now - may be extended to provide more granular information as the security subsystem
	/// evolves.
	/// </summary>
	[Serializable()]
	public class SecurityException : CPException
	{
		public SecurityException(string message) : base(message) { }
		public SecurityException(string message, System.Exception innerException) : base(message, innerException) { }
	}

	#endregion
}
namespace Selmerel.Core
{
	/// <summary>
	/// Logging Handler Component to use API `X-User-Email` which we pass to identify user of AI API call.
	/// Arguments correspond to instance of class.
	/// </summary>
	public class AiApiLoggingHandler : DelegatingHandler
	{
		private bool SkipDefaultAuth;

		public AiApiLoggingHandler(string ApiKey, bool SkipDefaultAuth)
		{
			this.SkipDefaultAuth = SkipDefaultAuth;
		}

		protected override async Task<HttpResponseMessage> SendAsync(
			 HttpRequestMessage request,
			 CancellationToken cancellationToken)
		{

			// With SkipDefaultAuth, the request goes out with none of the organization, user or
			// token-limit headers.
			if (SkipDefaultAuth)
			{
				return await base.SendAsync(request, cancellationToken);
			}

			// Base logic:
			(string organizationId, long tokenLimit) = GetOrganizationIdAndTokenLimit();

			if (!string.IsNullOrEmpty(organizationId))
			{
				// Add custom headers to the request
				request.Headers.Add("X-Organization-Id", organizationId);
			}

			// Decide the user email in the simplest way:
			string userEmail = TenantContext.User?.EmailAddress
					   ?? JaldaLinContext.Client?.UserContext?.Email;

			if (!string.IsNullOrEmpty(userEmail))
			{
				request.Headers.Add("X-User-Email", userEmail);
			}

			// Add final request header: 
			request.Headers.Add("X-Token-Limit", tokenLimit.ToString());

			// Send the request to the inner handler
			var response = await base.SendAsync(request, cancellationToken);

			return response;
		}

		private (string organizationId, long tokenLimit) GetOrganizationIdAndTokenLimit()
		{
			ILicenseManager licenseManager;

			// ServerSide / CloudSide: tenant instance 
			if (JaldaLinContext.IsServer)
			{
				// On the server, the license manager comes from the current tenant's context, so
				// TenantContext.TenantName must be set for this call.
				IHasLicenseManager selmerelContext = JaldaLinContext.GetInstance(TenantContext.TenantName);
				licenseManager = selmerelContext?.LicenseManager;
			}
			// ClientSide: client side's license manager 
			else
			{
				licenseManager = JaldaLinContext.Client?.LicenseManager;
			}

			// A missing license, license manager or organization id gives a null id, which leaves
			// the organization header out.
			return
			 (
				licenseManager?.CurrentLicensingInfo?.License?.RemoteOrganizationId?.ToString(), 
				licenseManager?.AiTokenLimitPerMonth ?? -1
			 );
		}
	}
}
namespace Selmerel.Core
{
	/// <summary>
	/// Implementation of OAuth 2.0 service which generates JWT token string using Microsoft Azure AD configuration. 
	/// </summary>
	public class AzureServiceTokenProvider : IServiceTokenProvider
	{
		private readonly AppConfig _appConfig;

		/// <summary>
		/// Initializes a new instance of <see cref="AzureServiceTokenProvider"/> class.
		/// </summary>
		/// <param name="appConfig">Application configuration containing Azure AD details.</param>
		/// <exception cref="ArgumentNullException">Thrown if appConfig is null.</exception>
		public AzureServiceTokenProvider(AppConfig appConfig)
		{
			_appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
		}

		/// <summary>
		/// The cache is static, so all provider instances share clients for the process lifetime.
		/// </summary>
		private static readonly ConcurrentDictionary<string, IConfidentialClientApplication> _clients = new();

		/// <summary>
		/// Retrieves an access token from Azure AD using the provided credentials.
		/// </summary>
		/// <param name="clientId">Azure AD client ID.</param>
		/// <param name="clientSecret">Azure AD client secret.</param>
		/// <param name="tenantId">Azure AD tenant ID.</param>
		/// <param name="scopes">Authentication scopes.</param>
		/// <returns>Access token as a string.</returns>
		async Task<string> GetAccessTokenAsync(
			string clientId,
			string clientSecret,
			string tenantId,
			string[] scopes)
		{
			// The cache key is client id plus tenant id. The secret is not part of it, so the
			// first secret seen for a pair stays in use.
			var name = clientId + "_" + tenantId;
			var confidentialClient = _clients.GetOrAdd(name, (key) => {
				return ConfidentialClientApplicationBuilder
						.Create(clientId)
						.WithClientSecret(clientSecret)
						.WithAuthority(new Uri("https://login.microsoftonline.com/" + tenantId), true)
						.Build();
			});

			try
			{
				var result = await confidentialClient
					 .AcquireTokenForClient(scopes)
					 .ExecuteAsync();
				return result.AccessToken;
			}
			catch (MsalServiceException ex)
			{
				// Only MSAL service errors are wrapped; other exceptions propagate unchanged.
				throw new Exception("Failed to acquire Azure AD token.", ex);
			}
		}

		/// <summary>
		/// Generates a service token by acquiring an access token from Azure AD.
		/// </summary>
		/// <returns>Generated service token.</returns>
		/// <exception cref="Exception">Thrown if AzureEntraServiceConfig is missing in AppConfig.</exception>
		public async Task<string> GenerateServiceTokenAsync()
		{
			var config = _appConfig.AzureEntraServiceConfig;
			// The config must be present before any token request; it is read on every call.
			if (config == null)
				throw new Exception("AzureEntraServiceConfig section is missing in AppConfig.");

			return await GetAccessTokenAsync(config.ClientId, config.ClientSecret, config.TenantId, config.Scopes);
		}
	}
}
namespace Selmerel.Core
{
	/// <summary>
	/// Provides access to initialize and retrieve the service token provider at runtime.
	/// </summary>
	public static class AzureTokenProviderAccessor
	{
		private static IServiceProvider? _serviceProvider;

		/// <summary>
		/// Configures the accessor with the specified <see cref="IServiceProvider"/>.
		/// </summary>
		/// <param name="serviceProvider">The service provider to use for resolving token providers.</param>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="serviceProvider"/> is null.</exception>
		public static void Configure(IServiceProvider serviceProvider)
		{
			// This must run before GetProvider. A later call replaces the provider used.
			_serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
		}

		/// <summary>
		/// Retrieves the configured <see cref="IServiceTokenProvider"/> instance.
		/// </summary>
		/// <returns>The service token provider.</returns>
		/// <exception cref="InvalidOperationException">Thrown if the provider is not yet initialized.</exception>
		public static IServiceTokenProvider GetProvider()
		{
			if (_serviceProvider == null)
				throw new InvalidOperationException("AzureTokenProviderAccessor not initialized.");

			// This throws if no IServiceTokenProvider is registered.
			return _serviceProvider.GetRequiredService<IServiceTokenProvider>();
		}
	}
}
namespace Selmerel.Core
{
	/// <summary>
	/// Implementation of OAuth 2.0 service which generates JWT token string with hard-coded secret key. Only to be used for local access in Development mode.
	/// </summary>
	public class JwtServiceTokenGenerator : IServiceTokenProvider
	{
		/// <summary>
		/// For dev mode only, hardcoded secret key.
		/// </summary>
		private const string SecretKey = "<DEV_JWT_SIGNING_KEY_PLACEHOLDER_32_BYTES_MIN>";

		/// <summary>
		/// Generates Client JWT token string.
		/// </summary>
		/// <returns>Task containing a ClientJWTToken.</returns>
		public Task<string> GenerateServiceTokenAsync()
		{
			// token validity = 20 days
			var days = TimeSpan.FromDays(20);

			var authSigningKey = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(SecretKey)), SecurityAlgorithms.HmacSha256);

			var claims = new[]
			{
				new Claim("tenant-name", TenantContext.TenantName ?? JaldaLinContext.Client?.TenantName ?? ""),
				new Claim("jti", Guid.NewGuid().ToString()),
				new Claim(ClaimTypes.Role, "Service.Access")
			};

			var token = new JwtSecurityToken(
				issuer: "https://service.example/",     //site that is making the claim; the main website.
				audience: "https://service.example/", // validate the recipient of the token
				claims: claims,
				expires: DateTime.UtcNow.Add(days),
				signingCredentials: authSigningKey
			);

			return Task.FromResult(new JwtSecurityTokenHandler().WriteToken(token));
		}
	}
}
namespace Selmerel.Core
{
	/// <summary>
	/// Provides functionality to selectively mask properties or fields of an object based on user authentication status.
	/// </summary>
	public static class MaskingHelper
	{
		/// <summary>
		/// Masks sensitive fields in the given object if user is not authenticated.
		/// </summary>
		/// <typeparam name="T">The type of the object to be processed.</typeparam>
		/// <param name="obj">The object whose fields need to be masked.</param>
		/// <param name="isUserLoggedIn">Indicates whether the user is logged in.</param>
		/// <param name="user">The user context for masking.</param>
		/// <returns>The original object with masked values applied if applicable.</returns>
		public static T? MaskFields<T>(this T obj, bool isUserLoggedIn, User? user)
		{
			// Masking applies only in cloud deployments when no logged-in user is present. The
			// object is changed in place and the same reference is returned.
			if (obj == null || isUserLoggedIn && user != null || !JaldaLinContext.IsCloudDeployment)
			{
				return obj;
			}

			ApplyMasking(obj);

			return obj;
		}

		/// <summary>
		/// Applies masking recursively on fields and properties of the object.
		/// </summary>
		/// <param name="obj">The object to apply masking on.</param>
		private static void ApplyMasking(object obj)
		{
			ApplyMasking(obj, new HashSet<object>(System.Collections.Generic.ReferenceEqualityComparer.Instance));
		}

		private static void ApplyMasking(object obj, HashSet<object> visited)
		{
			if (!visited.Add(obj)) return;
			var type = obj.GetType();

			// Mask Properties
			foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				// Indexed and write-only properties are skipped because GetValue needs a readable,
				// non-indexed property.
				if (prop.GetIndexParameters().Length > 0 || !prop.CanRead) continue;

				// The value is read before masking, so recursion walks the object that was there
				// even if the member itself is then reset.
				var value = prop.GetValue(obj);

				MaskIfNeeded(prop, obj, prop.PropertyType);

				if (ShouldRecurse(value, prop.PropertyType))
				{
					ApplyMasking(value, visited);
				}
			}

			// Mask Fields
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				var value = field.GetValue(obj);

				MaskIfNeeded(field, obj, field.FieldType);

				if (ShouldRecurse(value, field.FieldType))
				{
					ApplyMasking(value, visited);
				}
			}
		}

		/// <summary>
		/// Masks a field or property if it is marked with <see cref="ParameterizeAttribute"/>.
		/// </summary>
		/// <param name="member">The member (property or field) to check.</param>
		/// <param name="obj">The object instance on which the member belongs.</param>
		/// <param name="memberType">The type of the member being masked.</param>
		private static void MaskIfNeeded(MemberInfo member, object obj, Type memberType)
		{
			if (member.GetCustomAttribute<ParameterizeAttribute>()?.IsMasked != true)
			{
				return;
			}
			var defaultValue = GetDefaultValue(memberType);

			switch (member)
			{
				// Read-only properties marked as masked keep their value.
				case PropertyInfo prop when prop.CanWrite:
					prop.SetValue(obj, defaultValue);
					break;
				case FieldInfo field:
					field.SetValue(obj, defaultValue);
					break;
			}
		}

		/// <summary>
		/// Determines if a value should be recursively masked.
		/// </summary>
		/// <param name="value">The current value.</param>
		/// <param name="type">The type of the value.</param>
		/// <returns>True if recursion should be performed; otherwise false.</returns>
		private static bool ShouldRecurse(object? value, Type type)
		{
			// Strings, arrays, dictionaries and generic collections are not walked, so masked
			// members inside collection items stay as they are. Other reference types are.
			if (value == null || type == typeof(string)) return false;

			// Skip array, dictionary, or collection object.
			if (type.IsArray || typeof(IDictionary).IsAssignableFrom(type))
				return false;

			// Skip generic collections
			if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
				return false;

			return type.IsClass;
		}

		/// <summary>
		/// Returns the default value for a given type.
		/// </summary>
		/// <param name="type">The type to get the default value for.</param>
		/// <returns>The default value as an object.</returns>
		private static object? GetDefaultValue(Type type)
		{
			if (type == typeof(string)) return string.Empty;
			if (type == typeof(int)) return 0;
			if (type == typeof(bool)) return false;
			if (type == typeof(DateTime)) return DateTime.MinValue;

			// Other value types get their zero value, and a Nullable<int> gets null. Reference
			// types get null, except string, which gets an empty string.
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
