using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents names within a collection, each associated by an alias when the collection was derived
	/// from a "from <c>text</c> import nameN as aliasN" statement.
	/// </summary>
	internal class AliasedTextCollection : SimpleSynchronizedCollection<IAliasedText>, IAliasedTextCollection {
		/// <summary>
		/// Represents an empty read-only aliased text value collection.
		/// </summary>
		public readonly static IAliasedTextCollection Empty;

		private bool isReadOnly;

		static AliasedTextCollection() {
			AliasedTextCollection result = new AliasedTextCollection();
			// The shared empty instance is read-only, so callers cannot add to it.
			result.SetIsReadOnly(true);
			Empty = result;
		}

		/// <summary>
		/// Returns whether the collection is read-only.
		/// </summary>
		/// <returns>Whether the collection is read-only.</returns>
		internal bool GetIsReadOnly() {
			return this.isReadOnly;
		}

		/// <summary>
		/// Sets whether the collection is read-only.
		/// </summary>
		/// <param name="value">Whether the collection is read-only.</param>
		internal void SetIsReadOnly(bool value) {
			this.isReadOnly = value;
		}

		/// <summary>
		/// Gets a value that indicates whether the collection is read-only.
		/// </summary>
		/// <value>A value that indicates whether the collection is read-only.</value>
		public override bool IsReadOnly { get { return this.GetIsReadOnly(); } }

		#region Static methods/properties

		/// <summary>
		/// Converts an enumerable into a read only instance of the <see cref="AliasedTextCollection"/> class.
		/// </summary>
		/// <param name="enumerable">The enumerable.</param>
		/// <returns>An <see cref="AliasedTextCollection"/>.</returns>
		internal static IAliasedTextCollection Create(IEnumerable<IAliasedText> enumerable) {
			// A null or empty input returns the shared Empty instance, not a new collection.
			if ((enumerable != null) && enumerable.Any()) {
				AliasedTextCollection result = new AliasedTextCollection();
				foreach (IAliasedText item in enumerable)
					result.Add(item);
				// Read-only is set only after the items are added, so the adds above still
				// succeed.
				result.SetIsReadOnly(true);
				return result;
			}
			return AliasedTextCollection.Empty;
		}
		#endregion
	}
}
