/*
 * Resolves Oracle net service aliases from a tnsnames-style file. The whole file is read and
 * everything from # to line end is stripped. The text from the alias's "name =" onward is matched,
 * then the first balanced parenthesised group is returned as the descriptor.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Selmerel.Database;

public class TNSFileHelper
{
	/// <summary>
	/// Multiline lets ^ match at each line start, and Singleline lets (.*) run to the end of the
	/// file. The chunk therefore holds this alias and everything after it.
	/// </summary>
	private const string FindAliasRegex = "^(\\s*){0}(\\s*)=(.*)";

	/// <summary>
	/// The balancing group n counts nesting depth, and (?(n)(?!)) rejects unbalanced text. For
	/// "(DESCRIPTION=(ADDRESS=(HOST=h)))" the whole group matches.
	/// </summary>
	private const string GetDescriptionRegex = "\\(((?>[^()]+|\\((?<n>)|\\)(?<-n>))+(?(n)(?!)))\\)";

	public static string GetAliasDescription(string filePath, string aliasName)
	{
		var match = new Regex(string.Format(FindAliasRegex, aliasName), RegexOptions.Multiline | RegexOptions.Singleline);
		using (StreamReader reader = File.OpenText(filePath))
		{
			string fileContents = reader.ReadToEnd();
			fileContents = RemoveComments(fileContents);
			// An alias that is not found gives an empty chunk, so an empty descriptor is returned.
			string aliasDescriptionChunk = match.Match(fileContents).ToString();
			var descriptionRegex = new Regex(GetDescriptionRegex, RegexOptions.Multiline);
			return descriptionRegex.Match(aliasDescriptionChunk).ToString();
		}
	}

	public static string RemoveComments(string fileContent)
	{
		var regex = new Regex("\\#(.*?)$", RegexOptions.Multiline);
		return regex.Replace(fileContent, string.Empty);
	}

	public static bool IsAliasDescription(string netService)
	{
		// Leading spaces are ignored: " (DESCRIPTION=...)" is a descriptor, "ORCL" is an alias.
		return netService.Trim().StartsWith("(");
	}
}
