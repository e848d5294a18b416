/*
 * Comparison operators for lookups, serialized to XML as their symbols; for example,
 * GreaterThanEqual is written as ">=".
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public enum LookupOperator
    {
        /// <summary>
        /// XmlEnum sets the serialized text, and EnumDescription sets the display text.
        /// </summary>
        [XmlEnum("=")]
        [EnumDescription("=")]
        Equal,
        [XmlEnum(">")]
        [EnumDescription(">")]
        GreaterThan,
        [XmlEnum(">=")]
        [EnumDescription(">=")]
        GreaterThanEqual,

        [XmlEnum("<")]
        [EnumDescription("<")]
        LessThan,
        [XmlEnum("<=")]
        [EnumDescription("<=")]
        LessThanEqual,
        [XmlEnum("!=")]
        [EnumDescription("!=")]
        NotEqual
    }
}
