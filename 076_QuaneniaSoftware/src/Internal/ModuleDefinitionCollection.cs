using System;
using System.Linq;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an implementation of the IModuleDefinitionCollection interface.
	/// </summary>
	internal class ModuleDefinitionCollection : QuaneniaSoftware.Text.Utility.SimpleSynchronizedCollection<IModuleDefinition>, IModuleDefinitionCollection, QuaneniaSoftware.Text.Utility.IObservableCollection<IModuleDefinition>, IList<IModuleDefinition>, ICollection<IModuleDefinition>, IEnumerable<IModuleDefinition>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Cached name lookup. OnItemAdded discards it, so it is rebuilt on the next lookup after
		/// items are added.
		/// </summary>
		private IDictionary<string, IModuleDefinition> nameDictionary;

		/// <summary>
		/// Shared read-only instance, handed out for null or empty input to Create.
		/// </summary>
		public static readonly IModuleDefinitionCollection Empty;

		private bool isReadOnly = false;

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value><see langword="true"/> if the collection is read-only; otherwise, <see langword="false"/>.</value>
		public override bool IsReadOnly
		{
			get
			{
				// Comes from the local flag, which Create and the static constructor set after
				// filling the collection.
				return this.GetReadOnlyFlag();
			}
		}

		/// <summary>
		/// Gets the <see cref="IModuleDefinition"/> with the specified fully-qualified name.
		/// </summary>
		/// <value>The <see cref="IModuleDefinition"/> with the specified fully-qualified name.</value>
		/// <param name="fullyQualifiedName">The name of the module to find.</param>
		public IModuleDefinition this[string fullyQualifiedName]
		{
			get
			{
				// Rejected up front, because a null key would make the dictionary lookup throw.
				if (fullyQualifiedName == null)
				{
					throw new System.ArgumentNullException(CryptoHelper.DecodeResourceString(3494));
				}
				IModuleDefinition moduleDefinition;
				// A name with no match gives null rather than an exception.
				if (!this.GetNameDictionary().TryGetValue(fullyQualifiedName, out moduleDefinition))
				{
					return null;
				}
				return moduleDefinition;
			}
		}

		protected override void OnItemAdded(int index, IModuleDefinition item)
		{
			base.OnItemAdded(index, item);
			// Each add drops the cached dictionary, so a lookup never misses a module that was
			// just added.
			this.nameDictionary = null;
		}

		/// <summary>Initializes a new instance of the ModuleDefinitionCollection class.</summary>
		public ModuleDefinitionCollection()
		{
		}

		static ModuleDefinitionCollection()
		{
			// Flagged read-only before it is published, so the shared Empty instance never takes
			// items.
			IModuleDefinitionCollection iModuleDefinitionCollection = new ModuleDefinitionCollection();
			(iModuleDefinitionCollection as ModuleDefinitionCollection).SetReadOnlyFlag(true);
			ModuleDefinitionCollection.Empty = iModuleDefinitionCollection;
		}

		/// <summary>Creates a read-only <see cref="IModuleDefinitionCollection"/> based on the specified collection.</summary>
		/// <param name="values">The set of <see cref="IModuleDefinition"/> instances to create a read-only collection for.</param>
		/// <returns>An <see cref="IModuleDefinitionCollection"/>.</returns>
		internal static IModuleDefinitionCollection Create(IEnumerable<IModuleDefinition> values)
		{
			// Null and empty input give the same shared Empty instance.
			if (values != null && values.Any<IModuleDefinition>())
			{
				IModuleDefinitionCollection collection = new ModuleDefinitionCollection();
				using (IEnumerator<IModuleDefinition> enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IModuleDefinition current = enumerator.Current;
						// Each Add runs OnItemAdded, which clears the cache, so no stale lookup
						// can survive construction.
						collection.Add(current);
					}
				}
				(collection as ModuleDefinitionCollection).SetReadOnlyFlag(true);
				return collection;
			}
			return ModuleDefinitionCollection.Empty;
		}

		/// <summary>Converts a module definition collection to a dictionary.</summary>
		/// <returns>A dictionary where the key is the module name and the value is the IModuleDefinition.</returns>
		private IDictionary<string, IModuleDefinition> GetNameDictionary()
		{
			IDictionary<string, IModuleDefinition> dictionary = this.nameDictionary;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, IModuleDefinition>();
				foreach (IModuleDefinition current in this)
				{
					// Name is read through IReflectionDefinition. Unnamed modules are skipped and
					// can only be reached by index.
					if (((IReflectionDefinition)current).Name != null)
					{
						// A later module with the same name replaces the earlier entry.
						dictionary[((IReflectionDefinition)current).Name] = current;
					}
				}
				this.nameDictionary = dictionary;
			}
			return dictionary;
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
	}
}
