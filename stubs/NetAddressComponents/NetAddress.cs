// Stand-in for the commercial NetAddress component (no registry serves it), written from what
// 021's ParsedAddress calls. It splits a US address from its inputs alone (UsAddressParser): no
// reference file is read and no licence is checked; the key and path settings are only kept.
// Return_Code is blank when the address parsed and "E01" (which ParsedAddress reports as an
// address lookup component error) when no street, PO box or rural route was found. The three
// street conversion options are kept but not applied (ParsedAddress always leaves them off), and
// no quality grades are given.
using NetAddressComponents;

namespace NetAddress
{
    public class NetAddress
    {
        public string Reference_File_Path { get; set; }
        public string Static_Key_Name { get; set; }
        public string Static_Key { get; set; }

        public string Capitalization { get; set; } = "Mixed";
        public bool Street_Number_Suite_Combined { get; set; }
        public bool Numeric_Street_No_Ordinal { get; set; }
        public bool Numeric_Street_Conversion { get; set; }

        /// <summary>
        /// The address line; with Address_CSZ_Combined it also holds city, state and ZIP at its end.
        /// </summary>
        public string Address_In { get; set; }
        public string CSZ_In { get; set; }
        public bool Address_CSZ_Combined { get; set; }

        public string Return_Code { get; private set; } = "";
        public string Address_Out { get; private set; } = "";
        public string Address_Out_Street { get; private set; } = "";
        public string Address_Out_Suite { get; private set; } = "";
        public string Address_Quality { get; private set; } = "";
        public string Address_Leading_Data { get; private set; } = "";
        public string Address_Trailing_Data { get; private set; } = "";
        public string Address_Type { get; private set; } = "";
        public string Street_Number { get; private set; } = "";
        public string Street_Pre_Dir { get; private set; } = "";
        public string Street_Name { get; private set; } = "";
        public string Street_Suffix { get; private set; } = "";
        public string Street_Post_Dir { get; private set; } = "";
        public string Suite_Type { get; private set; } = "";
        public string Suite_Number { get; private set; } = "";
        public string Box { get; private set; } = "";
        public string Box_Type { get; private set; } = "";
        public string Box_Type_Number { get; private set; } = "";
        public string Box_Number { get; private set; } = "";
        public string CSZ_Out { get; private set; } = "";
        public string CSZ_Quality { get; private set; } = "";
        public string City { get; private set; } = "";
        public string State { get; private set; } = "";
        public string State_FIPS { get; private set; } = "";
        public string Zip { get; private set; } = "";
        public string Zip4 { get; private set; } = "";
        public string Country { get; private set; } = "";

        public void Parse()
        {
            var p = UsAddressParser.Parse(Address_In, CSZ_In, Address_CSZ_Combined, Capitalization);

            Return_Code = p.ReturnCode;
            Address_Out = p.AddressOut;
            Address_Out_Street = p.Street.Length > 0 ? p.Street : p.Box;
            Address_Out_Suite = p.Suite;
            Address_Leading_Data = p.LeadingData;
            Address_Trailing_Data = p.TrailingData;
            Address_Type = p.AddressType;
            Street_Number = p.StreetNumber;
            Street_Pre_Dir = p.StreetPreDir;
            Street_Name = p.StreetName;
            Street_Suffix = p.StreetSuffix;
            Street_Post_Dir = p.StreetPostDir;
            Suite_Type = p.SuiteType;
            Suite_Number = p.SuiteNumber;
            Box = p.Box;
            Box_Type = p.BoxType;
            Box_Type_Number = p.BoxTypeNumber;
            Box_Number = p.BoxNumber;
            CSZ_Out = p.CityStateZip;
            City = p.City;
            State = p.State;
            State_FIPS = p.StateFips;
            Zip = p.Zip;
            Zip4 = p.Zip4;
            Country = p.Country;
        }

        /// <summary>
        /// Resets the inputs and results; the settings (paths, keys, case, options) stay.
        /// </summary>
        public void Clear()
        {
            Address_In = null;
            CSZ_In = null;
            Address_CSZ_Combined = false;
            Return_Code = Address_Out = Address_Out_Street = Address_Out_Suite = Address_Quality = "";
            Address_Leading_Data = Address_Trailing_Data = Address_Type = "";
            Street_Number = Street_Pre_Dir = Street_Name = Street_Suffix = Street_Post_Dir = "";
            Suite_Type = Suite_Number = Box = Box_Type = Box_Type_Number = Box_Number = "";
            CSZ_Out = CSZ_Quality = City = State = State_FIPS = Zip = Zip4 = Country = "";
        }
    }
}
