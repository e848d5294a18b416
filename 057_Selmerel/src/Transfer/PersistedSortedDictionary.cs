namespace Selmerel.Transfer
{
    /// <summary>
    /// Provides a persisted sorted version of <see cref="PersistedDictionary{TKey,TValue}"/>.
    /// </summary>
    /// <typeparam name="TKey">Type of the key.</typeparam>
    /// <typeparam name="TValue">Type of the value.</typeparam>
    public class PersistedSortedDictionary<TKey, TValue> : PersistedDictionary<TKey, TValue>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedSortedDictionary{TKey,TValue}"/> class.
        /// </summary>
        /// <param name="isCaseSensitive">To be passed to the base class.</param>
        /// <param name="commitCount">To be passed to the base class.</param>
        public PersistedSortedDictionary(bool isCaseSensitive = true, int commitCount = 100)
            : base(isCaseSensitive, commitCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedSortedDictionary{TKey,TValue}"/> class.
        /// </summary>
        /// <param name="filePath">To be passed to the base class.</param>
        /// <param name="isCaseSensitive">To be passed to the base class.</param>
        /// <param name="commitCount">To be passed to the base class.</param>
        public PersistedSortedDictionary(string filePath, bool isCaseSensitive = true, int commitCount = 100)
            : base(filePath, isCaseSensitive, commitCount)
        {
        }

        #endregion
        #region PersistedDictionary<TKey,TValue> overrides

        /// <summary>
        /// Creates the <see langword="SELECT"/> SQL statement that should be used for getting all the
        /// items from the back-end database.
        /// </summary>
        public override string SelectAllCommand => base.SelectAllCommand + "\nORDER BY Key";

        #endregion
    }
}
