/*
 * Publishes static rule functions for United States address parsing, address lookup and
 * correction, and name parsing, with attributes that describe each function and file it under the
 * shared "Name and Address" category. Every function simply constructs its result type, and that
 * constructor performs the whole job: it borrows a pooled third-party component, feeds it the
 * input, copies the outputs into public fields or properties, and returns the component to the
 * pool. Errors reported by a component surface as a CPException thrown from those constructors.
 */
namespace Selmerel.Tools.Address
{
    [Selmerel.Core.RuleFunctionClassAttribute]
    public class AddressParseFunctions
    {
        /// <summary>
        /// Category label shared by all four functions so they are listed together.
        /// </summary>
        const string STR_NameAndAddress = "Name and Address";

        /// <summary>
        /// Single-string form: the whole address, including city, state and zip, arrives in
        /// fullAddress. ParsedAddress normalizes outputCase before use, so an unrecognized value
        /// falls back to Mixed.
        /// </summary>
        [Selmerel.Core.FunctionAttribute("Parses an address string. This function parses United States addresses only.", ReturnDescription = "Returns ParsedAddress object. Parsed object contains individual address components such as street,"
        + " city, state, zip, suite number, etc.")]
        [Selmerel.Core.CategoryAttribute(STR_NameAndAddress)]
        [Selmerel.Core.ParameterAttribute("fullAddress", "Address input structure")]
        [Selmerel.Core.ParameterAttribute("options", "Address parsing options")]
        public static ParsedAddress ParseAddressUS(string fullAddress, string outputCase)
        {
            return new ParsedAddress(fullAddress, outputCase);
        }

        /// <summary>
        /// Two-string form: the street line and the city/state/zip line are handed to the parser as
        /// separate inputs.
        /// </summary>
        [Selmerel.Core.FunctionAttribute("Parses an address string and returns its components. This function parses United States addresses only.", ReturnDescription = "Returns ParsedAddress object. Parsed object contains individual address components such as street,"
        + " city, state, zip, suite number, etc.")]
        [Selmerel.Core.CategoryAttribute(STR_NameAndAddress)]
        [Selmerel.Core.ParameterAttribute("street", "Street Address")]
        [Selmerel.Core.ParameterAttribute("cityStateZip", "City, State Zip")]
        [Selmerel.Core.ParameterAttribute("options", "Address parsing options")]
        public static ParsedAddress ParseAddressUS(string street, string cityStateZip, string outputCase)
        {
            return new ParsedAddress(street, cityStateZip, outputCase);
        }


        /// <summary>
        /// Unlike the two parse functions, this one runs a zip code database lookup, so it can fill
        /// corrected fields, county and district data, and diagnostics.
        /// </summary>
        [Selmerel.Core.FunctionAttribute("Parses an address and corrects address information where needed and returns its components. This function works with United States addresses only.",
        ReturnDescription = "Returns CorrectedAddress object. Returned object contains individual address components such as street,"
        + " city, state, zip, suite number, etc. It also lookups Zip Code and corrects address information where needed.")]
        [Selmerel.Core.CategoryAttribute(STR_NameAndAddress)]
        [Selmerel.Core.ParameterAttribute("input", "Input address and case option")]
        public static CorrectedAddress ParseAndCorrectAddressUS(AddressInput input)
        {
            return new CorrectedAddress(input);
        }

        /// <summary>
        /// Name style, gender confidence and company check all come from the NameInput; an invalid
        /// name style throws before any parsing happens.
        /// </summary>
        [Selmerel.Core.FunctionAttribute("Parses a name, determines gender, and returns any nicknames.",
        ReturnDescription = "Returns NameComponents object. Returned object contains individual name components such as First Name, Last Name, Prefix, Suffix."
        + " Also supports multiple names such as John & Jane Doe.")]
        [Selmerel.Core.CategoryAttribute(STR_NameAndAddress)]
        [Selmerel.Core.ParameterAttribute("input", "Input address and case option")]
        public static NameComponents ParseNameEx(NameInput input)
        {
            return new NameComponents(input);
        }
    }
}
