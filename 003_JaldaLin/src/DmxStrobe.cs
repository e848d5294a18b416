/*
 * Strobe choices; OFF is 2, not 0, so a zero value means SINGLE_0.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxStrobe
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,
        [XmlEnum("0")]
        SINGLE_0 = 0,
        [XmlEnum("1")]
        MULTIPLE_1 = 1,
        [XmlEnum("2")]
        OFF_2 = 2,
    }
}
