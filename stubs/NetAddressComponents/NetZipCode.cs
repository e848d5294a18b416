// Stand-in for the commercial NetZipCode component (no registry serves it), written from what
// 021's CorrectedAddress calls. There is no postal database here: Lookup splits the address and
// the city/state/ZIP line from its inputs alone (UsAddressParser), corrects nothing and reports
// no match (Address_Match and CSZ_Match false; county, district and firm results blank). No licence
// is checked; the key and path settings are only kept. Return_Code is blank when the address
// parsed and "E01" (which CorrectedAddress reports as an address lookup component error) when no
// street, PO box or rural route was found.
using NetAddressComponents;

namespace NetZipCode
{
    public class NetZipCode
    {
        public string Database_Path { get; set; }
        public string Static_Key_Name { get; set; }
        public string Static_Key { get; set; }

        public string Capitalization { get; set; } = "Mixed";
        public string Address_In { get; set; }
        public string CSZ_In { get; set; }
        public string Firm_Name_In { get; set; }

        public string Return_Code { get; private set; } = "";
        public string Address_Out { get; private set; } = "";
        public string Address_Out_Street { get; private set; } = "";
        public string Address_Out_Suite { get; private set; } = "";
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
        public string City { get; private set; } = "";
        public string State { get; private set; } = "";
        public string State_FIPS { get; private set; } = "";
        public string Zip { get; private set; } = "";
        public string Zip4 { get; private set; } = "";
        public string County { get; private set; } = "";
        public string County_FIPS { get; private set; } = "";
        public string Congressional_District { get; private set; } = "";
        public string PR_Urb_Out { get; private set; } = "";
        public string Firm_Name_Out { get; private set; } = "";

        public bool Address_Match { get; private set; }
        public bool Multiple_Match { get; private set; }
        public bool CSZ_Match { get; private set; }
        public bool CSZ_Unknown { get; private set; }
        public bool Address_Corrected { get; private set; }
        public bool Suite_Corrected { get; private set; }
        public bool POB_Corrected { get; private set; }
        public bool City_Corrected { get; private set; }
        public bool State_Corrected { get; private set; }
        public bool Zip_Corrected { get; private set; }
        public bool Zip4_Corrected { get; private set; }
        public bool Street_Number_Unknown { get; private set; }
        public bool Street_Name_Unknown { get; private set; }
        public bool Insufficient_Address_Data { get; private set; }
        public bool No_USPS_Delivery { get; private set; }
        public bool Highrise { get; private set; }
        public bool Firm { get; private set; }

        public void Lookup()
        {
            var p = UsAddressParser.Parse(Address_In, CSZ_In, false, Capitalization);

            Return_Code = p.ReturnCode;
            Address_Out = p.AddressOut;
            Address_Out_Street = p.Street.Length > 0 ? p.Street : p.Box;
            Address_Out_Suite = p.Suite;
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
        }

        /// <summary>
        /// Resets the inputs and results; the settings (path, keys, case) stay.
        /// </summary>
        public void Clear()
        {
            Address_In = CSZ_In = Firm_Name_In = null;
            Return_Code = Address_Out = Address_Out_Street = Address_Out_Suite = Address_Type = "";
            Street_Number = Street_Pre_Dir = Street_Name = Street_Suffix = Street_Post_Dir = "";
            Suite_Type = Suite_Number = Box = Box_Type = Box_Type_Number = Box_Number = "";
            CSZ_Out = City = State = State_FIPS = Zip = Zip4 = "";
            County = County_FIPS = Congressional_District = PR_Urb_Out = Firm_Name_Out = "";
        }
    }
}
