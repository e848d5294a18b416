using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>An enumeration of values for characterset.</summary>
    /// <remarks>
    /// <para>This enumeration specifies characterset value.
    /// </para>
    /// </remarks>
    [Serializable]
    public enum BulkInsertConfigCodePage
    {
        /// <summary>characterset codepage="us-ascii"</summary>
        [XmlEnum("us-ascii")]
        us_ascii,
        
        /// <summary>characterset codepage="iso-8859-1"</summary>
        [XmlEnum("iso-8859-1")]
        iso_8859_1,
        
        /// <summary>characterset codepage="iso-8859-2"</summary>
        [XmlEnum("iso-8859-2")]
        iso_8859_2,
        
        /// <summary>characterset codepage="iso-8859-3"</summary>
        [XmlEnum("iso-8859-3")]
        iso_8859_3,
        
        /// <summary>characterset codepage="iso-8859-4"</summary>
        [XmlEnum("iso-8859-4")]
        iso_8859_4,
         
        /// <summary>characterset codepage="iso-8859-5"</summary>
        [XmlEnum("iso-8859-5")]
        iso_8859_5,
        
        /// <summary>characterset codepage="iso-8859-7"</summary>
        [XmlEnum("iso-8859-7")]
        iso_8859_7,
        
        /// <summary>characterset codepage="iso-8859-8"</summary>
        [XmlEnum("iso-8859-8")]
        iso_8859_8,
        
        /// <summary>characterset codepage="iso-8859-9"</summary>
        [XmlEnum("iso-8859-9")]
        iso_8859_9,
        
        /// <summary>characterset codepage="Shift_JIS"</summary>
        [XmlEnum("Shift_JIS")]
        Shift_JIS,
        
        /// <summary>characterset codepage="euc-jp"</summary>
        [XmlEnum("euc-jp")]
        euc_jp,
        
        /// <summary>characterset codepage="KS_C_5601"</summary>
        [XmlEnum("KS_C_5601")]
        KS_C_5601,
        
        /// <summary>characterset codepage="iso-2022-kr"</summary>
        [XmlEnum("iso-2022-kr")]
        iso_2022_kr,
        
        /// <summary>characterset codepage="euc-kr"</summary>
        [XmlEnum("euc-kr")]
        euc_kr,
        
        /// <summary>characterset codepage="iso-2022-jp"</summary>
        [XmlEnum("iso-2022-jp")]
        iso_2022_jp,
        
        /// <summary>characterset codepage="gb2312"</summary>
        [XmlEnum("gb2312")]
        gb2312,
        
        /// <summary>characterset codepage="iso-8859-13"</summary>
        [XmlEnum("iso-8859-13")]
        iso_8859_13,
        
        /// <summary>characterset codepage="iso-8859-15"</summary>
        [XmlEnum("iso-8859-15")]
        iso_8859_15,
        
        /// <summary>characterset codepage="GBK"</summary>
        [XmlEnum("GBK")]
        GBK,
        
        /// <summary>characterset codepage="IBM850"</summary>
        [XmlEnum("IBM850")]
        IBM850,
        
        /// <summary>characterset codepage="IBM852"</summary>
        [XmlEnum("IBM852")]
        IBM852,
        
        /// <summary>characterset codepage="IBM437"</summary>
        [XmlEnum("IBM437")]
        IBM437,
        
        /// <summary>characterset codepage="IBM862"</summary>
        [XmlEnum("IBM862")]
        IBM862,
        
        /// <summary>characterset codepage="Big5"</summary>
        [XmlEnum("Big5")]
        Big5,
        
        /// <summary>characterset codepage="MACINTOSH"</summary>
        [XmlEnum("MACINTOSH")]
        MACINTOSH,
        
        /// <summary>characterset codepage="IBM037"</summary>
        [XmlEnum("IBM037")]
        IBM037,
        
        /// <summary>characterset codepage="IBM273"</summary>
        [XmlEnum("IBM273")]
        IBM273,
        
        /// <summary>characterset codepage="IBM277"</summary>
        [XmlEnum("IBM277")]
        IBM277,
        
        /// <summary>characterset codepage="IBM278"</summary>
        [XmlEnum("IBM278")]
        IBM278,
        
        /// <summary>characterset codepage="IBM280"</summary>
        [XmlEnum("IBM280")]
        IBM280,
        
        /// <summary>characterset codepage="IBM284"</summary>
        [XmlEnum("IBM284")]
        IBM284,
        
        /// <summary>characterset codepage="IBM285"</summary>
        [XmlEnum("IBM285")]
        IBM285,
        
        /// <summary>characterset codepage="IBM290"</summary>
        [XmlEnum("IBM290")]
        IBM290,
        
        /// <summary>characterset codepage="IBM297"</summary>
        [XmlEnum("IBM297")]
        IBM297,
        
        /// <summary>characterset codepage="IBM420"</summary>
        [XmlEnum("IBM420")]
        IBM420,
        
        /// <summary>characterset codepage="IBM424"</summary>
        [XmlEnum("IBM424")]
        IBM424,
        
        /// <summary>characterset codepage="IBM500"</summary>
        [XmlEnum("IBM500")]
        IBM500,
         
        /// <summary>characterset codepage="IBM855"</summary>
        [XmlEnum("IBM855")]
        IBM855,
        
        /// <summary>characterset codepage="IBM857"</summary>
        [XmlEnum("IBM857")]
        IBM857,
        
        /// <summary>characterset codepage="IBM860"</summary>
        [XmlEnum("IBM860")]
        IBM860,
        
        /// <summary>characterset codepage="IBM861"</summary>
        [XmlEnum("IBM861")]
        IBM861,
        
        /// <summary>characterset codepage="IBM863"</summary>
        [XmlEnum("IBM863")]
        IBM863,
        
        /// <summary>characterset codepage="IBM864"</summary>
        [XmlEnum("IBM864")]
        IBM864,
        
        /// <summary>characterset codepage="IBM865"</summary>
        [XmlEnum("IBM865")]
        IBM865,
        
        /// <summary>characterset codepage="IBM869"</summary>
        [XmlEnum("IBM869")]
        IBM869,
        
        /// <summary>characterset codepage="IBM870"</summary>
        [XmlEnum("IBM870")]
        IBM870,
        
        /// <summary>characterset codepage="IBM871"</summary>
        [XmlEnum("IBM871")]
        IBM871,
        
        /// <summary>characterset codepage="IBM1026"</summary>
        [XmlEnum("IBM1026")]
        IBM1026,
        
        /// <summary>characterset codepage="koi8-r"</summary>
        [XmlEnum("koi8-r")]
        koi8_r,
        
        /// <summary>characterset codepage="hz-gb-2312"</summary>
        [XmlEnum("hz-gb-2312")]
        hz_gb_2312,
        
        /// <summary>characterset codepage="IBM866"</summary>
        [XmlEnum("IBM866")]
        IBM866,
        
        /// <summary>characterset codepage="IBM775"</summary>
        [XmlEnum("IBM775")]
        IBM775,
         
        /// <summary>characterset codepage="IBM00858"</summary>
        [XmlEnum("IBM00858")]
        IBM00858,
         
        /// <summary>characterset codepage="IBM01140"</summary>
        [XmlEnum("IBM01140")]
        IBM01140,
         
        /// <summary>characterset codepage="IBM01141"</summary>
        [XmlEnum("IBM01141")]
        IBM01141,
         
        /// <summary>characterset codepage="IBM01142"</summary>
        [XmlEnum("IBM01142")]
        IBM01142,
         
        /// <summary>characterset codepage="IBM01143"</summary>
        [XmlEnum("IBM01143")]
        IBM01143,
        
        /// <summary>characterset codepage="IBM01144"</summary>
        [XmlEnum("IBM01144")]
        IBM01144,

        /// <summary>characterset codepage="IBM01145"</summary>
        [XmlEnum("IBM01145")]
        IBM01145,
        
        /// <summary>characterset codepage="IBM01146"</summary>
        [XmlEnum("IBM01146")]
        IBM01146,
        
        /// <summary>characterset codepage="IBM01147"</summary>
        [XmlEnum("IBM01147")]
        IBM01147,

        /// <summary>characterset codepage="IBM01148"</summary>
        [XmlEnum("IBM01148")]
        IBM01148,
        
        /// <summary>characterset codepage="IBM01149"</summary>
        [XmlEnum("IBM01149")]
        IBM01149,
        
        /// <summary>characterset codepage="windows-1250"</summary>
        [XmlEnum("windows-1250")]
        windows_1250,
        
        /// <summary>characterset codepage="windows-1251"</summary>
        [XmlEnum("windows-1251")]
        windows_1251,
        
        /// <summary>characterset codepage="windows-1252"</summary>
        [XmlEnum("windows-1252")]
        windows_1252,
        
        /// <summary>characterset codepage="windows-1253"</summary>
        [XmlEnum("windows-1253")]
        windows_1253,
        
        /// <summary>characterset codepage="windows-1254"</summary>
        [XmlEnum("windows-1254")]
        windows_1254,
        
        /// <summary>characterset codepage="windows-1255"</summary>
        [XmlEnum("windows-1255")]
        windows_1255,
        
        /// <summary>characterset codepage="windows-1256"</summary>
        [XmlEnum("windows-1256")]
        windows_1256,
        
        /// <summary>characterset codepage="windows-1257"</summary>
        [XmlEnum("windows-1257")]
        windows_1257,
        
        /// <summary>characterset codepage="windows-1258"</summary>
        [XmlEnum("windows-1258")]
        windows_1258,
        
        /// <summary>characterset codepage="windows-874"</summary>
        [XmlEnum("windows-874")]
        windows_874,
        
        /// <summary>characterset codepage="IBM-939"</summary>
        [XmlEnum("IBM-939")]
        IBM_939,
         
        /// <summary>characterset codepage="IBM-943_P14A-2000"</summary>
        [XmlEnum("IBM-943_P14A-2000")]
        IBM_943_P14A_2000,

        /// <summary>characterset codepage="IBM-4396"</summary>
        [XmlEnum("IBM-4396")]
        IBM_4396,
         
        /// <summary>characterset codepage="IBM-5026"</summary>
        [XmlEnum("IBM-5026")]
        IBM_5026,
        
        /// <summary>characterset codepage="IBM-5035"</summary>
        [XmlEnum("IBM-5035")]
        IBM_5035,

         /// <summary>characterset codepage="UTF-8"</summary>
        [XmlEnum("UTF-8")]
        UTF_8,
         
        /// <summary>characterset codepage="UTF-16LE"</summary>
        [XmlEnum("UTF-16LE")]
        UTF_16LE,

        /// <summary>characterset codepage="UTF-16BE"</summary>
        [XmlEnum("UTF-16BE")]
        UTF_16BE
    }
}
