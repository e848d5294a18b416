/*
 * Pixel choices 0 to 3 written to XML as numeric text; -2 and -1 mark not set and undefined.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxPixels
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,

        [XmlEnum("0")]
        ONE_0 = 0,
        [XmlEnum("1")]
        QUARTER_1 = 1,
        [XmlEnum("2")]
        ALL_2 = 2,
        [XmlEnum("3")]
        HALF_3 = 3,
    }
}
