namespace Selmerel.Core
{
	/// <summary>
	///  A structure that can be used to hold key value pair for XML serialization.
	/// </summary>
	/// <typeparam name="K">Key Type</typeparam>
	/// <typeparam name="V">Value Type</typeparam>
	[Serializable]
	public struct SerialKeyValuePair<K, V>
	{
		/// <summary>
		/// Key
		/// </summary>
		public K Key { get; set; }

		/// <summary>
		/// Value
		/// </summary>
		public V Value { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		public SerialKeyValuePair(K key, V value)
		{
			// Both members are public and settable, so a copy of this struct can be changed
			// independently of the original.
			Key = key;
			Value = value;
		}
	}
}
