/*
 * Translates a call to a named function into expression text built from a format template. Each
 * entry records whether the function is supported, how many arguments it takes and the composite
 * format string; entries whose template is "TBD" are marked unsupported. Several templates shift
 * positions by one, subtracting 1 from position arguments or, for Instr, adding 1 to Find's
 * result.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal static class MonarchFunctionMap
{
	private static readonly Dictionary<string, FunctionMap> Map = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);

	/// <summary>
	/// Dictionary.Add throws on a key that already exists under the comparer, and an exception here
	/// makes the whole type unusable through a TypeInitializationException, so new names must be
	/// unique.
	/// </summary>
	static MonarchFunctionMap()
	{
		Map.Add("Ctod", new FunctionMap(true, 3, "ToDate({0})"));
		Map.Add("Date", new FunctionMap(true, 0, "Today()"));
		Map.Add("Dtoc", new FunctionMap(true, 1, "ToString({0},\"MM/dd/yyyy\")"));
		Map.Add("Exp", new FunctionMap(true, 1, "Pow(Math.E,{0})"));
		Map.Add("Extract", new FunctionMap(true, 3, "Extract({0},{1},{2}, false)"));
		Map.Add("File", new FunctionMap(true, 0, "GetFileName()"));
		Map.Add("Recno", new FunctionMap(true, 0, "GetRecordNumber()"));
		Map.Add("Rowno", new FunctionMap(false, 0, "TBD"));

		Map.Add("PSplit", new FunctionMap(true, 2, "ParseAddress({0},{1} + 1)"));
		Map.Add("Instr", new FunctionMap(true, 2, "(Find({0},{1}, false)+ 1)"));
		Map.Add("Int", new FunctionMap(true, 1, "ToInteger({0})"));
		Map.Add("InTrim", new FunctionMap(true, 1, "Compact({0})"));
		Map.Add("IsEmpty", new FunctionMap(true, 1, "(Length({0}) = 0)"));
		Map.Add("Len", new FunctionMap(true, 1, "Length({0})"));
		Map.Add("Line", new FunctionMap(false, 0, "TBD"));
		Map.Add("Lower", new FunctionMap(true, 1, "ToLower({0})"));
		Map.Add("Upper", new FunctionMap(true, 1, "ToUpper({0})"));
		Map.Add("Proper", new FunctionMap(true, 1, "ToProper({0})"));
		Map.Add("Lsplit", new FunctionMap(true, 4, "LSplit({0}, {1}, {2}, ({3}) - 1)"));
		Map.Add("Rsplit", new FunctionMap(true, 4, "RSplit({0}, {1}, {2}, ({3}) - 1)"));
		Map.Add("Ltrim", new FunctionMap(true, 1, "TrimStart({0})"));
		Map.Add("Rtrim", new FunctionMap(true, 1, "TrimEnd({0})"));
		Map.Add("Mod", new FunctionMap(true, 2, "({0} % {1})"));
		Map.Add("MRound", new FunctionMap(true, 2, "Round({0}, {1})"));
		Map.Add("Round", new FunctionMap(true, 2, "Round({0}, {1})"));
		Map.Add("NSplit", new FunctionMap(true, 2, "ParseName({0}, {1})"));
		Map.Add("Page", new FunctionMap(false, 1, "TBD"));
		Map.Add("Qtr", new FunctionMap(true, 1, "Quarter({0})"));
		Map.Add("Rand", new FunctionMap(true, 0, "Random(0,32767)"));
		Map.Add("RandEx", new FunctionMap(true, 0, "Random(0,4294967295)"));
		Map.Add("Space", new FunctionMap(true, 1, "Repeat(\" \",{0})"));
		Map.Add("Sqrt", new FunctionMap(true, 1, "Pow({0}, 0.5)"));
		Map.Add("Str", new FunctionMap(true, 3, "ToString({0})"));
		Map.Add("Strip", new FunctionMap(true, 2, "RemoveChars({0}, {1})"));
		Map.Add("Stuff", new FunctionMap(true, 4, "Insert(RemoveChars({0}, ({1}- 1), {2}), {3},({1} - 1))"));
		Map.Add("Substr", new FunctionMap(true, 3, "Substring({0}, ({1} - 1 ), {2})"));
		Map.Add("TextLine", new FunctionMap(true, 2, "TextLine({0}, ({1}- 1))"));
		Map.Add("Time", new FunctionMap(true, 1, "ToString(ToDate({0}),\"t\")"));
		Map.Add("Val", new FunctionMap(true, 1, "ToDouble({0})"));
		Map.Add("Week", new FunctionMap(true, 1, "((DayOfYear(ToDate({0}))/7) + 1)"));
		Map.Add("Weekday", new FunctionMap(true, 2, "(DayOfWeek({0}) + 1 + {1})"));
		Map.Add("Replace", new FunctionMap(true, 3, "ReplaceAll({0}, {1}, {2})"));
	}

	/// <summary>
	/// Returns null for an unknown name or an unsupported entry. Example: "Substr" with "name",
	/// "2", "3" gives "Substring(name, (2 - 1 ), 3)".
	/// </summary>
	public static string GetText(string functionName, string[] args)
	{
		if (!Map.TryGetValue(functionName, out var func))
			return null;
		if (!func.Supported)
			return null;
		return GetText(func, args);
	}

	/// <summary>
	/// formatArgs is sized by ParamCount: fewer args leave null slots that string.Format renders as
	/// empty text, while more args than ParamCount throw IndexOutOfRangeException.
	/// </summary>
	private static string GetText(FunctionMap func, string[] args)
	{
		var formatArgs = new object[func.ParamCount];

		for (var i = 0; i < args.Length; i++)
			formatArgs[i] = args[i];

		return string.Format(func.FormatString, formatArgs);
	}

	/// <summary>
	/// True for unsupported entries too, so a true result does not mean GetText returns text.
	/// </summary>
	public static bool HasMap(string function) => Map.ContainsKey(function);
}
