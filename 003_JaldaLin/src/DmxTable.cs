/*
 * DMX table layouts numbered 0 to 20, each written to XML as its number, with -2 and -1 for not
 * set and undefined.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxTable
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,
        /// <summary>
        /// The XmlEnum string and the numeric value are kept equal; changing one without the other
        /// makes XML disagree with the cast integer.
        /// </summary>
        [XmlEnum("0")]
        RGBSRGBS_0 = 0,
        [XmlEnum("1")]
        RGBRGBSS_1 = 1,
        [XmlEnum("2")]
        EFFECT_MODE_FIX_2 = 2,
        [XmlEnum("3")]
        EFFECT_MODE_RGB_3 = 3,
        [XmlEnum("4")]
        RGBAW_4 = 4,
        [XmlEnum("5")]
        RGB_CCT_5 = 5,
        [XmlEnum("6")]
        RGBW_6 = 6,
        [XmlEnum("7")]
        DIM_RGB_7 = 7,
        [XmlEnum("8")]
        DIM_RGBW_8 = 8,
        [XmlEnum("9")]
        DIM_RGBAW_9 = 9,

        [XmlEnum("10")]
        D_CCT_GM_CRO_RGB_10 = 10,
        [XmlEnum("11")]
        D_CCT_GM_HUE_SAT_11 = 11,
        [XmlEnum("12")]
        D16_CCT_GM_C_RGB_12 = 12,
        [XmlEnum("13")]
        D16_CCT_GM_H_SAT_13 = 13,
        [XmlEnum("14")]
        D16_XY_14 = 14,
        [XmlEnum("15")]
        D_CCT_GM_CRO_XY_S_15 = 15,
        [XmlEnum("16")]
        D16_CCT_GM_C_XY_S_16 = 16,
        /// <summary>
        /// Members 17 to 20 carry no number suffix, so their code comes from the initializer only.
        /// </summary>
        [XmlEnum("17")]
        DmxComponentWidescreen = 17,
        [XmlEnum("18")]
        DmxComponentHdFilliris = 18,
        [XmlEnum("19")]
        BlinderAndStrobe19_10_5_3 = 19,
        [XmlEnum("20")]
        RGBWA_15Channels = 20
    }
}
