/*
 * Tracks an expression through compiling, building and loading.
 */
namespace Selmerel.Core;

public enum ExpressionStatus
{

    NotCompiled,
    CompileError,
    CompiledSuccessfully,
    BuildError,
    Loading,
    Unknown

}
