/*
 * Splits a free-form name, or a pair of names, into first, middle, last, prefix and suffix parts
 * with gender, quality and nickname data, using a pool of third-party name components built once
 * in the static constructor. Each NameComponents constructor borrows a component and sets name
 * style, confidence, company check and capitalization from a NameInput. It then parses and copies
 * the outputs for the first and second name into properties. Parse throws a CPException for any
 * nonblank return code before outputs are copied, and the finally block always puts the component
 * back in the pool.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using NetGender;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace Selmerel.Tools.Address
{
    public class NameComponents
    {
        const string keyName = "<LICENSE_KEY_NAME>";

        const string key = "<NETGENDER_LICENSE_KEY>";
        /// <summary>
        /// At most twenty names parse at once; further constructors block in Take until a component
        /// is returned.
        /// </summary>
        const int PoolSize = 20;
        const string STR_VARIABLE = "VARIABLE";
        const string STR_FML = "FML";
        const string STR_LFM = "LFM";

        static readonly BlockingCollection<NetGender.NetGender> objectPool; // initialized the BlockingCollection
        /// <summary>
        /// Exact, case-sensitive list of accepted name styles; VARIABLE is also the style used when
        /// none is given.
        /// </summary>
        static readonly string[] Formats;
        public static readonly NameComponents Null;

        static NameComponents()
        {
            // Filling the pool with objects 
            objectPool = new BlockingCollection<NetGender.NetGender>(PoolSize);
            Formats = new string[]{ "FML", "LFM", "FML&FM", "FML&FM(L)", "FML&FML",
                                    "FM(L)&FML", "FM(L)&FM(L)", "FM&FML", "LFM&FM", "LFM&FM(L)",
                                    "LFM&(L)FM", "LFM&LFM", STR_VARIABLE, "SPLIT", "COMPANY" };

            Null = new NameComponents();

            for (int i = 0; i < PoolSize; i++)
            {
                objectPool.Add(CreateName()); //creating 20 new instances of NetGender and putting it into the pool
            }
        }

        public NameComponents()
        {
        }

        public NameComponents(NameInput input)
        {
            var netGender = objectPool.Take();

            try
            {
                netGender.Name_In = input.Name;
                // Values outside 0–100 are not assigned, and the component keeps whatever
                // confidence it currently has. NameInput defaults to 0, which is in range, so 0 is
                // passed on.
                if (input.GenderConfidencePercentage >= 0 && input.GenderConfidencePercentage <= 100)
                {
                    netGender.Gender_Confidence = (short)input.GenderConfidencePercentage;
                }

                netGender.Company_Check = input.CompanyCheck;
                // Nickname lookup is always requested so NickNames and NickNames2 can be filled.
                netGender.Name_Variant_Check = true;

                // Validates the style first, so an invalid style throws before any parse is
                // attempted.
                CheckAndAssignInputFormat(netGender, input);
                netGender.Capitalization = input.Capitalization;
                Parse(netGender);
                SetProperties(netGender, input);

                netGender.Clear();
            }
            finally
            {
                objectPool.Add(netGender);
            }
        }

        /// <summary>
        /// Each pooled component points at the configured name reference file and gender file.
        /// </summary>
        static private NetGender.NetGender CreateName()
        {
            var n = new NetGender.NetGender();
            n.Reference_File_Path = ToolsConfig.Instance.NameFilePath;
            n.Gender_File_Path = ToolsConfig.Instance.GenderFilePath;
            n.Static_Key_Name = keyName;
            n.Static_Key = key;
            return n;
        }

        /// <summary>
        /// Errors are raised right after parsing, so SetProperties only runs when the return code
        /// is blank.
        /// </summary>
        static void Parse(NetGender.NetGender gender)
        {
            gender.Parse();
            RaiseErrorCondition(gender);
        }

        /// <summary>
        /// A blank style selects VARIABLE, with FML as the first default order and LFM as the
        /// second. A given style must match an entry of Formats exactly, so "fml" is rejected with
        /// a message listing all choices. When VARIABLE is given explicitly, the two default orders
        /// are not set here.
        /// </summary>
        static void CheckAndAssignInputFormat(NetGender.NetGender gender, NameInput input)
        {
            if (string.IsNullOrWhiteSpace(input.NameStyle))
            {
                gender.Name_Style = STR_VARIABLE;
                gender.Variable_Default = STR_FML; //for default first primary format order
                gender.Variable_Default2 = STR_LFM; //for default second secondary format order
            }
            else
            {
                //else if Name Format is given in the Input . . . 
                if (Formats.Contains(input.NameStyle))
                {
                    gender.Name_Style = input.NameStyle;
                }
                else
                {
                    throw new CPException(string.Format("Name format <{0}> is invalid. Correct format values are {1}.", input.NameStyle, GetAllowableFormats()));
                }
            }
        }

        /// <summary>
        /// Copies the outputs for both names; each property ending in 2 takes the component's
        /// matching second-name output.
        /// </summary>
        internal void SetProperties(NetGender.NetGender gender, NameInput input)
        {
            FirstName = gender.First;
            FirstName2 = gender.First2;
            Gender = gender.Gender;
            Gender2 = gender.Gender2;
            LastName = gender.Last;
            LastName2 = gender.Last2;
            MiddleName = gender.Middle;
            MiddleName2 = gender.Middle2;
            Prefix = gender.Prefix;
            Prefix2 = gender.Prefix2;
            Suffix = gender.Suffix;
            Suffix2 = gender.Suffix2;
            NameQuality = gender.Name_Quality;
            Name2Quality = gender.Name2_Quality;
            FullName = gender.Name_Out;
            FullName2 = gender.Name2_Out;
            NickNames = gender.Name_Variants;
            NickNames2 = gender.Name2_Variants;
        }

        /// <summary>
        /// Returns only on a blank code. S00, R35, G04 and G35 are each matched exactly to their
        /// own message. L00, L01 and the ordinal range L50–L69 (for example "L60") map to a
        /// licensing message, and any other code gets a generic error.
        /// </summary>
        static void RaiseErrorCondition(NetGender.NetGender address)
        {
            if (String.IsNullOrWhiteSpace(address.Return_Code))
                return;

            if (String.CompareOrdinal(address.Return_Code, "S00") == 0)
                throw new CPException(string.Format(Messages.InvalidNameStyle_CodeP0.Text, address.Return_Code));

            if (String.CompareOrdinal(address.Return_Code, "R35") == 0)
                throw new CPException(string.Format("Name Parsing: Reference file not found. Code {0}", address.Return_Code));

            if (String.CompareOrdinal(address.Return_Code, "G04") == 0)
                throw new CPException(string.Format("Name Parsing: Gender file is corrupt. Code {0}", address.Return_Code));

            if (String.CompareOrdinal(address.Return_Code, "G35") == 0)
                throw new CPException(string.Format("Name Parsing: Gender file not found. Code {0}", address.Return_Code));

            if (address.Return_Code == "L00" || address.Return_Code == "L01" || (String.CompareOrdinal(address.Return_Code, "L50") >= 0 && String.CompareOrdinal(address.Return_Code, "L69") <= 0))
                throw new CPException(string.Format("Name parse component licensing error. Code {0}", address.Return_Code));

            throw new CPException(string.Format("Name parse component error. Code {0}", address.Return_Code));
        }

        /// <summary>
        /// Produces the list with commas and no spaces, for example
        /// "FML,LFM,FML&amp;FM,...,COMPANY".
        /// </summary>
        static string GetAllowableFormats()
        {
            StringBuilder s = new StringBuilder();

            for (int ix = 0; ix < Formats.Length; ix++)
            {
                if (ix > 0)
                    s.Append(",");

                s.Append(Formats[ix]);
            }

            return s.ToString();
        }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string Suffix { get; set; }

        public string Prefix { get; set; }

        public string NickNames { get; set; }

        public string FullName { get; set; }

        public string Gender { get; set; }

        public string FirstName2 { get; set; }

        public string MiddleName2 { get; set; }

        public string LastName2 { get; set; }

        public string Prefix2 { get; set; }

        public string Suffix2 { get; set; }

        public string NickNames2 { get; set; }

        public string FullName2 { get; set; }

        public string Gender2 { get; set; }

        public string Company { get; set; }

        public string Company2 { get; set; }

        public string NameQuality { get; set; }

        public string Name2Quality { get; set; }

        /// <summary>
        /// Puts only a comma between last and first name: LastName "Doe" with FirstName "Jane"
        /// gives "Doe,Jane", and two null names give ",".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1}", LastName, FirstName);
        }
    }
}
