/*
 * The two test operation kinds: Baseline and Regression.
 */
namespace Selmerel.DataTransfer;

public enum TestOperation
{
    Baseline,
    Regression
}
