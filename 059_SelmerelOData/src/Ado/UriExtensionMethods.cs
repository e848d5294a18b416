/*
 * Returns a URI with one query parameter set, replacing any earlier values of that name. It then
 * rebuilds the whole query string with each key and value URL-encoded.
 */
using System.Web;

namespace Selmerel.OData.Ado;

public static class UriExtensionMethods
{
	public static Uri AddQueryParameter(
		this Uri uri,
		string name,
		object? value)
	{
		var queryParameters = HttpUtility.ParseQueryString(uri.Query);

		string? encodedValue = null;
		if (value is not null)
		{
			encodedValue = value.ToString();
		}

		// Removing before adding makes the call replace the parameter rather than append a second
		// value.
		queryParameters.Remove(name);
		queryParameters.Add(name, encodedValue);

		var builder = new UriBuilder(uri);
		if (queryParameters.Count == 0)
		{
			builder.Query = string.Empty;
		}
		else
		{
			var newQueryString = new System.Text.StringBuilder();
			for (var i = 0; i < queryParameters.Count; i++)
			{
				var key = queryParameters.GetKey(i);
				key = HttpUtility.UrlEncode(key);

				// A parameter without a name (such as a bare "flag" in the query) is written
				// without a key and "=".
				string encodedKey =
					key is null ? string.Empty : key + "=";

				var values = queryParameters.GetValues(i);
				if (newQueryString.Length > 0)
				{
					newQueryString.Append('&');
				}

				// A null value leaves no stored values, so only the key and "=" are written.
				if (values is null || values.Length == 0)
				{
					newQueryString.Append(encodedKey);
				}
				else
				{
					for (var j = 0; j < values.Length; j++)
					{
						if (j > 0)
						{
							newQueryString.Append('&');
						}

						newQueryString.Append(encodedKey);
						newQueryString.Append(HttpUtility.UrlEncode(values[j]));
					}
				}
			}

			builder.Query = newQueryString.ToString();
		}

		return builder.Uri;
	}
}
