using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
    /// <summary>Provides a synchronized collection of <see cref="ITypeReference" /> objects.</summary>
    internal class TypeReferenceCollection : SimpleSynchronizedCollection<ITypeReference>, ITypeReferenceCollection, IObservableCollection<ITypeReference>, IList<ITypeReference>, ICollection<ITypeReference>, IEnumerable<ITypeReference>, System.Collections.IEnumerable
    {
        private IDictionary<string, ITypeReference> nameLookup;

        /// <summary>A preconfigured read-only empty <see cref="ITypeReferenceCollection" />.</summary>
        public static readonly ITypeReferenceCollection Empty;
        private bool isReadOnly;

        /// <summary>
        /// Creates an <see cref="TypeReferenceCollection" /> that is initialized from an <see cref="IEnumerable{T}" />,
        /// but returns a <see cref="Empty" /> if no items are in the enumeration; this method is intended for internal use only.
        /// </summary>
        internal static ITypeReferenceCollection Create(IEnumerable<ITypeReference> collection)
        {
            // Null and empty input both map to the shared Empty instance.
            if (((collection != null) && collection.Any()))
            {
                TypeReferenceCollection collection2 = new TypeReferenceCollection();
                foreach (ITypeReference item in collection)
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

        private IDictionary<string, ITypeReference> GetNameLookup()
        {
            IDictionary<string, ITypeReference> dictionary = nameLookup;
            // The lookup is built lazily and cached; items added afterwards are not reflected in
            // it.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, ITypeReference>();
                using (IEnumerator<ITypeReference> enumerator = base.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ITypeReference current = enumerator.Current;
                        if (current.Name != null)
                        {
                            // Duplicate names do not throw; the last reference with a given name
                            // wins.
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
        public ITypeReference this[string name]
        {
            get
            {
                if (name != null)
                {
                    if (GetNameLookup().TryGetValue(name, out var value))
                    {
                        return value;
                    }
                    return null;
                }
                // Null names throw, while an unknown name returns null.
                throw new ArgumentNullException(nameof(name));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeReferenceCollection"/> class.
        /// </summary>
        public TypeReferenceCollection()
        {
        }

        /// <summary>
        /// Initializes the <see cref="TypeReferenceCollection"/> class.
        /// </summary>
        static TypeReferenceCollection()
        {
            TypeReferenceCollection synchronizedCollection = new TypeReferenceCollection();
            // Marking the shared empty instance read-only keeps callers from filling it.
            synchronizedCollection.SetReadOnlyFlag(true);
            Empty = synchronizedCollection;
        }
    }
}
