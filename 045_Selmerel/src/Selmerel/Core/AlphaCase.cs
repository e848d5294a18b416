/*
 * Letter-case options; None keeps its default XML name, the others serialize in uppercase.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public enum AlphaCase
    {
        None,
        [XmlEnum("UPPER")]
        Upper,
        [XmlEnum("LOWER")]
        Lower,
        [XmlEnum("TITLE")]
        Title,
    }
}
