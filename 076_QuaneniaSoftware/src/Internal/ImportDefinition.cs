using QuaneniaSoftware.Text.Languages.Python.Reflection;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents an implementation of the IImportDefinition interface.
	/// </summary>
	internal class ImportDefinition : IImportDefinition
	{
		internal IAliasedTextCollection aliasedNames;

		internal IAliasedText source;

		/// <summary>
		/// Gets the collection of merged module names.
		/// </summary>
		/// <value>The collection of merged module names.</value>
		public IAliasedTextCollection MergedNames
		{
			get
			{
				// A null field is reported as the shared empty collection, so callers never see
				// null from MergedNames.
				if (this.aliasedNames != null)
				{
					return this.aliasedNames;
				}
				return AliasedTextCollection.Empty;
			}
		}

		/// <summary>
		/// Gets the aliased source.
		/// </summary>
		/// <value>The aliased source.</value>
		public IAliasedText Source
		{
			get
			{
				return this.source;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// With merged names the text takes a from-source-import-names form; otherwise only the
			// source is shown after a leading keyword.
			if (this.aliasedNames != null && this.aliasedNames.Count > 0)
			{
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64146));
				stringBuilder.Append(this.Source);
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64160));
				for (int i = 0; i < this.aliasedNames.Count; i++)
				{
					// The separator goes before every name except the first, so three names give
					// two separators.
					if (i > 0)
					{
						stringBuilder.Append(CryptoHelper.DecodeResourceString(64112));
					}
					stringBuilder.Append(this.aliasedNames[i]);
				}
			}
			else
			{
				stringBuilder.Append(CryptoHelper.DecodeResourceString(64180));
				// Source may be null, in which case StringBuilder appends nothing for it.
				stringBuilder.Append(this.Source);
			}
			return stringBuilder.ToString();
		}

		/// <summary>Initializes a new instance of the ImportDefinition class.</summary>
		public ImportDefinition()
		{
		}
	}
}
