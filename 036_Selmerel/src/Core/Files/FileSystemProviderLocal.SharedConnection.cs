/*
 * A local file-system connection whose connection test does nothing and never fails.
 */
namespace Selmerel.Core.Files;

public class FSConnectionLocal : FSConnectionBase
{
    internal FSConnectionLocal(FtpConnectInfo info) : base(info) { }
    public override void TestConnection() { }
}
