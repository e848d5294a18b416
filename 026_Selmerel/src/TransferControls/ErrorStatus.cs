/*
 * Two-state error flag used by shapes and links; InError is the zero default.
 */
namespace Selmerel.TransferControls
{
    public enum ErrorStatus
    {
        InError,
        NoError
    }
}
