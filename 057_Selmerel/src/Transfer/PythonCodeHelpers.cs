using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Python.Runtime;

namespace Selmerel.Transfer;

/// <summary>
/// Entry points for checking and running user Python either locally (server) or by forwarding to
/// the current server (client); returned error strings are empty on success.
/// </summary>
public static class PythonCodeHelpers
{
    public static bool IsClient()
    {
        return !JaldaLinContext.IsServer;
    }

    /// <summary>
    /// Blocks on the async call when a token source is given; an AggregateException made only of
    /// cancellations yields an empty string instead of throwing.
    /// </summary>
    public static string CompilePythonCode(PythonRunSettings settings,
        CancellationTokenSource? cancellationTokenSource = null)
    {
        try
        {
            if (IsClient())
            {
                if (cancellationTokenSource is null)
                {
                    return JaldaLinContext.Client.Servers.Current.VerifyPythonCode(settings);
                }

                return JaldaLinContext.Client.Servers.CurrentAsync
                    .VerifyPythonCodeAsync(settings, cancellationTokenSource).Result;
            }

            return VerifyPythonSyntax(settings);
        }
        catch (AggregateException e)
        {
            // Any non-cancellation inner exception is rethrown unchanged, so only a cancelled
            // check is silently reported as success.
            if (e.InnerExceptions.Any(ex => ex is not OperationCanceledException))
            {
                throw;
            }
        }

        // Reached only after a swallowed cancellation, so callers cannot tell a cancelled check
        // from a clean one.
        return string.Empty;
    }

    public static async Task<string> CompilePythonCodeAsync(PythonRunSettings settings,
        CancellationTokenSource? cancellationTokenSource = null)
    {
        if (IsClient())
        {
            // Without a token source the synchronous call is used even in the async path, so this
            // branch blocks the caller.
            if (cancellationTokenSource is null)
            {
                return JaldaLinContext.Client.Servers.Current.VerifyPythonCode(settings);
            }

            var response = await JaldaLinContext.Client.Servers.CurrentAsync.
                VerifyPythonCodeAsync(settings, cancellationTokenSource);
            
            return response;
        }

        return VerifyPythonSyntax(settings);
    }

    public static async Task<object> RunPythonCodeAsync(PythonRunSettings settings,
        IServerComponentHost? host = null, CancellationTokenSource? cancellationTokenSource = null)
    {
        if (IsClient())
        {
            if (cancellationTokenSource is null)
            {
                return JaldaLinContext.Client.Servers.Current.RunPythonCode(settings);
            }

            var response = await JaldaLinContext.Client.Servers.CurrentAsync.RunPythonCodeAsync(settings,
                    cancellationTokenSource);
            
            return response;
        }

        // With no host given, the instance for the current tenant is used.
        host ??= JaldaLinContext.GetInstance(TenantContext.TenantName);

        var executeResult = await ExecutePythonCode(settings, host);
        return executeResult;
    }

    public static async Task<object> ExecutePythonCode(PythonRunSettings settings, IServerComponentHost host)
    {
        // The host is cast to TransferServer unconditionally, so any other IServerComponentHost
        // throws InvalidCastException here.
        var context = (IAiJobManager)((TransferServer)host).JobManager;
        var manager = context?.ServerContext;
        PythonCodeRunner? runner = manager?.PythonEnvironmentPool?.CreateRunner(options: JaldaLinContext.PythonEnvironmentOptions);

        // A null runner, from a missing job manager or environment pool, surfaces as a
        // NullReferenceException at this call.
        dynamic result = await runner!.RunAsync(settings);

        var ret = new Dictionary<string, string>();

        // Python objects may only be touched while holding the GIL, so each conversion takes it.
        if (settings.ResolveTemplate)
        {
            using (Py.GIL())
            {
                // A resolved template result is converted to a Python dict so the loop below can
                // iterate its keys.
                result = result.to_dict();
            }
        }

        if (settings.CreateDictionary
            || settings.ResolveTemplate)
        {
            using (Py.GIL())
            {
                dynamic pyDict = result;
                // Keys and values are stringified; a null value is stored as null rather than
                // skipped.
                foreach (dynamic key in pyDict)
                {
                    ret[key.ToString()] = pyDict[key.ToString()]?.ToString();
                }

                return ret;
            }
        }

        // Without either flag the raw Python result is returned as is.
        return result;
    }

