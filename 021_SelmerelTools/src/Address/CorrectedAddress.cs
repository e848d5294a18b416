/*
 * Looks up a United States address in a zip code database component and exposes the corrected
 * result as public fields plus an AddressDiagnostics record. The static constructor builds a fixed
 * pool of lookup components once. Each CorrectedAddress constructor takes one from the pool, sets
 * the address, city/state/zip and firm name inputs, runs the lookup and copies the outputs, then
 * throws if the component reported any return code. The component is cleared and put back in the
 * pool on every path, including when an exception is thrown. AddressInput supplies the inputs and
 * can assemble a city/state/zip line from separate parts.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using NetZipCode;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace Selmerel.Tools.Address
{
    /// <summary>
    /// Inherits the shared parse result fields from ParseAddressBase and adds lookup-only data such
    /// as county, congressional district and company name.
    /// </summary>
    public class CorrectedAddress : ParseAddressBase
    {
        const string keyName = "<LICENSE_KEY_NAME>";
        const string key = "<NETZIPCODE_LICENSE_KEY>";
        /// <summary>
        /// Upper bound on concurrent lookups: a constructor that finds all ten components taken
        /// blocks in Take until another constructor returns one.
        /// </summary>
        const int PoolSize = 10; // 10 threads for correctedAddress.
        /// <summary>
        /// Bounded to PoolSize; adding a component back never has to wait as long as only borrowed
        /// components are returned.
        /// </summary>
        private static readonly BlockingCollection<NetZipCode.NetZipCode> objectPool; // initialized the BlockingCollection

        public string CompanyName;
        public string CongressionalDistrict;
        public string County;
        public string CountyFIPS;
        public bool DaylightSavingParticipate;
        public string DeliveryPointBarcode;
        public string PuertoRicanUrbanizationName;
        public string Timezone;

        /// <summary>
        /// Shared instance built with the empty constructor, so every field holds its default value
        /// and Diagnostics is an empty AddressDiagnostics.
        /// </summary>
        public static readonly CorrectedAddress Null;

        /// <summary>
        /// Runs once, on first use of the type. Because CreateNetAddress reads
        /// ToolsConfig.Instance, this is also where the configuration file is loaded if it has not
        /// been loaded yet.
        /// </summary>
        static CorrectedAddress()
        {
            // Filling the pool with objects 
            objectPool = new BlockingCollection<NetZipCode.NetZipCode>(PoolSize);
            Null = new CorrectedAddress();
            for (int i = 0; i < PoolSize; i++)
            {
                objectPool.Add(CreateNetAddress()); //creating 10 new instances of NetZipCode and putting it into the pool
            }
        }

        /// <summary>
        /// Created with every instance, so SetDiagnosticsProperties can write into it without a
        /// null check.
        /// </summary>
        public AddressDiagnostics Diagnostics = new AddressDiagnostics();

        public CorrectedAddress()
        {
        }

        /// <summary>
        /// The lookup component is shared state, borrowed only for the duration of this
        /// constructor; the try/finally makes sure it goes back to the pool even when
        /// RaiseErrorCondition throws.
        /// </summary>
        public CorrectedAddress(AddressInput address)
        {
            var netAddress = objectPool.Take();

            try
            {
                netAddress.Address_In = address.Address;
                netAddress.Capitalization = address.OutputCase;

                // if we have wrap up all block of data State, City and Zip into CityStateZip then use it
                // otherwise build up our own and use it.
                if (!string.IsNullOrWhiteSpace(address.CityStateZip))
                {
                    netAddress.CSZ_In = address.CityStateZip;
                }
                else
                {
                    // Built from the separate parts; for example City Springfield, State IL and
                    // Zip 62701 give "Springfield,IL 62701".
                    string cityStateZip = address.GetCityStateZip();
                    netAddress.CSZ_In = cityStateZip;
                }

                netAddress.Firm_Name_In = address.CompanyName;
                netAddress.Capitalization = address.OutputCase;
                // Order matters here. SetProperties reads the lookup outputs, and
                // RaiseErrorCondition then reads Return_Code, and both must happen before Clear
                // wipes the component in the finally block. Any nonblank return code throws, so
                // the call fails even though fields were already set.
                Parse(netAddress);
                SetProperties(netAddress, address);
                RaiseErrorCondition(netAddress); // this code should happen before the clear(). Clear will reset all input data.
            }
            finally 
            {
                netAddress.Clear(); // No need to reset the cap. we re-setting anyway.
                objectPool.Add(netAddress);
            }
        }

        /// <summary>
        /// Every pooled component points at the configured zip code directory and carries the
        /// license key pair.
        /// </summary>
        private static NetZipCode.NetZipCode CreateNetAddress()
        {
            var address = new NetZipCode.NetZipCode();
            address.Database_Path = ToolsConfig.Instance.ZipCodeFilePath;
            address.Static_Key_Name = keyName;
            address.Static_Key = key;
            return address;
        }

        /// <summary>
        /// Only runs the lookup; the error check happens later in RaiseErrorCondition, after the
        /// outputs have been copied.
        /// </summary>
        static void Parse(NetZipCode.NetZipCode netAddress)
        {
            netAddress.Lookup();
        }

        /// <summary>
        /// Returns quietly only when Return_Code is blank; every other code ends in a CPException.
        /// Ranges use ordinal string comparison: "Z09" falls between "Z01" and "Z16" and is
        /// reported as a database initialization failure, while "L55" falls within L50–L69 and is
        /// reported as a licensing error. Z35 reports the database path rather than the code, and
        /// any other code gets the generic component message.
        /// </summary>
        static void RaiseErrorCondition(NetZipCode.NetZipCode address)
        {
            if (String.IsNullOrWhiteSpace(address.Return_Code))
                return;

            if (String.CompareOrdinal(address.Return_Code, "Z01") >= 0 && String.CompareOrdinal(address.Return_Code, "Z16") <= 0)
                throw new CPException(string.Format(Messages.AddressDatabaseInitializationFailed_CodeP0.Text, address.Return_Code));

            if (address.Return_Code == "L01" || address.Return_Code == "L00" || (String.CompareOrdinal(address.Return_Code, "L50") >= 0 && String.CompareOrdinal(address.Return_Code, "L69") <= 0))
                throw new CPException(string.Format(Messages.AddressLookup_LicensingError_CodeP0.Text, address.Return_Code));

            if (address.Return_Code == "Z35")
                throw new CPException(string.Format(Messages.AddressLookup_OneOrMoreDatabaseFilesNotFound_CheckThatFilesArePresentInTheSpecifiedPathP0.Text, address.Database_Path));

            throw new CPException(string.Format(Messages.AddressLookupComponentError_CodeP0.Text, address.Return_Code)); ;
        }

        /// <summary>
        /// Copies lookup outputs through BlankOrValue, so null or whitespace outputs become empty
        /// strings. Country is the exception: it comes from the caller's input, not from the
        /// lookup.
        /// </summary>
        void SetProperties(NetZipCode.NetZipCode address, AddressInput input)
        {
            Street = BlankOrValue(address.Address_Out_Street);
            Suite = BlankOrValue(address.Address_Out_Suite);

            SuiteNumber = BlankOrValue(address.Suite_Number);
            SuiteType = BlankOrValue(address.Suite_Type);
            StreetPostDir = BlankOrValue(address.Street_Post_Dir);
            StreetSuffix = BlankOrValue(address.Street_Suffix);
            StreetName = BlankOrValue(address.Street_Name);
            StreetPreDir = BlankOrValue(address.Street_Pre_Dir);
            StreetNumber = BlankOrValue(address.Street_Number);
            BoxNumber = BlankOrValue(address.Box_Number);
            Box = BlankOrValue(address.Box);
            BoxTypeNumber = BlankOrValue(address.Box_Type_Number);
            BoxType = BlankOrValue(address.Box_Type);
            CityStateZipCombined = BlankOrValue(address.CSZ_Out);
            Zip4 = BlankOrValue(address.Zip4);
            Zip = BlankOrValue(address.Zip);
            State = BlankOrValue(address.State);
            City = BlankOrValue(address.City);
            StateFIPS = BlankOrValue(address.State_FIPS);
            Country = BlankOrValue(input.Country);
            AddressType = BlankOrValue(address.Address_Type);
            ReturnCode = BlankOrValue(address.Return_Code);

            // Joins the two zip parts with a hyphen only when both are present: Zip 62701 with
            // Zip4 1234 gives "62701-1234", while a blank Zip4 leaves just "62701".
            if (!string.IsNullOrWhiteSpace(Zip) && !string.IsNullOrWhiteSpace(Zip4))
            {
                ZipPlus4 = Zip + "-" + Zip4;
            }
            else
            {
                ZipPlus4 = Zip;
            }

            County = BlankOrValue(address.County);
            CountyFIPS = BlankOrValue(address.County_FIPS);
            // Timezone, daylight saving and barcode are not filled from the lookup; they are
            // always set to fixed empty or false values.
            Timezone = "";
            DaylightSavingParticipate = false;
            CongressionalDistrict = BlankOrValue(address.Congressional_District);
            DeliveryPointBarcode = "";
            PuertoRicanUrbanizationName = BlankOrValue(address.PR_Urb_Out);

            // Prefers the firm name the lookup returned and falls back to the firm name that was
            // sent in.
            CompanyName = string.IsNullOrWhiteSpace(address.Firm_Name_Out) ? BlankOrValue(address.Firm_Name_In) : BlankOrValue(address.Firm_Name_Out);

            // Must run before the Diagnostics.AddressMatch check below, because that flag is only
            // copied from the component here.
            SetDiagnosticsProperties(address);

            // Without a match, Street, City, State, Zip and Country are overwritten with raw input
            // values. These are not passed through BlankOrValue, and ZipPlus4 keeps the value
            // computed from the lookup.
            if (!address.Address_Match)
            {
                // this means we could not get a perfect match. Let us set the Address and CSZ to original input values that we can't find
                SetOriginalValues(input);
            }

            // FullAddress is only assigned on a match and otherwise keeps its default. For example
            // "100 Main St", Springfield, IL and 62701-1234 give "100 Main St Springfield, IL
            // 62701-1234".
            if (Diagnostics.AddressMatch)
            {
                FullAddress = address.Address_Out + " " + City + ", " + address.State + " " + ZipPlus4;
            }
        }

        /// <summary>
        /// Turns null and whitespace-only strings into empty strings; any other value, including
        /// one with leading or trailing spaces, is returned as is.
        /// </summary>
        string BlankOrValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "";
            }
            return value;
        }

        void SetOriginalValues(AddressInput input)
        {
            Street = input.Address;
            City = input.City;
            State = input.State;
            Zip = input.Zip;
            Country = input.Country;
        }

        /// <summary>
        /// Copies the component's flags one to one, then builds two readable summaries from them.
        /// </summary>
        void SetDiagnosticsProperties(NetZipCode.NetZipCode address)
        {
            AddressDiagnostics diagnostics = Diagnostics;
            diagnostics.AddressCorrected = address.Address_Corrected;
            diagnostics.SuiteCorrected = address.Suite_Corrected;
            diagnostics.POBoxCorrected = address.POB_Corrected;
            diagnostics.CityStateZipMatch = address.CSZ_Match;
            diagnostics.CityCorrected = address.City_Corrected;
            diagnostics.StateCorrected = address.State_Corrected;
            diagnostics.ZipCorrected = address.Zip_Corrected;
            diagnostics.Zip4Corrected = address.Zip4_Corrected;
            diagnostics.CityStateZipUnknown = address.CSZ_Unknown;
            diagnostics.AddressMatch = address.Address_Match;
            diagnostics.MultipleMatch = address.Multiple_Match;
            diagnostics.StreetNumberUnknown = address.Street_Number_Unknown;
            diagnostics.StreetNameUnknown = address.Street_Name_Unknown;
            diagnostics.InsufficientAddressData = address.Insufficient_Address_Data;
            diagnostics.NoUSPSDelivery = address.No_USPS_Delivery;
            diagnostics.Highrise = address.Highrise;
            diagnostics.IsBusiness = address.Firm;
            diagnostics.IsPOBox = address.Address_Type == "P";

            StringBuilder correctedFields = new StringBuilder();
            StringBuilder problemFields = new StringBuilder();
            // Each problem adds its own newline-terminated sentence, in this fixed order.
            // ErrorMessage is therefore empty when there are no problems and otherwise has one
            // line per problem.
            if (!address.Address_Match)
            {
                problemFields.Append("Address match not found.\n");
            }
            if (address.Multiple_Match)
            {
                problemFields.Append("Multiple addresses found.\n");
            }
            if (address.Street_Name_Unknown)
            {
                problemFields.Append("Street name unknown.\n");
            }
            if (address.Street_Number_Unknown)
            {
                problemFields.Append("Street number unknown.\n");
            }
            if (address.Insufficient_Address_Data)
            {
                problemFields.Append("Insufficient address data.\n");
            }

            diagnostics.ErrorMessage = problemFields.ToString();

            // Corrected field names are gathered first so that separators go only between names.
            List<string> correctedFieldsList = new List<string>();
            if (address.Address_Corrected)
            {
                correctedFieldsList.Add("Address");
            }
            if (address.Suite_Corrected)
            {
                correctedFieldsList.Add("Suite");
            }
            if (address.POB_Corrected)
            {
                correctedFieldsList.Add("PO Box");
            }
            if (address.City_Corrected)
            {
                correctedFieldsList.Add("City");
            }
            if (address.State_Corrected)
            {
                correctedFieldsList.Add("State");
            }
            if (address.Zip_Corrected)
            {
                correctedFieldsList.Add("Zip");
            }
            if (address.Zip4_Corrected)
            {
                correctedFieldsList.Add("Zip4");
            }
            // For example, City and Zip corrected give "City, Zip corrected.". With nothing
            // corrected, InfoMessge stays empty, because the suffix is only added to a nonempty
            // list.
            for (var ix = 0; ix < correctedFieldsList.Count; ix++)
            {
                if (ix > 0)
                    correctedFields.Append(", ");
                correctedFields.Append(correctedFieldsList[ix]);
            }

            if (correctedFields.Length > 0)
            {
                correctedFields.Append(" corrected.");
            }

            diagnostics.InfoMessge = correctedFields.ToString();
        }
    }

    /// <summary>
    /// Flat record of the lookup result flags, filled by CorrectedAddress.SetDiagnosticsProperties;
    /// ErrorMessage and InfoMessge hold text summaries built from the same flags.
    /// </summary>
    public class AddressDiagnostics
    {
        public bool AddressCorrected;

        public bool AddressMatch;

        public bool CityCorrected;

        public bool CityStateZipMatch;

        public bool CityStateZipUnknown;

        public string ErrorMessage;

        public bool Highrise;

        public string InfoMessge;

        public bool InsufficientAddressData;

        public bool IsBusiness;

        public bool IsPOBox;

        public bool MultipleMatch;

        public bool NoUSPSDelivery;

        public bool POBoxCorrected;

        public bool StateCorrected;

        public bool StreetNameUnknown;

        public bool StreetNumberUnknown;

        public bool SuiteCorrected;

        public bool Zip4Corrected;

        public bool ZipCorrected;
    }

    /// <summary>
    /// Caller-supplied lookup input. When CityStateZip is not blank, it takes precedence over the
    /// separate City, State and Zip parts.
    /// </summary>
    public class AddressInput
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string CityStateZip { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// Defaults to Mixed. CorrectedAddress hands this value to the component unchanged, without
        /// the GetValidCase normalization that ParsedAddress applies.
        /// </summary>
        string _OutputCase = "Mixed";

        public string OutputCase { get { return _OutputCase; } set { _OutputCase = value; } }

        public string CompanyName { get; set; }
        
        /// <summary>
        /// Joins the nonblank parts in the order city, state, zip, adding a comma after the city
        /// and a space after the state. All blank gives an empty string, City alone gives
        /// "Springfield,", and State alone gives "IL " with a trailing space.
        /// </summary>
        public string GetCityStateZip()
        {
            string cityState = City;
            if (!string.IsNullOrWhiteSpace(cityState))
            {
                cityState += ",";
            }
            else
            {
                cityState = string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(State))
            {
                cityState += State;
                cityState += " "; // need space for the zip part!
            }

            if (!string.IsNullOrWhiteSpace(Zip))
            {
                cityState += Zip;
            }

            return cityState;
        }
    }

}
