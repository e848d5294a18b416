#pragma warning disable 1591

namespace QuaneniaSoftware.Products.SyntaxEditor.Addons.Python
{
	using System.Resources;
	
	/// <summary>
	/// Provides access to localizable strings.
	/// </summary>
	public sealed class SR : SRBase
	{
	
		/// <summary>
		/// Created lazily in GetLoader. The null check there is not locked, so two threads calling
		/// at once may each build an instance and only the last one stays stored.
		/// </summary>
		private static volatile SR loader;
		
		private SR() : base() {}
		
		private static SR GetLoader()
		{
			if (loader == null)
				loader = new SR();

			return loader;
		}

		/// <summary>
		/// Clears all custom strings.
		/// </summary>
		public static void ClearCustomStrings()
		{
			GetLoader().ClearCustomStringsCore();
		}

		/// <summary>
		/// Gets whether the specified custom string name exists.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <returns><see langword="true"/> if the name exists; otherwise, <see langword="false"/>.</returns>
		public static bool ContainsCustomString(string name)
		{
			return GetLoader().ContainsCustomStringCore(name);
		}

		/// <summary>
		/// Gets the specified custom string.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		public static string GetCustomString(string name)
		{
			return GetLoader().GetCustomStringCore(name);
		}

		/// <summary>
		/// Returns the specified string from the resource table.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		public static string GetString(string name)
		{
			return GetLoader().GetStringCore(name, null);
		}

		/// <summary>
		/// Returns the specified string from the resource table.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		public static string GetString(SRName name)
		{
			// The enum member name is used as the resource key, so SRName members must match the
			// names in the resource file exactly.
			return GetString(name.ToString());
		}

		/// <summary>
		/// Returns the specified string from the resource table that is formatted with the specified parameters.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		/// <param name="args">The objects to use when formatting the retrieved string.</param>
		public static string GetString(string name, params object[] args)
		{
			// With args the retrieved string is formatted using them; the overload without args
			// passes null, meaning no formatting step.
			return GetLoader().GetStringCore(name, args);
		}
		
		/// <summary>
		/// Returns the specified string from the resource table that is formatted with the specified parameters.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		/// <param name="args">The objects to use when formatting the retrieved string.</param>
		public static string GetString(SRName name, params object[] args)
		{
			return GetString(name.ToString(), args);
		}

		/// <summary>
		/// Removes a custom string, so that it can no longer is accessed.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		public static void RemoveCustomString(string name)
		{
			GetLoader().RemoveCustomStringCore(name);
		}
		
		/// <summary>
		/// Gets the <see cref="ResourceManager"/> instance to obtain strings from.
		/// </summary>
		public override ResourceManager ResourceManager
		{
			get
			{
				// Lookups go to the generated Resources manager, which honours Resources.Culture
				// when it is set.
				return Resources.ResourceManager;
			}
		}
		
		/// <summary>
		/// Sets a custom string.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="value">The string value.</param>
		public static void SetCustomString(string name, string value)
		{
			GetLoader().SetCustomStringCore(name, value);
		}
	}
}
