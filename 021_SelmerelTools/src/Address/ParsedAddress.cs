/*
 * Parses a United States address without a database lookup, using a pool of twenty third-party
 * address parsers filled in the static constructor. Each of the two constructors borrows a parser
 * and sets the address text, either as one combined string or as separate street and
 * city/state/zip parts. It normalizes capitalization through GetValidCase, then parses, checks the
 * return code and copies the outputs. SetProperties clears the parser at its end, and the finally
 * block returns the parser to the pool.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using NetAddress;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.Tools.Address
{
    public class ParsedAddress : ParseAddressBase
    {
        private const string keyName = "<LICENSE_KEY_NAME>";
        private const string key = "<NETADDRESS_LICENSE_KEY>";

        private const int PoolSize = 20; // 20 threads.

        private static readonly BlockingCollection<NetAddress.NetAddress> objectPool; // initialized the BlockingCollection

        /// <summary>
        /// Parser-only outputs: a quality rating and any text found before or after the recognized
        /// address.
        /// </summary>
        public string AddressQuality;
        public string LeadingData;
        public string TrailingData;

        static ParsedAddress()
        {
            // Filling the pool with objects 
            objectPool = new BlockingCollection<NetAddress.NetAddress>(PoolSize);
            for (int i = 0; i < PoolSize; i++)
            {
                objectPool.Add(CreateNetAddress()); //creating 20 new instances of NetAddress and putting it into the pool
            }
        }

        public ParsedAddress()
        {

        }

        /// <summary>
        /// Address_CSZ_Combined tells the parser that the city, state and zip are inside
        /// fullAddress.
        /// </summary>
        public ParsedAddress(string fullAddress, string outputCase)
        {
            var netAddress = objectPool.Take();
            try
            {

                netAddress.Address_In = fullAddress;
                netAddress.Address_CSZ_Combined = true;
                netAddress.Capitalization = GetValidCase(outputCase);
                // The options are freshly constructed, so all three parser flags are set to false.
                AddressParseOptions options = new AddressParseOptions();
                Parse(netAddress, options);
                SetProperties(netAddress);
            }
            finally
            {
                objectPool.Add(netAddress);
            }
        }

        /// <summary>
        /// Same flow as the combined form, but Address_CSZ_Combined is false, so the parser reads
        /// the street and city/state/zip inputs separately.
        /// </summary>
        public ParsedAddress(string street, string cityStateZip, string outputCase)
        {
            var netAddress = objectPool.Take();
            try
            { 
            netAddress.Address_In = street;
            netAddress.CSZ_In = cityStateZip; // this is not mandatory                
            netAddress.Capitalization = GetValidCase(outputCase);
            netAddress.Address_CSZ_Combined = false;

            AddressParseOptions options = new AddressParseOptions();
            Parse(netAddress, options);
            SetProperties(netAddress);
            }
            finally
            {
                objectPool.Add(netAddress);
            }
        }

        /// <summary>
        /// When AddressFilePath is a directory, the file name NetAddress.ref is appended. Otherwise
        /// the value is used as the file path itself, which is the form CreateEmptyConfig produces
        /// by default.
        /// </summary>
        static private NetAddress.NetAddress CreateNetAddress()
        {
            string addressRefFilePath = ToolsConfig.Instance.AddressFilePath;
            if (FilePath.DirectoryExists(addressRefFilePath, null))
            {
                addressRefFilePath = FilePath.Combine(addressRefFilePath, "NetAddress.ref");
            }

            var address = new NetAddress.NetAddress();
            address.Reference_File_Path = addressRefFilePath;
            address.Static_Key_Name = keyName;
            address.Static_Key = key;
            return address;
        }

        /// <summary>
        /// Applies the option flags before parsing; a nonblank return code throws before
        /// SetProperties runs.
        /// </summary>
        static void Parse(NetAddress.NetAddress netAddress, AddressParseOptions options)
        {
            netAddress.Street_Number_Suite_Combined = options.StreetNumberSuiteCombined;
            netAddress.Numeric_Street_No_Ordinal = options.NumericStreetNumberToOrdinal;
            netAddress.Numeric_Street_Conversion = options.NumericSpelledOutToOrdinal;

            netAddress.Parse();
            RaiseErrorCondition(netAddress);
        }

        /// <summary>
        /// Returns only on a blank code. Codes from L50 to L69 in ordinal order, for example "L58",
        /// give a licensing error; R35 reports the reference file path; any other code gets the
        /// generic component message.
        /// </summary>
        static void RaiseErrorCondition(NetAddress.NetAddress address)
        {
            if (String.IsNullOrWhiteSpace(address.Return_Code))
                return;

            if (address.Return_Code == "L50" || address.Return_Code == "L69" || (String.CompareOrdinal(address.Return_Code, "L50") >= 0 && String.CompareOrdinal(address.Return_Code, "L69") <= 0))
                throw new CPException(string.Format(Messages.AddressParserLcensingError_CodeP0.Text, address.Return_Code));

            if (address.Return_Code == "R35")
                throw new CPException(string.Format(Messages.AddressParse_AddressRefFileNotFound_CheckThatFilesArePresentInTheSpecifiedPathP0.Text, address.Reference_File_Path));

            throw new CPException(string.Format(Messages.AddressLookupComponentError_CodeP0.Text, address.Return_Code));
        }

        /// <summary>
        /// Unlike CorrectedAddress, outputs are copied as returned, without mapping blanks to empty
        /// strings. Clear must stay last, because it resets the parser after all its outputs have
        /// been read.
        /// </summary>
        void SetProperties(NetAddress.NetAddress address)
        {
            FullAddress = address.Address_Out;
            AddressQuality = address.Address_Quality;
            LeadingData = address.Address_Leading_Data;
            TrailingData = address.Address_Trailing_Data;
            Street = address.Address_Out_Street;
            Suite = address.Address_Out_Suite;

            SuiteNumber = address.Suite_Number;
            SuiteType = address.Suite_Type;
            StreetPostDir = address.Street_Post_Dir;
            StreetSuffix = address.Street_Suffix;
            StreetName = address.Street_Name;
            StreetPreDir = address.Street_Pre_Dir;
            StreetNumber = address.Street_Number;
            BoxNumber = address.Box_Number;
            Box = address.Box;
            BoxTypeNumber = address.Box_Type_Number;
            BoxType = address.Box_Type;
            CityStateZipCombined = address.CSZ_Out;
            Zip4 = address.Zip4;
            Zip = address.Zip;
            // Zip 62701 with Zip4 1234 gives "62701-1234"; without a Zip4 the result is just the
            // Zip.
            if (!string.IsNullOrWhiteSpace(Zip) && !string.IsNullOrWhiteSpace(Zip4))
            {
                ZipPlus4 = Zip + "-" + Zip4;
            }
            else
            {
                ZipPlus4 = Zip;
            }

            State = address.State;
            City = address.City;
            StateFIPS = address.State_FIPS;
            Quality = address.CSZ_Quality;
            Country = address.Country;
            AddressType = address.Address_Type;
            ReturnCode = address.Return_Code;
            address.Clear();
        }
    }

    /// <summary>
    /// Flags that Parse copies onto the parser before each parse.
    /// </summary>
    public class AddressParseOptions
    {
        public bool StreetNumberSuiteCombined { get; set; }
        public bool NumericStreetNumberToOrdinal { get; set; }
        public bool NumericSpelledOutToOrdinal { get; set; }
        public string Capitalization { get; set; }
    }    
}
