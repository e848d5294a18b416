/*
 * Choices for AC failure; the XmlEnum attributes make XML hold each member's number, not its name.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxAcFailure
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,
        [XmlEnum("0")]
        EMERGENCY_LIGHT_0 = 0,
        [XmlEnum("1")]
        NO_ACTION_1 = 1,
        [XmlEnum("2")]
        BLACKOUT_2 = 2,
        [XmlEnum("3")]
        POWER_OFF_3 = 3,
        [XmlEnum("4")]
        Delayed = 4
    }
}
