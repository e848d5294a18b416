/*
 * Settings that drive NameValueParser's separators, qualifiers, header matching and record
 * handling, plus a preset for URL query strings.
 */
namespace Selmerel.DataTransfer.REST;

public class NameValueParserOptions
{
	public bool AllFieldsMustBePresent;

	public bool IsCaseSensitiveHeaderMatch;

	public bool IsHttpUrl;

	public bool IsMultipleRecords;

	public string PairSeparator;

	public string RecordSeparator;

	public char TextQualifier;

	public bool ValueMustBeSurroundedWithQualifier;

	public string ValueSeparator;

	/// <summary>
	/// A single shared instance with public mutable fields, so a change made through HttpOptions is
	/// seen by every later caller; RecordSeparator and TextQualifier keep their defaults.
	/// </summary>
	public static NameValueParserOptions HttpOptions { get; } = new NameValueParserOptions
	{
		IsMultipleRecords = false,
		IsHttpUrl = true,
		AllFieldsMustBePresent = false,
		ValueMustBeSurroundedWithQualifier = false,
		ValueSeparator = "=",
		PairSeparator = "&"
	};
}
