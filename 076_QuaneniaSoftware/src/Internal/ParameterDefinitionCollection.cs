using QuaneniaSoftware.Text.Languages.Python.ASTNodes;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Provides a synchronized collection of <see cref="IParameterDefinition" /> objects.</summary>
    internal class ParameterDefinitionCollection : SimpleSynchronizedCollection<IParameterDefinition>, IParameterDefinitionCollection, IObservableCollection<IParameterDefinition>, IList<IParameterDefinition>, ICollection<IParameterDefinition>, IEnumerable<IParameterDefinition>, System.Collections.IEnumerable
    {
        private IDictionary<string, IParameterDefinition> nameLookup;

        /// <summary>A preconfigured read-only empty <see cref="IParameterDefinitionCollection" />.</summary>
        public static readonly IParameterDefinitionCollection Empty;
        private bool isReadOnly;

        /// <summary>
        /// Creates an <see cref="ParameterDefinitionCollection" /> that is initialized from an <see cref="IEnumerable{T}" />,
        /// but returns a <see cref="Empty" /> if no items are in the enumeration; this method is intended for internal use only.
        /// </summary>
        internal static IParameterDefinitionCollection Create(IEnumerable<IParameterDefinition> collection)
        {
            // Null and empty input both map to the shared Empty instance, so callers never receive
            // a null collection and no empty mutable instance is allocated.
            if (((collection != null) && collection.Any()))
            {
                ParameterDefinitionCollection collection2 = new ParameterDefinitionCollection();
                foreach (IParameterDefinition item in collection)
                {
                    // Items are added before the collection is marked read-only, because Add would
                    // otherwise be refused by the read-only check.
                    collection2.Add(item);
                }
                // Once set, the collection is treated as immutable, which is what allows the name
                // lookup below to be built once and cached.
                collection2.SetReadOnlyFlag(true);
                return collection2;
            }
            return Empty;
        }

        private IDictionary<string, IParameterDefinition> GetNameLookup()
        {
            // The lookup is built lazily on first name access and then cached; items added
            // afterwards are not reflected in it.
            IDictionary<string, IParameterDefinition> dictionary = nameLookup;
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, IParameterDefinition>();
                using (IEnumerator<IParameterDefinition> enumerator = base.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IParameterDefinition current = enumerator.Current;
                        // Parameters without a name are still enumerable but cannot be found by
                        // name.
                        if (current.Name != null)
                        {
                            // Indexer assignment rather than Add means duplicate names do not
                            // throw; the last parameter with a given name wins.
                            dictionary[current.Name] = current;
                        }
                    }
                }
                nameLookup = dictionary;
            }
            return dictionary;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetReadOnlyFlag()
        {
            return isReadOnly;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetReadOnlyFlag(bool value)
        {
            isReadOnly = value;
        }

        /// <summary>Gets a value indicating whether the collection object is read-only.</summary>
        public override bool IsReadOnly
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return GetReadOnlyFlag();
            }
        }

        /// <summary>Provides access to elements by their names.</summary>
        /// <param name="name">The name of the element to retrieve.</param>
        /// <returns>The element with the specified name.</returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="name" /> is <c>null</c>.
        /// </exception>
        public IParameterDefinition this[string name]
        {
            get
            {
                if (name == null)
                    throw new ArgumentNullException(nameof(name));
                if (GetNameLookup().TryGetValue(name, out var value))
                {
                    return value;
                }
                // A missing name yields null rather than throwing, unlike a null name, which
                // throws.
                return null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDefinitionCollection"/> class.
        /// </summary>
        public ParameterDefinitionCollection()
        {
        }

        /// <summary>
        /// Initializes the <see cref="ParameterDefinitionCollection"/> class.
        /// </summary>
        static ParameterDefinitionCollection()
        {
            ParameterDefinitionCollection synchronizedCollection = new ParameterDefinitionCollection();
            // Marking the shared empty instance read-only keeps every caller that received Empty
            // from adding items to it.
            synchronizedCollection.SetReadOnlyFlag(true);
            Empty = synchronizedCollection;
        }
    }
}
