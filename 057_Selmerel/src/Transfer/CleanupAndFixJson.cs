namespace Selmerel.Transfer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text.Json;
	using System.Text.RegularExpressions;
	using System.Web;

	internal class CleanupAndFixJson
	{
		/// <summary>
		/// Returns null or whitespace input unchanged. A first pass only trims to the outermost
		/// brackets; the heavier repairs run only if that still fails to parse.
		/// </summary>
		internal string AttemptJsonRepair(string jsonString)
		{
			if (string.IsNullOrWhiteSpace(jsonString))
			{
				return jsonString;
			}

			// try to parse json
			try
			{
				jsonString = CleanupJsonString(jsonString);
				return jsonString;
			}
			catch (JsonException)
			{ }

			// Additional cleanup and validation
			try
			{
				// Some fixes
				jsonString = jsonString.Trim();
				// Remove any markdown artifacts
				jsonString = RemoveWrappingCharacters(jsonString);

				// Fix common encoding issues
				jsonString = FixEncoding(jsonString);

				// Balance brackets and quotes
				jsonString = BalanceBrackets(jsonString);

				// Fix common syntax errors
				jsonString = FixCommonSyntaxErrors(jsonString);

				// Validate the fixed JSON
				using var document = JsonDocument.Parse(jsonString);
				return jsonString;
			}
			catch (Exception ex)
			{
				// Any failure in the repair pass, including a parse failure of the repaired text,
				// surfaces as a single JsonException wrapping the cause.
				throw new JsonException($"Unable to repair JSON: {ex.Message}", ex);
			}
		}

		private string RemoveWrappingCharacters(string json)
		{
			return Regex.Replace(json, @"^`+|`+$", "");
		}

		private string CleanupJsonString(string jsonString)
		{
			// Handle null or empty input
			if (string.IsNullOrWhiteSpace(jsonString))
			{
				return jsonString;
			}

			// Trim whitespace
			jsonString = jsonString.Trim();

			// Find the first valid JSON start marker
			var startIndex = jsonString.IndexOfAny(new[] { '{', '[' });
			if (startIndex == -1)
			{
				throw new JsonException("No valid JSON object or array start found");
			}

			// Find the last valid JSON end marker
			var endIndex = jsonString.LastIndexOfAny(new[] { '}', ']' });
			if (endIndex == -1)
			{
				throw new JsonException("No valid JSON object or array end found");
			}

			// Extract the JSON portion
			jsonString = jsonString.Substring(startIndex, endIndex - startIndex + 1);

			// Validate that start and end markers match
			if ((jsonString.StartsWith("{") && !jsonString.EndsWith("}")) ||
				(jsonString.StartsWith("[") && !jsonString.EndsWith("]")))
			{
				throw new JsonException("Mismatched JSON brackets");
			}

			// Optional: Validate the result is valid JSON
			try
			{
				using var document = JsonDocument.Parse(jsonString);
				return jsonString;
			}
			catch (JsonException ex)
			{
				throw new JsonException("Invalid JSON structure after cleanup: " + ex.Message, ex);
			}
		}

		private string FixEncoding(string json)
		{
			// Fix common Unicode escape sequence issues
			json = Regex.Replace(json, @"\\[uU]([0-9A-Fa-f]{4})", match =>
			{
				var charCode = match.Groups[1].Value;
				// Hex digits are matched as four characters, so the parsed code point is at most
				// 0xFFFF; surrogate values, which ConvertFromUtf32 rejects, stay escaped, as do
				// quotes, backslashes and control characters that must remain escaped in JSON.
				var code = int.Parse(charCode, NumberStyles.HexNumber);
				if (code < 0x20 || code == '"' || code == '\\' || (code >= 0xD800 && code <= 0xDFFF))
				{
					return "\\u" + charCode;
				}
				return char.ConvertFromUtf32(code);
			});

			// Fix common quote escaping issues
			if (!Regex.IsMatch(json, @"(?<!\\)"""))
			{
				json = json.Replace("\\\"", "\"");
			}
			if (Regex.Matches(json, "\"+").All(m => m.Length % 2 == 0))
			{
				json = json.Replace("\"\"", "\"");
			}

			// Fix HTML-encoded characters
			json = HttpUtility.HtmlDecode(json);

			return json;
		}

		private string BalanceBrackets(string json)
		{
			var stack = new Stack<char>();
			var chars = json.ToCharArray().ToList();

			for (var i = 0; i < chars.Count; i++)
			{
				// Brackets inside string values are counted too, since quoting is not tracked.
				switch (chars[i])
				{
					case '{':
					case '[':
						stack.Push(chars[i]);
						break;

					case '}':
						if (stack.Count == 0 || stack.Peek() != '{')
						{
							// An unmatched closer is deleted and the index stepped back so the
							// character shifted into this slot is examined next.
							chars.RemoveAt(i);
							i--;
						}
						else
						{
							stack.Pop();
						}
						break;

					case ']':
						if (stack.Count == 0 || stack.Peek() != '[')
						{
							chars.RemoveAt(i);
							i--;
						}
						else
						{
							stack.Pop();
						}
						break;
				}
			}

			// Add missing closing brackets
			while (stack.Count > 0)
			{
				var openBracket = stack.Pop();
				chars.Add(openBracket == '{' ? '}' : ']');
			}

			return new string(chars.ToArray());
		}

		private string FixCommonSyntaxErrors(string json)
		{
			// Fix trailing commas
			json = Regex.Replace(json, @",(\s*[}\]])", "$1");

			// Fix missing quotes around property names
			json = Regex.Replace(json, @"([{,]\s*)([a-zA-Z_][a-zA-Z0-9_]*)\s*:", "$1\"$2\":");

			// Fix single quotes to double quotes
			json = Regex.Replace(json, @"""(?:[^""\\]|\\.)*""|'([^']*)'", m => m.Groups[1].Success ? "\"" + m.Groups[1].Value + "\"" : m.Value);

			// Fix missing commas between objects/arrays
			json = Regex.Replace(json, @"}\s*{", "},{");
			json = Regex.Replace(json, @"]\s*{", "],{");
			json = Regex.Replace(json, @"}\s*\[", "},[");
			json = Regex.Replace(json, @"]\s*\[", "],[");

			// Fix undefined values
			json = Regex.Replace(json, @":\s*(undefined|null)\s*([,}])", ":null$2");

			// Fix NaN and Infinity
			json = Regex.Replace(json, @":\s*'?NaN'?\s*([,}])", ":null$1");
			json = Regex.Replace(json, @":\s*'?Infinity'?\s*([,}])", ":null$1");

			// Fix boolean capitalization
			json = Regex.Replace(json, @":\s*TRUE\s*([,}])", ":true$1", RegexOptions.IgnoreCase);
			json = Regex.Replace(json, @":\s*FALSE\s*([,}])", ":false$1", RegexOptions.IgnoreCase);

			return json;
		}
	}
}
