using Newtonsoft.Json.Linq;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Server validation errors arrive as "Bad Request" followed by JSON whose "errors" object maps
	/// each field to its messages.
	/// </summary>
	public static class APIErrorMessageParser
	{
		/// <summary>
		/// Returns every message under "errors", one a line; a message without that JSON is returned
		/// unchanged.
		/// </summary>
		public static string GetParsedErrorList(string error)
		{
			var start = error.IndexOf('{');
			if (start < 0)
				return error;

			try
			{
				var errors = JObject.Parse(error.Substring(start))["errors"] as JObject;
				if (errors == null)
					return error;
				return string.Join(Environment.NewLine, errors.Properties()
					.SelectMany(p => p.Value is JArray messages ? messages.Select(m => m.ToString()) : new[] { p.Value.ToString() }));
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return error;
			}
		}
	}
}
