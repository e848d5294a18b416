using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an implementation of the IImportDefinitionCollection interface.
	/// </summary>
	internal class ImportDefinitionCollection : QuaneniaSoftware.Text.Utility.SimpleSynchronizedCollection<IImportDefinition>, IImportDefinitionCollection, QuaneniaSoftware.Text.Utility.IObservableCollection<IImportDefinition>, IList<IImportDefinition>, ICollection<IImportDefinition>, IEnumerable<IImportDefinition>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Shared read-only instance, returned for null or empty input and by
		/// ModuleDefinition.Imports when no imports are set.
		/// </summary>
		public static readonly IImportDefinitionCollection Empty;
		private bool isReadOnly = false;

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value><see langword="true"/> if the collection is read-only; otherwise, <see langword="false"/>.</value>
		public override bool IsReadOnly
		{
			get
			{
				// Reflects only the local flag, so the collection stays writable until Create or
				// the static constructor sets it.
				return this.GetReadOnlyFlag();
			}
		}

		/// <summary>Creates a read-only <see cref="IImportDefinitionCollection"/> based on the specified collection.</summary>
		/// <param name="values">The set of <see cref="IImportDefinition"/> instances to create a read-only collection for.</param>
		/// <returns>An <see cref="IImportDefinitionCollection"/>.</returns>
		internal static IImportDefinitionCollection Create(IEnumerable<IImportDefinition> values)
		{
			// Null and empty input give the shared Empty instance, never a new empty collection.
			if (values != null && values.Any<IImportDefinition>())
			{
				IImportDefinitionCollection collection = new ImportDefinitionCollection();
				using (IEnumerator<IImportDefinition> enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IImportDefinition current = enumerator.Current;
						// Adding has to finish before the read-only flag is set just below.
						collection.Add(current);
					}
				}
				(collection as ImportDefinitionCollection).SetReadOnlyFlag(true);
				return collection;
			}
			return ImportDefinitionCollection.Empty;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetReadOnlyFlag()
		{
			return this.isReadOnly;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetReadOnlyFlag(bool value)
		{
			this.isReadOnly = value;
		}

		/// <summary>Initializes a new instance of the ImportDefinitionCollection class.</summary>
		public ImportDefinitionCollection()
		{
		}

		static ImportDefinitionCollection()
		{
			// Marked read-only before it is assigned to Empty, so the shared instance is never
			// writable once published.
			IImportDefinitionCollection importDefinitionCollection = new ImportDefinitionCollection();
			(importDefinitionCollection as ImportDefinitionCollection).SetReadOnlyFlag(true);
			ImportDefinitionCollection.Empty = importDefinitionCollection;
		}
	}
}
