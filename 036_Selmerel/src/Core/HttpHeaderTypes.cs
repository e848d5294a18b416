/*
 * Header flags; XmlFormat|Compressed equals 5, combining format and compression.
 */
using System;

namespace Selmerel.Core
{[Flags]
public enum HttpHeaderTypes
{
    None = 0,
    XmlFormat = 1,
    JsonFormat = 2,  
    Compressed = 4
}}
