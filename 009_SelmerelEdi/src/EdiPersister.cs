/*
 * Fronts one dialect's EdiRepository and is fixed to a dialect and a version at construction.
 * Loads build an EdiItemLocation for the requested item type and repository, then pass it to the
 * repository together with the persister's IgnoreErrors setting. Saves and deletes instead derive
 * the location from the item itself. Static helpers report which dialect repository files exist
 * and which versions and messages they hold. The constructor throws if the dialect's system
 * repository file is missing, because EdiRepositoryManager.Get checks for that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Edi
{
	public class EdiPersister
	{
		#region Constants

		public const string STR_Messages = "Messages";
		public const string STR_Segments = "Segments";
		public const string STR_Elements = "Elements";
		public const string STR_CompositeElements = "CompositeElements";
		public const string STR_Transaction = "Transaction";

		#endregion

		#region Fields

		protected EdiRepository SystemRepository;

		public readonly string Dialect;
		public string CustomRepositoryPath;
		public readonly string Version;

		/// <summary>
		/// Passed to every LoadItem call. When true, a missing item or a missing reference yields
		/// null instead of an exception.
		/// </summary>
		private readonly bool IgnoreErrors;
		#endregion

		#region Init

		public EdiPersister(string dialect, string version, string customRepositoryPath = null,
							bool ignoreErrors = false)
		{
			if (dialect == null)
			{
				throw new ArgumentNullException(nameof(dialect));
			}

			Dialect = dialect;
			CustomRepositoryPath = customRepositoryPath;
			DialectProvider = EdiDialectProvider.Create(Dialect);
			Version = version;

			IgnoreErrors = ignoreErrors;
			InitRepositories(dialect, customRepositoryPath);
		}

		private void InitRepositories(string dialect, string customRepositoryPath)
		{
			SystemRepository = EdiRepositoryManager.Get(dialect, customRepositoryPath);
		}

		public IEdiDialectProvider DialectProvider { get; }

		public static EdiDialectInfo GetDialectInfo(string dialect)
		{
			// Builds a throwaway persister with no version and no custom repository, only to reach
			// the system repository.
			EdiPersister persister = new EdiPersister(dialect, null);
			return persister.SystemRepository.GetDialectInfo();
		}

		public static EdiVersionInfo GetVersionInfo(string dialect, string version)
		{

			EdiRepository repository = EdiRepositoryManager.Get(dialect, null);
			return repository.GetVersionInfo(version);
		}

		public static string[] GetDialectList()
		{
			// Only these three dialects are probed. A dialect is listed only when its
			// "<dialect>.Edi" file exists in the application base directory.
			string[] dialects = new[]
					{EdiDialects.X12.ToString(), EdiDialects.HL7.ToString(), EdiDialects.Edifact.ToString()};
			var list =new List<string>();
			foreach (var d in dialects)
			{
				if (FilePath.FileExists(EdiRepositoryManager.GetDialectRepositoryPath(d)))
				{
					list.Add(d);
				}
			}

			return list.ToArray();
		}

		#endregion

		#region Public Methods

		public IEnumerable<EdiItemInfo> GetMessageInfos(bool excludeCustom = false)
		{
			return GetInfos(EdiItemType.Message, excludeCustom);
		}

		public IEnumerable<EdiItemInfo> GetSegmentInfos(bool excludeCustom = false)
		{
			return GetInfos(EdiItemType.Segment, excludeCustom);
		}

		public IEnumerable<EdiItemInfo> GetCompositeElementInfos(bool excludeCustom = false)
		{
			return GetInfos(EdiItemType.CompositeElement, excludeCustom);
		}

		public IEnumerable<EdiItemInfo> GetElements(bool excludeCustom = false)
		{
			return GetInfos(EdiItemType.Element, excludeCustom);
		}

		protected EdiItemLocation GetLocation(string dialect, string version, string itemName, EdiItemType itemType,
											  EdiRepositoryType repositoryType)
		{
			return new EdiItemLocation(dialect, version, itemName)
				   {
					   ItemType = itemType,
					   RepositoryType = repositoryType
				   };
		}

		/// <summary>
		/// The location uses this persister's Version and DialectProvider rather than anything
		/// stored on the item, and it takes the repository from item.Repository.
		/// </summary>
		protected EdiItemLocation GetLocation(EdiBase item)
		{
			return new EdiItemLocation(Dialect, Version, item.Name)
				   {
					   RepositoryType = item.Repository,
					   ItemType = item.GetItemType(),
					   Provider = DialectProvider
				   };
		}

		/// <summary>
		/// Makes one repository call per segment, so the result has the same length and order as
		/// names.
		/// </summary>
		public EdiSegment[] LoadSegments(string[] names, string version, EdiRepositoryType repositoryType)
		{
			var segments = new EdiSegment[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				segments[i] = LoadSegment(names[i], version, repositoryType);
			}

			return segments;
		}

		/// <summary>
		/// Unlike LoadCompositeElement and LoadElement, segments and messages take their version
		/// from the caller rather than from the persister.
		/// </summary>
		public EdiSegment LoadSegment(string name, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System,
									  bool shallowLoad = false)
		{
			EdiItemLocation location = GetLocation(Dialect, version, name, EdiItemType.Segment, repositoryType);
			return (EdiSegment) LoadItem(location, shallowLoad);
		}

		public EdiCompositeElement LoadCompositeElement(string name, EdiRepositoryType repositoryType,
														bool shallowLoad = false)
		{
			EdiItemLocation location = GetLocation(Dialect, Version, name, EdiItemType.CompositeElement, repositoryType);
			return (EdiCompositeElement) LoadItem(location, shallowLoad);
		}

		public EdiElement LoadElement(string name, EdiRepositoryType repositoryType)
		{
			EdiItemLocation location = GetLocation(Dialect, Version, name, EdiItemType.Element, repositoryType);
			return (EdiElement) LoadItem(location);
		}

		public EdiMessage LoadMessage(string name, string version, EdiRepositoryType repositoryType = EdiRepositoryType.System,
									  bool shallowLoad = false)
		{
			EdiItemLocation location = GetLocation(Dialect, version, name, EdiItemType.Message, repositoryType);

			EdiMessage m = (EdiMessage) LoadItem(location, shallowLoad);
			// The repository already throws for a missing item unless IgnoreErrors is set, so this
			// check only fires in that mode.
			if (m == null)
			{
				throw new CPException(
					string.Format(Localizable.Messages.TransactionSetP0NotFound.Text, name));
			}
			// Stamps the requested version on the message before the dialect provider preprocesses
			// it.
			m.Version = version;
			DialectProvider.PreprocessMessageMeta(m);
			return m;
		}

		public void Save(EdiBase item)
		{
			// Forcing Custom here means the repository's system write check never rejects a Save.
			item.Repository = EdiRepositoryType.Custom;
			SaveItem(item);
		}

		internal void SaveItem(EdiBase item)
		{
			try
			{
				var location = GetLocation(item);
				SaveItem(item, location);
			}
			catch (Exception ex)
			{
				// Any failure, including the system repository check, is rethrown as a CPException
				// with the original exception as its inner exception.
				throw new CPException(ex.Message, ex);
			}
		}

		private INamed LoadItem(EdiItemLocation location, bool shallowLoad = false)
		{
			return SystemRepository.LoadItem(location, shallowLoad, IgnoreErrors);
		}

		public bool MessageExists(string message, string version, EdiRepositoryType repository)
		{
			EdiItemLocation location = new EdiItemLocation
									   {
										   Name = message,
										   Dialect = Dialect,
										   Version = version,
										   ItemType = EdiItemType.Message,
										   RepositoryType = repository
									   };
			return Exists(location);
		}

		public virtual void Delete(EdiBase item)
		{

			EdiItemLocation location = GetLocation(item);
			// The repository refuses deletes for System locations, so only items whose Repository
			// is Custom can be deleted.
			SystemRepository.Delete(location);
		}

		public virtual bool Exists(EdiItemLocation location)
		{
			// Loads shallowly with errors ignored, so a missing item gives false instead of
			// throwing. A missing system repository file still throws when the connection is
			// opened.
			return SystemRepository.LoadItem(location, true, true) != null;
		}

		#endregion

		#region Protected Methods

		protected IEnumerable<EdiItemInfo> GetInfos(EdiItemType itemType, bool excludeCustom)
		{
			try
			{
				// When excludeCustom is false, the custom repository's items, marked Custom,
				// follow the system ones.
				return SystemRepository.GetItems(itemType, Dialect, Version, excludeCustom);
			}
			catch (Exception ex)
			{
				throw new CPException(string.Format(
						Localizable.Messages.ErrorReadingEDIRepositoryP0_P1.Text,
						EdiRepositoryManager.GetDialectRepositoryPath(Dialect), ex.Message), ex);
			}
		}

		protected void SaveItem(EdiBase item, EdiItemLocation location)
		{
            SystemRepository.Save(item,location);
        }
		#endregion
	}
}
