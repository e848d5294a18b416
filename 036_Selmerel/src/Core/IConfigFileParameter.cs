/*
 * A named configuration-file parameter with a read-write string value.
 */
namespace Selmerel.Core
{
    public interface IConfigFileParameter : INamed
    {
        string Value { get; set; }
    }
}
