namespace Selmerel.Core
{
    /// <summary>
    /// Decides what a lookup returns when several records match.
    /// </summary>
    public enum MultipleRecordsFoundOption
    {
        ReturnFirst,
        ReturnLast,
        ReturnAll,
        ThrowException,
        ReportError,
        Concatenate,
        Error,
        ReturnError
    }
}
