/*
 * Dimmer curve choices 0 to 4, matching the range noted on DIMMER_CURVE, stored in XML as numeric
 * text.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxDimmerCurve
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,

        [XmlEnum("0")]
        FAST_0 = 0,
        [XmlEnum("1")]
        STANDARD_1 = 1,
        [XmlEnum("2")]
        HALOGEN_2 = 2,
        [XmlEnum("3")]
        THEATER_3 = 3,
        [XmlEnum("4")]
        TV_4 = 4,
    }
}
