/*
 * Defines shared value sets: a bit-flag log mask, observer speed modes, node output protocols,
 * product platform and type, radio regions written to XML by number, temperature color levels and
 * an alarm standby switch.
 */
using System;
using System.Xml.Serialization;

namespace JaldaLin
{
    /// <summary>
    /// Each member sets one bit, and they are declared out of bit order. Bits 15–27 are free, and
    /// masks combine, e.g. INFO | ERROR = 1 + 2048 = 2049.
    /// </summary>
    [Flags]
    public enum LOG_MASK
    {
        LOG_MASK_DEBUG = 1 << 14,
        LOG_MASK_INFO = 1 << 0,
        LOG_MASK_VERBOSE = 1 << 7,
        LOG_MASK_ERROR = 1 << 11,
        LOG_MASK_SBPU = 1 << 1,
        LOG_MASK_RF = 1 << 2,
        LOG_MASK_VALUES = 1 << 3,
        LOG_MASK_DMX = 1 << 6,
        LOG_MASK_TO_USB = 1 << 4,
        LOG_MASK_TO_NV = 1 << 30,
        LOG_MASK_VF = 1 << 5,
        LOG_MASK_M0 = 1 << 8,
        LOG_MASK_IPC = 1 << 9,
        LOG_MASK_PACKET_SNIFF = 1 << 13,
        LOG_MASK_BLUETOOTH = 1 << 10,
        LOG_MASK_NORF = 1 << 29,
        LOG_MASK_LOG_TO_WIFI = 1 << 28,
        LOG_MASK_LOG_TO_BT = 1 << 12,
        /// <summary>
        /// 1 &lt;&lt; 31 sets the int sign bit, so this member's value is negative (-2147483648).
        /// </summary>
        LOG_MASK_LOG_TO_RF = 1 << 31
    }

    public enum LightsObserverMode
    {
        Fast = 0,
        Normal = 1,
        Slow = 2,
        Initial = 6,
        Update = 7
    }

    /// <summary>
    /// Query_255 sets all eight low bits, so HasFlag(ArtNet_1) and HasFlag(SACN_2) are both true
    /// for it, and HasFlag(OutputOff_0) is true for any value.
    /// </summary>
    [Flags]
    public enum NodeProtocol
    {
        OutputOff_0 = 0,
        ArtNet_1 = 1,
        SACN_2 = 2,
        Query_255 = 255
    }

    public enum ProductPlatform
    {
        Other = 0,
        Esp32 = 1,
        Voll4 = 2
    }

    public enum ProductType
    {
        Light = 0,
        Box = 1
    }

    /// <summary>
    /// XmlEnum writes each region as its number, e.g. US_1 as "1". Values 257–263 do not fit in a
    /// byte.
    /// </summary>
    public enum RadioFreqRegion
    {
        [XmlEnum("0")]
        EU_0 = 0,
        [XmlEnum("1")]
        US_1 = 1,
        [XmlEnum("2")]
        IS_2 = 2,
        [XmlEnum("11")]
        SI_11 = 11,
        [XmlEnum("3")]
        EU500MW_3 = 3,
        [XmlEnum("5")]
        UNKNOWN_5 = 5,
        [XmlEnum("6")]
        UNKNOWN_6 = 6,
        [XmlEnum("7")]
        UNKNOWN_7 = 7,
        [XmlEnum("8")]
        UNKNOWN_8 = 8,
        [XmlEnum("13")]
        RU_13 = 13,
        [XmlEnum("14")]
        KO_14 = 14,
        [XmlEnum("15")]
        JP_15 = 15,
        [XmlEnum("255")]
        DEFAULT_255 = 255,
        [XmlEnum("257")]
        IC = 257,
        [XmlEnum("258")]
        ANZ = 258,
        [XmlEnum("259")]
        EULegacy = 259,
        [XmlEnum("260")]
        EU_AndroidLegacy = 260,
        [XmlEnum("262")]
        NorthLegacy = 262,
        [XmlEnum("263")]
        North_AndroidLegacy = 263
    }

    public enum TemperatureColor
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 is neither ON nor OFF.
    /// </summary>
    public enum UTC_ALARM_STANDBY
    {
        ON = 1,
        OFF = 2
    }
}
