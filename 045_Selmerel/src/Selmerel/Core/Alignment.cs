/*
 * Three text alignments; XmlEnum gives each an uppercase XML name and EnumDescription a display
 * label.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public enum Alignment
    {
        [XmlEnum("LEFT")] [EnumDescription("Left")]
        Left,
        [XmlEnum("RIGHT")] [EnumDescription("Right")]
        Right,
        [XmlEnum("CENTER")] [EnumDescription("Center")]
        Center,
    }
}
