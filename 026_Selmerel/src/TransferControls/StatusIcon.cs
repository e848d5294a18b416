/*
 * Status icon choice between error and warning; Error is the zero default.
 */
namespace Selmerel.TransferControls
{
    public enum StatusIcon
    {
        Error,
        Warning
    }
}
