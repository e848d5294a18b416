/*
 * Notification kinds with explicit values. Update is 22, which is not a single bit and contains
 * the Warning (2) and Error (4) bits.
 */
namespace Selmerel.Core
{
    public enum ToastNotificationType
    {
        Success = 1,
        Warning = 2,
        Error = 4,
        Info = 8,
        Update = 22
    }
}