    /// <summary>
    /// Validates Python syntax using Python.NET without running the code
    /// </summary>
    /// <param name="settings">Python run settings containing the code to validate</param>
    /// <returns>Empty string if validation passes, error message if validation fails</returns>
    public static string VerifyPythonSyntax(PythonRunSettings settings)
    {
        var pythonCode = settings.BuildFullCode();
        var entryPoint = settings.EntryPoint;

        // An empty PythonDLL means Python.NET has no interpreter to load, so compiling would fail;
        // a readable message is returned instead.
        if (string.IsNullOrWhiteSpace(Runtime.PythonDLL))
        {
            return "Python syntax validation failed: Python not found on the system. Please check your path environment variable. Restart is required.";
        }

        // Calculate line offset for all prepended sections (dependencies and supporting modules)
        var lineOffset = CalculateLineOffset(settings);

        // Both compilation and the AST inspection run Python code and need the GIL for the whole
        // block.
        using (Py.GIL())
        {
            try
            {
                // Compile the Python code to check for syntax errors
                PythonEngine.Compile(pythonCode, "", RunFlagType.File);
            }
            catch (PythonException pyEx)
            {
                // Error line numbers are shifted back so they point into the user's own code, not
                // the prepended sections.
                var adjustedMessage = AdjustLineNumbers(pyEx.Message, lineOffset);
                return $"Python syntax validation failed: {adjustedMessage}";
            }
            catch (Exception ex)
            {
                var adjustedMessage = AdjustLineNumbers(ex.Message, lineOffset);
                return $"Unexpected error during syntax validation: {adjustedMessage}";
            }

            // Additional check: if entry point is specified, verify it exists
            if (string.IsNullOrEmpty(entryPoint))
            {
                return string.Empty;
            }

            try
            {
                // Inspect the parsed code (without running it) to check if the entry point is defined
                if (!IsTopLevelNameDefined(pythonCode, entryPoint))
                {
                    return $"Entry point '{entryPoint}' not found in the Python code";
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                var adjustedMessage = AdjustLineNumbers(ex.Message, lineOffset);
                return $"Failed to verify entry point: {adjustedMessage}";
            }
        }
    }

    /// <summary>
    /// Walks module-level statements, including nested bodies of if/try/for/with blocks but not
    /// function or class bodies, collecting bound names. A dotted import binds only its first
    /// segment, e.g. "import os.path" adds "os".
    /// </summary>
    private const string TopLevelNameLookupScript = """
        import ast

        def _bind(target, names):
            if isinstance(target, ast.Name):
                names.add(target.id)
            elif isinstance(target, (ast.Tuple, ast.List)):
                for element in target.elts:
                    _bind(element, names)
            elif isinstance(target, ast.Starred):
                _bind(target.value, names)

        def _collect(statements, names):
            for node in statements:
                if isinstance(node, (ast.FunctionDef, ast.AsyncFunctionDef, ast.ClassDef)):
                    names.add(node.name)
                    continue
                if isinstance(node, (ast.Import, ast.ImportFrom)):
                    for alias in node.names:
                        names.add(alias.asname or alias.name.split('.')[0])
                elif isinstance(node, ast.Assign):
                    for target in node.targets:
                        _bind(target, names)
                elif isinstance(node, (ast.AnnAssign, ast.AugAssign, ast.For, ast.AsyncFor)):
                    _bind(node.target, names)
                elif isinstance(node, (ast.With, ast.AsyncWith)):
                    for item in node.items:
                        if item.optional_vars is not None:
                            _bind(item.optional_vars, names)
                for field in ('body', 'orelse', 'finalbody'):
                    _collect(getattr(node, field, None) or [], names)
                for handler in getattr(node, 'handlers', None) or []:
                    _collect(handler.body, names)

        _defined_names = set()
        _collect(ast.parse(source_code).body, _defined_names)
        entry_point_found = entry_point in _defined_names or '*' in _defined_names
        """;

    /// <summary>
    /// Checks whether a name is bound at module level by inspecting the syntax tree, without running the code
    /// </summary>
    private static bool IsTopLevelNameDefined(string pythonCode, string name)
    {
        // The code is parsed, never executed, so module side effects do not run during
        // verification.
        using var scope = Py.CreateScope();
        scope.Set("source_code", pythonCode);
        scope.Set("entry_point", name);
        scope.Exec(TopLevelNameLookupScript);
        return scope.Get<bool>("entry_point_found");
    }

    /// <summary>
    /// Calculates the total number of lines added before user code (from dependencies and supporting modules)
    /// </summary>
    /// <param name="settings">Python run settings</param>
    /// <returns>Total number of lines added before user code</returns>
    public static int CalculateLineOffset(PythonRunSettings settings)
    {
        var offset = 0;

        // Dependencies section
        if (settings.Dependencies.Any())
        {
            foreach (var dependency in settings.Dependencies)
            {
                // Empty entries contribute no lines, so they are skipped rather than counted as
                // one.
                if (string.IsNullOrEmpty(dependency))
                {
                    continue;
                }

                // Count lines in this dependency module
                var dependencyLines = dependency.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                offset += dependencyLines.Length;
            }

            // Add one more line for the extra line after dependencies section
            offset += 1;
        }

        // if Supporting Modules are present
        if (settings.SupportingModules.Any())
        {
            foreach (var module in settings.SupportingModules)
            {
                if (string.IsNullOrEmpty(module))
                {
                    continue;
                }

                var moduleLines = module.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                offset += moduleLines.Length;
            }

            // Add one more line for the extra line after supporting modules section
            offset += 1;
        }

        return offset;
    }

    /// <summary>
    /// Adjusts line numbers in Python error messages using the calculated offset
    /// </summary>
    /// <param name="message">The error message to adjust</param>
    /// <param name="lineOffset">Total number of lines to subtract</param>
    /// <returns>The adjusted error message</returns>
    private static string AdjustLineNumbers(string message, int lineOffset)
    {
        // With no offset the message is returned untouched, including its original "Line"
        // capitalisation.
        if (lineOffset <= 0)
        {
            return message;
        }

        // Adjust line numbers by subtracting the total line offset
        return Regex.Replace(message,
            @"\b(?:line|Line)\s+(\d+)\b",
            match =>
            {
                if (int.TryParse(match.Groups[1].Value, out int lineNumber))
                {
                    // Clamped to 1 so errors inside prepended code never report line 0 or negative
                    // lines. Example: line 4 with offset 6 reports line 1.
                    var adjustedLine = Math.Max(1, lineNumber - lineOffset);
                    // The replacement always uses lowercase "line", even when the match was
                    // "Line".
                    return $"line {adjustedLine}";
                }

                return match.Value;
            });
    }

    /// <summary>
    /// Formats Python error messages to be more user-friendly
    /// </summary>
    public static string FormatPythonErrorMessage(string message, int lineOffset = 0)
    {
        // If line offset is provided, adjust line numbers
        if (lineOffset > 0)
        {
            message = AdjustLineNumbers(message, lineOffset);
        }

        // Rewrite "positional argument(s)" messages with adjusted counts
        message = Regex.Replace(message,
            @"takes\s+(\d+)\s+positional\s+argument(?:s)?\s+but\s+(\d+)\s+were\s+given",
            match =>
            {
                if (int.TryParse(match.Groups[1].Value, out int expected) &&
                    int.TryParse(match.Groups[2].Value, out int actual))
                {
                    // Subtract 1 from both counts to leave out the implicit first argument
                    var adjustedExpected = Math.Max(0, expected - 1);
                    var adjustedActual = Math.Max(0, actual - 1);
                    return $"takes {adjustedExpected} positional argument(s) but {adjustedActual} were given";
                }

                return match.Value;
            },
            RegexOptions.IgnoreCase);

        return message;
    }
}
