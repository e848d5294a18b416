using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.IO;
using System.Net;
using System.Text;
using WcfSamples.DynamicProxy;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Description;
using System.Xml.Schema;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	public partial class WebServiceInfo : IVerifiable
	{
		private bool _MetaNeedsRefreshing; // service call needs new meta objects
		private DynamicProxyBindingOptions _Options; // internal service options
		private bool _ProxyFactoryNeedsRefreshing; // service call needs new proxy factory

		private string _WSDLPath; // internal WSDL path
		private DynamicProxyFactory _ProxyFactory; // internal proxy factory

		public WebServiceInfo() // default constructor
		{
			EnforceFullyValidWsdl = true; // enforce good WSDLs (fail quickly)
			MaximumMessageSize = int.MaxValue; // set the maximum message size
		}

		public string WSDLPath // WSDLs can be what we want to send to them
		{
			get => _WSDLPath;
			set
			{
				// Path comparison ignores case, so changing only the letter case keeps the cached
				// factory; setting null always marks a refresh.
				if (value == null || _WSDLPath != null && value.ToUpper() != _WSDLPath.ToUpper())
					_ProxyFactoryNeedsRefreshing = true;
				_WSDLPath = value;
			}
		}

		public string ServiceName { get; set; } // service we will call

		public int MaximumMessageSize { get; set; } // maximum message size we are willing to tolerate

		public string MethodName { get; set; } // method we are going to call

		public bool EnforceFullyValidWsdl { get; set; } // indicates whether the service should verify fully valid W S D L

		[XmlIgnore]
		public NetMetaObject InboundNetMeta { get; set; } // input meta data

		[XmlIgnore]
		public NetMetaObject OutboundNetMeta { get; set; } // output meta data

		[XmlIgnore]
		public MethodMetaObject MethodMeta { get; set; }

		[XmlIgnore]
		public NetMetaObject DisplayMeta { get; set; } // meta used for grid display

		/// <summary>
		/// Built lazily from the endpoint of the selected service; any failure, including a missing
		/// factory, yields null instead of an exception.
		/// </summary>
		public DynamicProxyBindingOptions Options
		{
			get
			{
				try
				{
					if (ProxyFactory == null)
						return null;

					if (_Options == null)
					{
						var sep = ProxyFactory.GetEndpoint(ServiceName);

						_Options = new DynamicProxyOptionsFactory()
							.CreateOptions(sep);
					}

					return _Options;
				}
				catch (Exception)
				{
					return null;
				}
			}

			// An assigned value is kept and reused until it is replaced, even if the service name
			// changes.
			set => _Options = value;
		}

		public MetaCollectionSerializerHelper Helper { get; set; }

		public EncryptedString UserName { get; set; } // user name for the service, case-sensitive

		public EncryptedString UserPassword { get; set; } // user password for the service, case-sensitive

		/// <summary>
		/// Factories are shared per WSDL path through a process-wide cache, so services reading the
		/// same path reuse one parsed description.
		/// </summary>
		[XmlIgnore]
		DynamicProxyFactory ProxyFactory
		{
			get
			{
				// The cache is consulted first on every access; a cached entry always wins over
				// the refresh flag.
				_ProxyFactory = ProxyFactoryCache.GetProxy(WSDLPath);

				if (_ProxyFactory != null)
					return _ProxyFactory;

				var options = new DynamicProxyFactoryOptions // set advanced options on the new object
				{
					Strict = EnforceFullyValidWsdl
				};

				// A new factory is built only when the cache has none and a path is set; an empty
				// path returns null.
				if (_ProxyFactoryNeedsRefreshing || _ProxyFactory == null)
					if (!string.IsNullOrEmpty(WSDLPath))
						try
						{
							_ProxyFactory = new DynamicProxyFactory(WSDLPath, options); // load the wsdl
							// Stores under the upper-cased path, replacing any factory already
							// held for that key.
							ProxyFactoryCache.StoreProxy(WSDLPath, _ProxyFactory);
							_ProxyFactoryNeedsRefreshing = false; // don't do this again until an option changes
						}
						catch (DynamicProxyException ex)
						{
							// Gathers every metadata import error, one per line, so the message
							// shows all WSDL problems at once.
							var builder = new StringBuilder();
							foreach (var error in ex.MetadataImportErrors)
								builder.AppendLine(error.Message);

							throw new TransferException(
								string.Format(Messages.ThereWasAProblemImportingMetaDataFromTheGivenWSDL_P0.Text,
									builder), ex);
						}
						catch (WebException ex)
						{
							throw new TransferException(
								string.Format(
									Messages
										.ThereWasAProblemWithTheLocationOfTheWSDLLocatedAtP0.Text,
									WSDLPath), ex);
						}
						catch (InvalidOperationException ex)
						{
							throw new TransferException(
								string.Format(Messages.TheSpecifiedWSDLFileAtP0IsInvalid.Text,
									WSDLPath), ex);
						}
						catch (Exception ex) when (ex is FileNotFoundException || ex is ArgumentException)
						{
							throw new TransferException(
								string.Format(Messages.CouldNotFindTheFileP0.Text, WSDLPath), ex);
						}

				return _ProxyFactory;
			}
		}

		/// <summary>
		///     Creates the proxy.
		/// </summary>
		/// <returns></returns>
		public DynamicProxy CreateProxy()
		{
			// Throws if no factory could be loaded, since the factory is used without a null
			// check.
			var proxy = ProxyFactory.GetProxy(ServiceName, Options); //proxy will use this binding

			if (UserName != null)
				proxy.ClientCredentials.UserName.UserName = UserName.Value;
			else
				proxy.ClientCredentials.UserName.UserName = " "; // something needs set here, or this function will does write the <wsse> element

			// With no password configured, the proxy keeps whatever password it already had.
			if (UserPassword != null) proxy.ClientCredentials.UserName.Password = UserPassword.Value;

			return proxy;
		}

		/// <summary>
		///     Returns a list of all services available for the proxy.
		/// </summary>
		public string[] GetServicesList()
		{
			return ProxyFactory == null
				? Array.Empty<string>()
				: ProxyFactory.Endpoints.Select(endpoint => endpoint.Name).ToArray();
		}

		/// <summary>
		///     Returns a list of all service methods for the selected service.
		/// </summary>
		public string[] GetMethodsList()
		{
			if (ProxyFactory == null)
				return Array.Empty<string>();

			var endpoint = ProxyFactory.Endpoints.FirstOrDefault(endpoint => endpoint.Name == ServiceName);

			if (endpoint == null)
				return Array.Empty<string>();

			var contract = endpoint.Contract;
			// Operation names come back sorted by name, not in contract order.
			return contract == null
				? Array.Empty<string>()
				: contract.Operations.OrderBy(opDesc =>
						opDesc.Name)
					.Select(opDesc => opDesc.Name)
					.ToArray(); // return the name of each contract operation, ordered by name
		}

		/// <summary>
		///     Exposed for design-time verification operations on a service method.
		/// </summary>
		/// <returns></returns>
		internal IMetaObject GetOutboundMeta(string name)
		{
			// Rebuilds when nothing is cached or a refresh is pending; both inbound and outbound
			// come from the same build.
			if (OutboundNetMeta == null || _MetaNeedsRefreshing)
				BuildMetaObjects(name);

			return OutboundNetMeta;
		}

		/// <summary>
		///     Exposed for design-time verification operations on a service method.
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetInboundMeta(string name)
		{
			if (InboundNetMeta == null || _MetaNeedsRefreshing)
				BuildMetaObjects(name);

			return InboundNetMeta;
		}

		/// <summary>
		///     Builds the inbound and outbound meta objects.
		/// </summary>
		public void BuildMetaObjects(string name)
		{
			// Skips the build only when both directions are present and no refresh is pending.
			if (!_MetaNeedsRefreshing && InboundNetMeta != null && OutboundNetMeta != null)
				return;

			if (ProxyFactory == null)
				return;
			try
			{
				// Without a service name nothing is built and the meta properties keep their
				// previous values.
				if (string.IsNullOrWhiteSpace(ServiceName))
					return;

				SyncOptions(Options);

				using (var proxy = ProxyFactory.GetProxy(ServiceName, Options))
				{
					if (UserName != null)
					{
						proxy.ClientCredentials.UserName.UserName = UserName.Value;
						if (UserPassword != null)
							proxy.ClientCredentials.UserName.Password = UserPassword.Value;
					}

					// The method is looked up by name on the generated proxy type; a missing
					// method yields null and is passed to the cache lookup.
					var methodInfo = proxy.ObjectType.GetMethod(MethodName); // get service method

					var bMo = MethodMeta = NetMetaCache.GetMeta(methodInfo); // build meta
					InboundNetMeta = bMo.Inbound; // assign input
					OutboundNetMeta = bMo.Outbound; // assign output
					if (OutboundNetMeta != null)
						OutboundNetMeta.Name = name;
					DisplayMeta = bMo.Display;

					_MetaNeedsRefreshing = false; // meta is refreshed as of now
				} // proxy does not appear to be IDisposable, but it is
			}
			catch (Exception ex)
			{
				// Every failure, including credential or proxy errors, is wrapped into one
				// exception type for the caller.
				throw new CPException(ex); // report problem
			}
		}

		/// <summary>
		///     Carries the message size limit of this service into the binding options.
		/// </summary>
		private void SyncOptions(DynamicProxyBindingOptions options)
		{
			if (options is ServiceBaseBindingOptions serviceOptions)
				serviceOptions.MaxMessageReceivedSize = MaximumMessageSize;
		}

		internal XmlSchema GetCallSchema(string methodName)
		{
			return null;
		}

		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}
	}


	/// <summary>
	/// Static and unsynchronized; entries live for the whole process until cleared.
	/// </summary>
	internal static class ProxyFactoryCache
	{
		static readonly Dictionary<string, DynamicProxyFactory>
			_factoryList = new();

		public static DynamicProxyFactory GetProxy(string wsdlPath)
		{
			string
				key = GetKey(wsdlPath);

			if (!_factoryList.ContainsKey(key))
				return null;

			return _factoryList[key];
		}

		public static void StoreProxy(string wsdlPath, DynamicProxyFactory proxy)
		{
			string
				key = GetKey(wsdlPath);

			if (_factoryList.ContainsKey(key))
			{
				_factoryList[key] = proxy;

				return;
			}

			_factoryList.Add(key, proxy);
		}

		public static void ClearProxies()
		{
			_factoryList.Clear();
		}

		static string GetKey(string wsdlPath)
		{
			// A null path maps to the same key as an empty path.
			return wsdlPath?.ToUpper() ?? string.Empty;
		}
	}
}
