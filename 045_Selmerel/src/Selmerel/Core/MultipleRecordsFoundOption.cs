/*
 * Choices for handling a lookup that matches more than one record.
 */
namespace Selmerel.Core
{
    public enum MultipleRecordsFoundOption
    {
        ReturnFirst,
        ReturnLast,
        ReturnAll,
        ReportError,
        Error,
        ReturnError
    }
}
