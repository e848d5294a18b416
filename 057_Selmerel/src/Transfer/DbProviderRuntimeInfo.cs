/*
 * Wraps a DbProviderInfo with its created IDbProvider and DbProviderFactory. Creation runs from
 * the base constructor through the subclass's CreateProviderImp. Failures are written back into
 * the shared info's ErrorInfo and IsInstalled, and a NullDbProvider carrying that error stands in.
 * On success the info's capability flags are copied from the provider. The server variant
 * instantiates the driver type and records the provider class, assembly and data types. The client
 * variant rebuilds the provider by those names around an agent driver for the current server.
 */
using System;
using System.Data.Common;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Database2;

namespace Selmerel.Transfer
{
	internal abstract class DbProviderRuntimeInfo : NamedBase
	{
		protected readonly DbProviderInfo DbProviderInfo;
		private IDbProvider _Provider;
		private readonly object _Locker = new object();

		protected abstract IDbProvider CreateProviderImp();

		protected DbProviderRuntimeInfo(DbProviderInfo info)
		{
			DbProviderInfo = info;
			Name = info.ProviderType.ToString();
			// CreateProviderImp is called here, before any subclass constructor body has run.
			CreateProvider();
		}

		public IDbProvider Provider
		{
			get
			{
				if (_Provider == null)
				{
					CreateProvider();
				}
				return _Provider;
			}
		}

		public DbProviderFactory Factory { get; protected set; }

		public bool IsInstalled { get; private set; }

		private void CreateProvider()
		{
			var info = DbProviderInfo;
			// The placeholder is assigned first, so a provider whose info already holds an error
			// keeps it without any creation attempt.
			IDbProvider provider = _Provider = new NullDbProvider(info.ErrorInfo, info.ProviderType);
			if (info.ErrorInfo != null)
			{
				return;
			}

			lock (_Locker)
			{
				try
				{
					provider = CreateProviderImp();
					IsInstalled = info.IsInstalled = true;
				}
				catch (TargetInvocationException ex)
				{
					// Reflection wraps constructor exceptions, so the inner one is recorded to
					// show the real cause.
					info.ErrorInfo = new ErrorInfo(ex.InnerException ?? ex);
					IsInstalled = info.IsInstalled = false;
				}
				catch (Exception ex)
				{
					info.ErrorInfo = new ErrorInfo(ex);
					IsInstalled = info.IsInstalled = false;
				}

				if (info.ErrorInfo == null)
				{
					info.SupportsInternalDataModel = provider is ISupportsInternalDataModel;
					info.SupportsRepository = provider.SupportsRepository;
					info.SupportsPushdown = provider.PushdownInfo != null;
					info.SupportsDestination = provider.SupportsDestination;
					info.SupportsSequence = provider.SupportsSequence;
				}
			}

			// A null result from CreateProviderImp falls back to a placeholder carrying the
			// current error.
			if (provider == null)
			{
				provider = new NullDbProvider(info.ErrorInfo, info.ProviderType);
			}

			_Provider = provider;
		}
	}

	internal class DbProviderRuntimeInfoClient : DbProviderRuntimeInfo
	{
		public DbProviderRuntimeInfoClient(DbProviderInfo info) : base(info)
		{
		}

		protected override IDbProvider CreateProviderImp()
		{
			if (DbProviderInfo.ErrorInfo != null)
			{
				return new NullDbProvider(DbProviderInfo.ErrorInfo, DbProviderInfo.ProviderType);
			}

			var driver = new DbAgentDbProviderDriver(DbProviderInfo.DataTypes, DbProviderInfo.ProviderType, JaldaLinContext.Client.Servers.CurrentDb);
			Factory = driver.Factory;

			// The names come from the info as filled by the server variant. The provider is
			// constructed with the driver as its only argument.
			var assembly = Assembly.Load(DbProviderInfo.DbProviderAssemblyName);
			var providerType = assembly.GetType(DbProviderInfo.DbProviderClassName);
			return (IDbProvider)Activator.CreateInstance(providerType, driver);
		}
	}

	internal class DbProviderRuntimeInfoServer : DbProviderRuntimeInfo
	{
		public DbProviderRuntimeInfoServer(DbProviderInfo info) : base(info)
		{
		}

		private IDbProviderDriver Driver { get; set; }

		protected override IDbProvider CreateProviderImp()
		{
			var info = DbProviderInfo;
			if (info.ErrorInfo != null)
			{
				return null;
			}

			Driver = (IDbProviderDriver)Activator.CreateInstance(info.DriverType);
			var provider = Driver.CreateProvider();
			// Recording the class and assembly names lets a client recreate the same provider type
			// by reflection.
			info.DbProviderClassName = provider?.GetType().FullName;
			info.DbProviderAssemblyName = provider?.GetType().Assembly.FullName;
			info.DataTypes = new DbDataTypeList(Driver.DataTypePrcessor.GetProviderDataTypes());
			Factory = Driver.Factory;
			info.IsInstalled = true;
			return provider;
		}
	}
}
