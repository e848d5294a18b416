using System;
using System.Linq;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an implementation of the IFunctionDefinitionCollection interface.
	/// </summary>
	internal class FunctionDefinitionCollection : QuaneniaSoftware.Text.Utility.SimpleSynchronizedCollection<IFunctionDefinition>, IFunctionDefinitionCollection, QuaneniaSoftware.Text.Utility.IObservableCollection<IFunctionDefinition>, IList<IFunctionDefinition>, ICollection<IFunctionDefinition>, IEnumerable<IFunctionDefinition>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Built on first lookup by name and then reused. This class never clears it, so items
		/// added after the first lookup are not found by name.
		/// </summary>
		private IDictionary<string, IFunctionDefinition> nameDictionary;

		/// <summary>
		/// Shared read-only instance, returned in place of null both by Create for empty input and
		/// by ModuleDefinition.Functions when no functions are set.
		/// </summary>
		public static readonly IFunctionDefinitionCollection Empty;

		private bool isReadOnly = false;

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value><see langword="true"/> if the collection is read-only; otherwise, <see langword="false"/>.</value>
		public override bool IsReadOnly
		{
			get
			{
				// Reports only this class's own flag, so the collection is writable until
				// SetReadOnlyFlag(true) is called.
				return this.GetReadOnlyFlag();
			}
		}

		/// <summary>
		/// Gets the <see cref="IFunctionDefinition"/> with the specified fully-qualified name.
		/// </summary>
		/// <value>The <see cref="IFunctionDefinition"/> with the specified fully-qualified name.</value>
		/// <param name="fullyQualifiedName">The name of the function to find.</param>
		public IFunctionDefinition this[string fullyQualifiedName]
		{
			get
			{
				// A null name is rejected up front, because Dictionary lookups throw on a null
				// key.
				if (fullyQualifiedName == null)
				{
					throw new System.ArgumentNullException(CryptoHelper.DecodeResourceString(3494));
				}
				IFunctionDefinition functionDefinition;
				// An unknown name gives null rather than throwing, so callers must check the
				// result.
				if (!this.GetNameDictionary().TryGetValue(fullyQualifiedName, out functionDefinition))
				{
					return null;
				}
				return functionDefinition;
			}
		}
		/// <summary>Initializes a new instance of the FunctionDefinitionCollection class.</summary>
		public FunctionDefinitionCollection()
		{
		}

		static FunctionDefinitionCollection()
		{
			// Built once per type, and flagged read-only before it is published through Empty.
			IFunctionDefinitionCollection iFunctionDefinitionCollection = new FunctionDefinitionCollection();
			(iFunctionDefinitionCollection as FunctionDefinitionCollection).SetReadOnlyFlag(true);
			FunctionDefinitionCollection.Empty = iFunctionDefinitionCollection;
		}

		/// <summary>Creates a read-only <see cref="IFunctionDefinitionCollection"/> based on the specified collection.</summary>
		/// <param name="values">The set of <see cref="IFunctionDefinition"/> instances to create a read-only collection for.</param>
		/// <returns>An <see cref="IFunctionDefinitionCollection"/>.</returns>
		internal static IFunctionDefinitionCollection Create(IEnumerable<IFunctionDefinition> values)
		{
			// Null and empty input both give the shared Empty instance rather than a new
			// collection, so callers may get the same object back from different calls.
			if (values != null && values.Any<IFunctionDefinition>())
			{
				IFunctionDefinitionCollection collection = new FunctionDefinitionCollection();
				using (IEnumerator<IFunctionDefinition> enumerator = values.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IFunctionDefinition current = enumerator.Current;
						// Items are added while the collection is still writable, and the flag is
						// set only after the last Add.
						collection.Add(current);
					}
				}
				(collection as FunctionDefinitionCollection).SetReadOnlyFlag(true);
				return collection;
			}
			return FunctionDefinitionCollection.Empty;
		}

		/// <summary>Converts a function definition collection to a dictionary.</summary>
		/// <returns>A dictionary where the key is the function name and the value is the IFunctionDefinition.</returns>
		private IDictionary<string, IFunctionDefinition> GetNameDictionary()
		{
			IDictionary<string, IFunctionDefinition> dictionary = this.nameDictionary;
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, IFunctionDefinition>();
				foreach (IFunctionDefinition current in this)
				{
					// Functions without a name are left out and can only be reached by index.
					if (current.Name != null)
					{
						// With duplicate names the later function wins, because the indexer
						// assignment overwrites the earlier entry.
						dictionary[current.Name] = current;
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
