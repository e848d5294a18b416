// Stand-in for the Dynamics CRM SDK's ErrorCodes helper class, which no registry serves. The SDK's table of
// error messages is not in this tree, so a code has no message of its own here; the import log's own error
// description (ImportRecordResultInfo.ErrorInfo) carries the server's text.
namespace CrmSdk
{
    public static class ErrorCodes
    {
        public static string GetErrorMessage(int errorCode) => string.Empty;
    }
}
