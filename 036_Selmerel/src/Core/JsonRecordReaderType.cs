/*
 * JSON record reader kind; RestReader is 0 and therefore the default.
 */
namespace Selmerel.Core;

public enum JsonRecordReaderType
{
    RestReader,
    FileReader
}
