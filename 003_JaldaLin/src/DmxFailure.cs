/*
 * DMX-failure choices 0 to 3 in the order given on DMX_FAILURE, with negative markers NOT_SET and
 * UNDEFINED.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxFailure
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,
        [XmlEnum("0")]
        HOLD_0 = 0,
        [XmlEnum("1")]
        EMERGENCYLIGHT_1 = 1,
        [XmlEnum("2")]
        BLACKOUT_2 = 2,
        [XmlEnum("3")]
        STANDALONE_3 = 3,
    }
}
