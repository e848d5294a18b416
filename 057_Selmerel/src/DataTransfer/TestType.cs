/*
 * The two test kinds: Preview and Run.
 */
namespace Selmerel.DataTransfer;

public enum TestType
{
    Preview,
    Run
}
