/*
 * Identifies one EDI dictionary item by dialect, version, name, item type and repository, and
 * turns these into dotted keys for lookup and caching. Both keys throw until ItemType is set. A
 * dialect provider is created on first use unless one was assigned.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiItemLocation
	{
		#region Fields

		public string Dialect;
		public string Name;

		/// <summary>
		/// The property is to keep track of System or Custom item
		/// </summary>
		public EdiRepositoryType RepositoryType;

		internal IEdiDialectProvider _Provider;

		private string _Version;
		public EdiItemType ItemType;

		#endregion

		#region Constructor

		public EdiItemLocation()
		{
		}

		public EdiItemLocation(string dialect, string version, string name)
		{
			Dialect = dialect;
			Version = version;
			Name = name;
		}

		/// <summary>
		/// Reading source.Provider creates the source's provider if it had none, and the copy then
		/// shares that same instance.
		/// </summary>
		public EdiItemLocation(EdiItemLocation source)
		{
			Dialect = source.Dialect;
			Version = source.Version;
			Name = source.Name;
			ItemType = source.ItemType;
			RepositoryType = source.RepositoryType;
			Provider = source.Provider;
		}

		#endregion

		#region Props

		public string FullPath
		{
			get
			{
				CheckItemType();
				// For "X12", "4010" and "N1" this gives "X12.4010.N1", which is the key the
				// repository loads and deletes by.
				return $"{Dialect}.{Version}.{Name}";
			}
		}

		private void CheckItemType()
		{
			if (ItemType == EdiItemType.Unknown)
			{
				throw new CPException(Localizable.Messages.EDIItemTypeWasNotSet.Text);
			}
		}

		public string CachePath
		{
			get
			{
				CheckItemType();
				// Appends the item type, e.g. "X12.4010.N1.Segment", so items of different types
				// that share a name get distinct keys.
				return $"{Dialect}.{Version}.{Name}.{ItemType}";
			}
		}

		internal IEdiDialectProvider Provider
		{
			get
			{
				if (_Provider == null)
				{
					_Provider = EdiDialectProvider.Create(new EdiReaderWriterOptions(Dialect));
				}

				return _Provider;
			}
			set { _Provider = value; }
		}

		#endregion

		#region Public Methods

		public string Version
		{
			get => _Version;
			set => _Version = value;
		}

		public EdiItemLocation Copy()
		{
			return new EdiItemLocation(this);
		}

		#endregion
	}
}
