/*
 * Declares a single TestConnection action that takes no arguments and returns nothing.
 */
namespace Selmerel.WindowsControls
{
    public interface INoSqlControl
    {
        void TestConnection();
    }
}
