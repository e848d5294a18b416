#pragma warning disable CS1591

namespace Selmerel.DataTransfer
{
    public partial class FtpListControlWPF
    {
    }
}
