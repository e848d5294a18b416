using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Provides a synchronized collection of <see cref="ITypeDefinition" /> objects.</summary>
    internal class TypeDefinitionCollection : SimpleSynchronizedCollection<ITypeDefinition>, ITypeDefinitionCollection, IObservableCollection<ITypeDefinition>, IList<ITypeDefinition>, ICollection<ITypeDefinition>, IEnumerable<ITypeDefinition>, System.Collections.IEnumerable
    {
        private IDictionary<string, ITypeDefinition> nameLookup;

        /// <summary>A preconfigured read-only empty <see cref="ITypeDefinitionCollection" />.</summary>
        public static readonly ITypeDefinitionCollection Empty;
        private bool isReadOnly;

        /// <summary>
        /// Creates an <see cref="TypeDefinitionCollection" /> that is initialized from an <see cref="IEnumerable{T}" />,
        /// but returns a <see cref="Empty" /> if no items are in the enumeration; this method is intended for internal use only.
        /// </summary>
        internal static ITypeDefinitionCollection Create(IEnumerable<ITypeDefinition> collection)
        {
            // Null and empty input both map to the shared Empty instance, so callers never receive
            // a null collection.
            if (((collection != null) && collection.Any()))
            {
                TypeDefinitionCollection collection2 = new TypeDefinitionCollection();
                foreach (ITypeDefinition item in collection)
                {
                    // Items are added before the read-only flag is set, because Add would
                    // otherwise be refused.
                    collection2.Add(item);
                }
                collection2.SetReadOnlyFlag(true);
                return collection2;
            }
            return Empty;
        }

        private IDictionary<string, ITypeDefinition> GetNameLookup()
        {
            IDictionary<string, ITypeDefinition> dictionary = nameLookup;
            // The lookup is built lazily on first name access and cached; items added after that
            // are not reflected in it.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, ITypeDefinition>();
                using (IEnumerator<ITypeDefinition> enumerator = base.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ITypeDefinition current = enumerator.Current;
                        // Types without a name are enumerable but not reachable by name.
                        if (current.Name != null)
                        {
                            // Duplicate names do not throw; the last type with a given name wins.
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
        public ITypeDefinition this[string name]
        {
            get
            {
                if (name == null)
                    throw new ArgumentNullException(nameof(name));
                if (GetNameLookup().TryGetValue(name, out var value))
                {
                    return value;
                }
                // A missing name yields null; only a null name throws.
                return null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDefinitionCollection"/> class.
        /// </summary>
        public TypeDefinitionCollection()
        {
        }

        /// <summary>
        /// Initializes the <see cref="TypeDefinitionCollection"/> class.
        /// </summary>
        static TypeDefinitionCollection()
        {
            TypeDefinitionCollection synchronizedCollection = new TypeDefinitionCollection();
            // Marking the shared empty instance read-only keeps callers from filling it.
            synchronizedCollection.SetReadOnlyFlag(true);
            Empty = synchronizedCollection;
        }
    }
}
