/*
 * Fan off or on as 0 or 1, written to XML as those numbers.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public enum DmxFan
    {
        [XmlEnum("-2")]
        NOT_SET = -2,
        [XmlEnum("-1")]
        UNDEFINED = -1,

        [XmlEnum("0")]
        OFF = 0,
        [XmlEnum("1")]
        ON = 1,
    }
}
