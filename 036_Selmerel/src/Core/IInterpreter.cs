/*
 * Adds compile-time services to the runtime interpreter: reset, compile an expression, return its
 * compile error as text, and infer its return type.
 */
namespace Selmerel.Core;

public interface IInterpreter : IRuntimeInterpreter
{
  void Reset();

  void Compile(string expression, bool isInterpolated = false);
  string GetCompileError(string expr, bool isInterpolated = false);

  Type GetReturnType(string expression);
}
