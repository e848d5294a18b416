/*
 * Finds concrete database provider driver types in loaded assemblies and turns each into a
 * DbProviderInfo keyed by provider type name. Load lets a subclass add assemblies first, raising
 * one event per assembly, and only then runs the base load. BuildProviderInfos reads each
 * qualifying type's DbProviderAttribute. For active registry-located providers it matches the
 * factory class name against RegistryFactoryClasses and tries to create the factory. The server
 * loader fills that dictionary from the ADO.NET factory table. The client loader skips remotable
 * drivers and adds providers fetched from the current server, cached as JSON for seven days.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.DataContracts.Events.ModuleLoadEvents;
using Selmerel.Events;
using Selmerel.Packaging;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
	public abstract class DbProviderManagerLoader : ClassLoaderBase
	{
		/// <summary>
		/// Keyed by factory Name. Only the server loader fills it, so on the client a registry
		/// provider with a factory class name is always marked not installed.
		/// </summary>
		protected Dictionary<string, AdoProviderInfo> RegistryFactoryClasses = new Dictionary<string, AdoProviderInfo>();

		protected abstract void LoadAssemblies();

		/// <summary>
		/// The attribute must be declared on the type itself, not inherited, and abstract types are
		/// excluded.
		/// </summary>
		protected override bool TypeMeetsCriteria(Type type)
		{
			return type.ImplementsInterface(typeof(IDbProviderDriver))
				&& type.HasAttribute(typeof(DbProviderAttribute), false)
				&& !type.IsAbstract;
		}

		/// <summary>
		/// LoadAssemblies runs first so the assemblies it adds are already registered when
		/// base.Load runs.
		/// </summary>
		public override void Load()
		{
			LoadAssemblies();
			base.Load();
		}

		/// <summary>
		/// Keys are ProviderType.ToString(), so two surviving entries with the same ProviderType
		/// but different display names would make ToDictionary throw.
		/// </summary>
		public virtual Dictionary<string, DbProviderInfo> LoadProviderInfos()
		{
			Load();
			return BuildProviderInfos().ToDictionary(item => item.ProviderType.ToString(), item => item);
		}

		/// <summary>
		/// Columns are read by position in the factory table's order. A DBNull in any of them makes
		/// its string cast throw.
		/// </summary>
		protected AdoProviderInfo BuildProviderInfo(DataRow row)
		{
			var info = new AdoProviderInfo
			{
				Name = (string)row[0],
				Description = (string)row[1],
				InvariantName = (string)row[2],
				AssemblyQualifiedName = (string)row[3]
			};
			return info;
		}

		protected DataTable GetRegistryFactoryClasses()
		{
			return DbProviderFactories.GetFactoryClasses();
		}

		protected virtual IEnumerable<string> GetAssemblies()
		{
			var directory = Assembly.GetExecutingAssembly().GetDirectory();
			return new[] { FilePath.Combine(directory, "Selmerel.dll") };
		}

		/// <summary>
		/// The query is lazy, so each enumeration rebuilds every info and retries factory loading.
		/// The stable sort runs before DistinctBy, so the first entry in that order wins a shared
		/// DisplayName. IsActive is filtered last, so an inactive entry can still hide an active
		/// one with the same name.
		/// </summary>
		public IEnumerable<DbProviderInfo> BuildProviderInfos()
		{
			return LoadedTypes.Values
				.Where(TypeMeetsCriteria)
				.Select(GetProviderInfo)
				.OrderBy(item => item.DbProviderAssemblyName)
				.DistinctBy(item => item.DisplayName)
				.Where(item => item.IsActive);
		}

		private DbProviderInfo GetProviderInfo(Type type)
		{
			// First finds an attribute here because TypeMeetsCriteria already required it.
			var attribute = type.GetCustomAttributes(false).OfType<DbProviderAttribute>().First();
			return BuildDbProviderInfo(type, attribute);
		}

		private DbProviderInfo BuildDbProviderInfo(Type type, DbProviderAttribute att)
		{
			var info = new DbProviderInfo
			{
				DisplayName = att.DisplayName,
				ProviderType = att.ProviderType,
				DriverTypeName = type.FullName,
				IsLegacy = att.IsLegacy,
				FactoryLocationType = att.FactoryLocationType,
				LicenseCode = att.LicenseCode,
				IsRemotable = att.IsRemotable,
				FactoryTypeName = att.FactoryClassName,
				IsActive = JaldaLinContext.IsLinux ? att.IsSupportedInLinux && att.IsActive : att.IsActive,
				DriverType = type
			};

			// Inactive providers skip the factory lookup and keep the default IsInstalled.
			if (!info.IsActive)
			{
				return info;
			}

			SetAdoProviderInfo(info);
			return info;
		}

		private void SetAdoProviderInfo(DbProviderInfo info)
		{
			if (info.FactoryLocationType == DbProviderFactoryLocationType.Registry)
			{
				SetRegistryProviderInfo(info);
			}
		}

		private void SetRegistryProviderInfo(DbProviderInfo info)
		{
			if (info.FactoryLocationType != DbProviderFactoryLocationType.Registry)
			{
				return;
			}

			// This throw escapes the Select and stops enumeration for all providers, not just this
			// one.
			if (string.IsNullOrWhiteSpace(info.FactoryTypeName))
			{
				throw new CPException(string.Format(Localization.Localizable.Messages.ProviderP0_FactoryClassNameIsNotProvided.Text, info.ProviderType));
			}

			// IsInstalled becomes true only when the name matches and GetFactory raised nothing. A
			// failed load leaves ErrorInfo set and IsInstalled unchanged.
			if (RegistryFactoryClasses.TryGetValue(info.FactoryTypeName, out var adoProviderInfo))
			{
				info.RegistryAdoProviderInfo = adoProviderInfo;
				LoadFactory(info);
				if (info.ErrorInfo == null)
				{
					info.IsInstalled = true;
				}
			}
			else
			{
				info.IsInstalled = false;
			}
		}

		private void LoadFactory(DbProviderInfo info)
		{
			try
			{
				// Failures are recorded in ErrorInfo rather than thrown, so one broken provider
				// does not stop the rest.
				info.RegistryAdoProviderInfo.GetFactory();
			}
			catch (Exception ex)
			{
				info.ErrorInfo = new ErrorInfo(ex);
			}
		}

		protected static void RaiseEvent(Assembly assembly, EventSource source)
		{
			var loadEvent = new DbProviderManagerLoadEvent(assembly, "DbProviderManagerLoaderServer")
			{
				EventSource = source
			};
			JaldaLinContext.EventManager.RaiseEvent(loadEvent);
		}
	}

	public class DbProviderManagerLoaderServer : DbProviderManagerLoader
	{
		protected override void LoadAssemblies()
		{
			foreach (var path in GetAssemblies())
			{
				var assembly = AddAssembly(path);
				RaiseEvent(assembly, EventSource.Server);
			}

			// The dictionary is filled inside Load, so it is ready before LoadProviderInfos calls
			// BuildProviderInfos.
			LoadFactoryClasses();
		}

		private void LoadFactoryClasses()
		{
			var table = GetRegistryFactoryClasses();
			if (table == null)
			{
				return;
			}

			// Each load replaces the whole dictionary. DistinctBy keeps the first row per Name so
			// ToDictionary cannot hit a duplicate key.
			RegistryFactoryClasses = table.Rows.Cast<DataRow>()
				.Select(BuildProviderInfo)
				.DistinctBy(item => item.Name)
				.ToDictionary(item => item.Name, item => item);
		}

		protected override IEnumerable<string> GetAssemblies()
		{
			var directory = Assembly.GetExecutingAssembly().GetDirectory();
			var driversPath = FilePath.Combine(directory, "Selmerel.dll");
			// Distinct collapses identical paths, so each assembly is added and announced once.
			return base.GetAssemblies().Concat(new[] { driversPath }).Distinct();
		}
	}

	public class DbProviderManagerLoaderClient : DbProviderManagerLoader
	{
		/// <summary>
		/// Version and application name in the file name keep caches of different versions and
		/// applications apart.
		/// </summary>
		private static readonly string CacheFile = Path.Combine(TempFileManager.GetTempPath(),
			$"{JaldaLinContext.Version}_{JaldaLinContext.ApplicationName}_DbProviderInfosCache.json");

		private static readonly TimeSpan CacheDuration = TimeSpan.FromDays(7);

		/// <summary>
		/// Local entries win: a remote provider is added only when its ProviderType key is absent.
		/// </summary>
		public override Dictionary<string, DbProviderInfo> LoadProviderInfos()
		{
			var providerInfos = base.LoadProviderInfos();
			foreach (var remoteProvider in LoadRemoteProviders())
			{
				if (!providerInfos.ContainsKey(remoteProvider.ProviderType.ToString()))
				{
					providerInfos.Add(remoteProvider.ProviderType.ToString(), remoteProvider);
				}
			}
			return providerInfos;
		}

		protected override void LoadAssemblies()
		{
			foreach (var path in GetAssemblies())
			{
				var assembly = AddAssembly(path);
				RaiseEvent(assembly, EventSource.Client);
			}
		}

		protected override bool TypeMeetsCriteria(Type type)
		{
			if (!base.TypeMeetsCriteria(type))
			{
				return false;
			}

			var attribute = (DbProviderAttribute)type.GetCustomAttribute(typeof(DbProviderAttribute));
			return !attribute.IsRemotable;
		}

		/// <summary>
		/// With no current server, or on any failure including a cache write error, the client
		/// falls back to error-carrying placeholders for every DataProviderType.
		/// </summary>
		private IEnumerable<DbProviderInfo> LoadRemoteProviders()
		{
			try
			{
				var server = JaldaLinContext.Client.Servers?.CurrentDb;
				if (server == null)
				{
					return CreateNullProviders();
				}

				return GetDbProvidersList(server);
			}
			catch (Exception)
			{
				return CreateNullProviders();
			}
		}

		private static DbProviderInfo[] GetDbProvidersList(IDbAgentProxy server)
		{
			if (File.Exists(CacheFile))
			{
				var cacheInfo = new FileInfo(CacheFile);
				// Example: a file written three days ago is reused. An eight-day-old file, or one
				// that deserializes to null, causes a fresh server call that overwrites it.
				if (DateTime.UtcNow - cacheInfo.LastWriteTimeUtc < CacheDuration)
				{
					var cachedProviders = JsonConvert.DeserializeObject<DbProviderInfo[]>(File.ReadAllText(CacheFile));
					if (cachedProviders != null)
					{
						return cachedProviders;
					}
				}
			}

			var providers = server.GetDbProviderList();
			File.WriteAllText(CacheFile, JsonConvert.SerializeObject(providers));
			return providers;
		}

		private IEnumerable<DbProviderInfo> CreateNullProviders()
		{
			foreach (var providerType in EnumProcessor.GetAllValues(typeof(DataProviderType)).Cast<DataProviderType>())
			{
				yield return new DbProviderInfo
				{
					DisplayName = EnumProcessor.GetDescription(providerType),
					ProviderTypeName = providerType.ToString(),
					ProviderType = providerType,
					ErrorInfo = new ErrorInfo(string.Format(Localization.Localizable.Messages.DataProviderP0WasNotLoaded_YouNeedToConnectToSelmerelServerToLoadThisProvider.Text, providerType))
				};
			}
		}

		/// <summary>
		/// The next fetch then goes to the server. IO errors are swallowed.
		/// </summary>
		public static void DeleteCacheFile()
		{
			try
			{
				if (File.Exists(CacheFile))
				{
					File.Delete(CacheFile);
				}
			}
			catch
			{
			}
		}
	}
}
