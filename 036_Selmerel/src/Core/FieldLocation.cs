/*
 * Says whether a field is read from the message body or header.
 */
namespace Selmerel.Core;

public enum FieldLocation
{
    Body,
    Header,

}
