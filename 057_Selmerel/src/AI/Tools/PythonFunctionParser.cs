/*
 * Parses Python source with the ast module via Python.NET and gathers FunctionDefinition results
 * for top-level def statements, starting the interpreter lazily.
 */
using Selmerel.Core.AI.Tools;
using Python.Runtime;

namespace Selmerel.AI.Tools;

public partial class PythonFunctionParser : IDisposable
{
    private bool _initialized;
    private bool _disposedValue;

    public void Initialize()
    {
        // Guard keeps repeated calls from starting the engine twice.
        if (!_initialized)
        {
            PythonEngine.Initialize();
            _initialized = true;
        }
    }

    public List<FunctionDefinition> ParseFunctions(string code)
    {
        if (!_initialized) Initialize();

        var functions = new List<FunctionDefinition>();

        // Python objects may only be used while holding the GIL; leaving the block releases it.
        using (Py.GIL())
        {
            dynamic ast = Py.Import("ast");
            dynamic inspect = Py.Import("inspect");
            dynamic types = Py.Import("typing");

            dynamic tree = ast.parse(code);

            // Only module-level statements are walked, so class methods and nested functions are
            // skipped.
            foreach (dynamic node in tree.body)
            {
                // An async def parses as AsyncFunctionDef and is not matched.
                if (node.GetPythonType().Name == "FunctionDef")
                {
                    var funcDef = ParseFunctionNode(node, ast, inspect, types);

                    if (funcDef != null) functions.Add(funcDef);
                }
            }
        }

        return functions;
    }
}
