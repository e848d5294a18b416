/*
 * Holds the address components shared by the parse-only and lookup-based results, plus a helper
 * that normalizes the capitalization option.
 */
namespace Selmerel.Tools.Address
{
    public class ParseAddressBase
    {
        public string AddressType;
        public string Box;
        public string BoxNumber;
        public string BoxType;
        public string BoxTypeNumber;
        public string City;
        public string CityStateZipCombined;
        public string Country;
        public string FullAddress;
        public string Quality;
        public string ReturnCode;
        public string State;
        public string StateFIPS;
        public string Street;
        public string StreetName;
        public string StreetNumber;
        public string StreetPostDir;
        public string StreetPreDir;
        public string StreetSuffix;
        public string Suite;
        public string SuiteNumber;
        public string SuiteType;
        public string Zip;
        public string Zip4;
        public string ZipPlus4;

        /// <summary>
        /// Matches case-insensitively and returns the canonical spelling: "upper" gives "Upper" and
        /// "none" gives "None". Null, blank or any unrecognized value such as "title" gives
        /// "Mixed".
        /// </summary>
        protected string GetValidCase(string outputCase)
        {
            if (string.IsNullOrWhiteSpace(outputCase))
            {
                return "Mixed";
            }

            string cap = outputCase.ToUpper();

            switch (cap)
            {
                case "MIXED": return "Mixed";

                case "UPPER": return "Upper";

                case "LOWER": return "Lower";

                case "NONE": return "None";
            }

            return "Mixed";
        }

    }
}
