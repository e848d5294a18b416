/*
 * Test kinds: Preview, which is zero and the default, or Run.
 */
namespace Selmerel.Transfer
{
    public enum TestType
    {
        Preview,
        Run
    }
}
