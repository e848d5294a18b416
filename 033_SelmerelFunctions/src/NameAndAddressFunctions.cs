/*
 * Rule functions that split a full name into parts through NameParser.Parse: one overload returns
 * the whole ParsedName, and the other calls it and picks a single part by number.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.Functions
{
	[RuleFunctionClass]
	public static class NameAndAddressFunctions
	{
		[Function("Parses a name into its components.", ReturnDescription = "Returns ParsedName object. ParsedName object contains individual name components such as first name, last name, middle name, salutation, honorary suffix, degree suffix, etc.")]
		[Category("Name and Address")]
		[Parameter("name", "Full name to be parsed")]
		public static ParsedName ParseName(string name)
		{
			// Null or empty input, or a parse that yields nothing, gives an empty ParsedName
			// rather than null.
			if (string.IsNullOrEmpty(name))
				return new ParsedName();
			var parsedNames = NameParser.Parse(name);
			if (parsedNames.Length == 0)
				return new ParsedName();
			// When the parser returns more than one name, the second one's FirstName is kept in
			// the first result's FirstName2; any further results are dropped.
			if (parsedNames.Length > 1)
			{
				parsedNames[0].FirstName2 = parsedNames[1].FirstName;
			}

			return parsedNames[0];
		}

		[Function("Parses a name and returns specified component indicated by 'nameComponent'.")]
		[Parameter("nameComponent", "A number representing a specific token of a parsed name.  Valid value for nameComponent are: 1=Prefix, 2=First, 3=Middle, 4=Last, 5=Suffix")]
		[Category("Name and Address")]
		public static string ParseName(string name, int nameComponent)
		{
			var nameData = ParseName(name);
			// The name is parsed before the number is checked, so an unknown nameComponent
			// (anything outside 1 to 5) still parses and then throws LangException.
			switch (nameComponent)
			{
				case 1:
					return nameData.Prefix;
				case 2:
					return nameData.FirstName;
				case 3:
					return nameData.MiddleName;
				case 4:
					return nameData.LastName;
				case 5:
					return nameData.Suffix;
			}

			throw new LangException(string.Format(Localizable.Messages.InvalidNameComponentP0_ValidValuesAre1Prefix2First3Middle4Last5Suffix.Text, nameComponent));
		}
	}
}
