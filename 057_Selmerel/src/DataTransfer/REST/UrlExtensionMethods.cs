/*
 * Fills the URL's existing query parameters from matching values in a record object. A null value
 * leaves the parameter unchanged, and no parameters are added.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
	public static class UrlExtensionMethods
	{
		public static void AddOrUpdateMissingValue(
			this Url url,
			RecordObject parameters)
		{
			url.GetQueryParameters().ForEach(parameter =>
			{
				var value = parameters.GetValue(parameter.Name);

				if (value == null)
				{
					return;
				}

				parameter.Value = value.ToString();
			});
		}
	}
}
