/*
 * Two text forms for binary data; Base64, zero, is the default.
 */
namespace Selmerel.Core;

public enum BinaryDataFormat
{
    Base64,
    Hex
}
