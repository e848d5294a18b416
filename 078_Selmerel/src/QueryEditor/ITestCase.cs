/*
 * Test case identified by a number, run against a TestLogger.
 */
namespace Selmerel.QueryEditor
{
    public interface ITestCase
    {
        long TestCaseId { get; }
        void Execute(TestLogger logger);
    }
}
