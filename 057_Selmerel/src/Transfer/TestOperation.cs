/*
 * Test operations: Baseline, the default, or Regression.
 */
namespace Selmerel.Transfer
{
    public enum TestOperation
    {
        Baseline,
        Regression
    }
}
