/*
 * Validates a string of Python source in stages inside an embedded interpreter. The stages are a
 * syntax parse with ast, an import scan against forbidden module prefixes, an inspect-based
 * signature check of a named function, a pylint run reported as JSON, and a real call with mock
 * arguments. ValidateCode runs the stages under the GIL, and each stage appends to the shared
 * error and warning lists. Those lists are cleared at the start of every call and copied into the
 * returned ValidationResult. A per-instance temp directory holds the pylint config and the code
 * file pylint reads, and explicit disposal deletes it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Python.Runtime;

namespace Selmerel.Transfer.AiAgent;

public sealed class PythonCodeValidator : DisposableBase
{
  private readonly ValidationOptions _options;
  private readonly string _tempDir;
  private readonly string _pylintConfigPath;
  /// <summary>
  /// Both lists are reused across calls, so calls on one instance share them; any entry in _errors
  /// makes the result invalid, while warnings never do.
  /// </summary>
  private readonly List<string> _errors;
  private readonly List<string> _warnings;

  public PythonCodeValidator(ValidationOptions? options = null)
  {
    _options = options ?? ValidationOptions.Default;
    // The GUID suffix gives each instance its own directory, so separate instances never write the
    // same code.py or .pylintrc.
    _tempDir = Path.Combine(Path.GetTempPath(), $"pyvalidator_{Guid.NewGuid()}");
    _errors = new List<string>();
    _warnings = new List<string>();

    Directory.CreateDirectory(_tempDir);

    // The config is written only when style checking is on; otherwise _pylintConfigPath stays
    // null, and ValidateStyle, which runs only when Style is set, never reads it.
    if (_options.Style != null)
    {
      _pylintConfigPath = Path.Combine(_tempDir, ".pylintrc");
      File.WriteAllText(_pylintConfigPath, BuildPylintConfig());
    }
  }

  protected override void Dispose(bool disposing)
  {
    // When reached from a finalizer nothing happens; the directory is removed only on an explicit
    // Dispose.
    if (!disposing)
    {
      return;
    }

    if (Directory.Exists(_tempDir))
    {
      try
      {
        // The recursive delete removes the config and code.py; an IOException is swallowed so
        // disposal does not throw, and the finally block still runs base.Dispose.
        Directory.Delete(_tempDir, true);
        return;
      }
      catch (IOException)
      {
        // Ignore cleanup errors
      }
      finally
      {
        base.Dispose(disposing);
      }
    }
  }

  private string BuildPylintConfig()
  {
    // A custom config replaces the generated one entirely, so DisabledRules and MaxLineLength are
    // then ignored.
    if (_options.Style?.CustomPylintConfig != null)
    {
      return _options.Style.CustomPylintConfig;
    }

    // Example: DisabledRules {C0114, C0116} with no MaxLineLength gives "disable=C0114,C0116" and
    // "max-line-length=120"; an empty set yields "disable=" with nothing after it.
    return $"""

            [MESSAGES CONTROL]
            disable={string.Join(',', _options.Style?.DisabledRules ?? new HashSet<string>())}

            [FORMAT]
            max-line-length={_options.Style?.MaxLineLength ?? 120}

            """;
  }

  public ValidationResult ValidateCode(string pythonCode)
  {
    ArgumentException.ThrowIfNullOrEmpty(pythonCode);

    _errors.Clear();
    _warnings.Clear();

    // The interpreter starts on the first validation and stays running; every Python call below
    // requires the GIL taken on the next line.
    if (!PythonEngine.IsInitialized)
    {
      PythonEngine.Initialize();
    }

    using (Py.GIL())
    {
      try
      {
        // Later stages parse or execute the code, so a syntax failure ends validation with only
        // the syntax error.
        if (!CheckSyntax(pythonCode))
        {
          return CreateResult();
        }

        var importsAllowed = true;
        if (_options.Security != null)
        {
          // Comparing the error count before and after tells whether the scan found forbidden
          // imports; if so, the signature and runtime stages, which execute the code and would
          // perform those imports, are skipped, while pylint still runs.
          var errorCount = _errors.Count;
          ValidateSecurity(pythonCode);
          importsAllowed = _errors.Count == errorCount;
        }

        if (importsAllowed && _options.MethodSignature != null)
        {
          ValidateMethodSignature(pythonCode);
        }

        if (_options.Style != null)
        {
          ValidateStyle(pythonCode);
        }

        if (importsAllowed && _options.ValidateRuntime)
        {
          ValidateRuntime(pythonCode);
        }
      }
      catch (Exception ex) when (ex is not PythonException)
      {
        // PythonExceptions are excluded by the filter, so any not handled inside a stage leave
        // ValidateCode instead of becoming an entry.
        _errors.Add("Unexpected error during validation: " + ex.Message);
      }

      return CreateResult();
    }
  }

  private ValidationResult CreateResult()
  {
    // The result is valid exactly when no errors were recorded; the arrays are snapshots, so the
    // next Clear does not alter a returned result.
    return new ValidationResult(
      _errors.Count == 0,
      _errors.ToArray(),
      _warnings.ToArray()
    );
  }

  private bool CheckSyntax(string pythonCode)
  {
    try
    {
      dynamic ast = Py.Import("ast");
      using (ast)
      {
        // ast.parse only builds a tree and executes nothing; the exception message becomes the
        // error text.
        ast.parse(pythonCode);
        return true;
      }
    }
    catch (PythonException ex)
    {
      _errors.Add("Syntax error: " + ex.Message);
      return false;
    }
  }

  private void ValidateMethodSignature(string pythonCode)
  {
    var methodOptions = _options.MethodSignature;

    try
    {
      // A fresh scope per call keeps definitions from earlier validations out of this one.
      dynamic scope = Py.CreateScope();
      using (scope)
      {
        // The helper is defined before the user code runs, so user code defining
        // validate_signature would replace it.
        scope.Exec(
          """

          import inspect
          import typing

          def validate_signature(func):
              sig = inspect.signature(func)
              params = list(sig.parameters.values())
              return {
                  'param_count': len(params),
                  'param_names': [p.name for p in params],
                  'param_types': [str(p.annotation) for p in params],
                  'return_type': str(sig.return_annotation),
                  'has_type_hints': all(p.annotation != inspect.Parameter.empty for p in params)
              }

          """);
        // Executing the code runs all its top-level statements, which defines the function looked
        // up next.
        scope.Exec(pythonCode);

        dynamic method = scope.Get(methodOptions!.MethodName);
        if (method == null)
        {
          _errors.Add("Method '" + methodOptions.MethodName + "' not found");
          return;
        }

        dynamic signature = scope.validate_signature(method);

        // A count mismatch returns early because the index-by-index comparisons below assume equal
        // lengths.
        if (signature["param_count"] != methodOptions.Parameters.Count)
        {
          _errors.Add($"Method must have exactly {methodOptions.Parameters.Count} parameter(s)");
          return;
        }

        for (var i = 0; i < methodOptions.Parameters.Count; i++)
        {
          var param = methodOptions.Parameters[i];

          if (methodOptions.EnforceParameterNames && param.ExpectedName != null
                                                  && signature["param_names"][i] != param.ExpectedName)
          {
            _errors.Add($"Parameter {i + 1} must be named '{param.ExpectedName}'");
          }

          // The type check is a substring match on str(annotation): an int annotation gives
          // "<class 'int'>", which contains "int", while a missing annotation gives "<class
          // 'inspect._empty'>".
          if (!signature["param_types"][i].Contains(param.ExpectedType))
          {
            _errors.Add($"Parameter {i + 1} must be of type {param.ExpectedType}");
          }
        }

        if (!signature["return_type"].Contains(methodOptions.ReturnType))
        {
          _errors.Add("Return type must be " + methodOptions.ReturnType);
        }

        // Missing type hints only produce a warning, never an error.
        if (methodOptions.RequireTypeHints && !signature["has_type_hints"])
        {
          _warnings.Add("All parameters should have type hints");
        }
      }
    }
    catch (PythonException ex)
    {
      _errors.Add("Signature validation error: " + ex.Message);
    }
  }

  private void ValidateStyle(string pythonCode)
  {
    try
    {
      // Each call overwrites the same file name in the instance directory.
      var tempFile = Path.Combine(_tempDir, "code.py");
      File.WriteAllText(tempFile, pythonCode);

      dynamic lint = Py.Import("pylint.lint");
      using (lint)
      {
        dynamic reporters = Py.Import("pylint.reporters");
        using (reporters)
        {
          var args = new[]
          {
            tempFile,
            $"--rcfile={_pylintConfigPath}",
            "--score=n",
            "--output-format=json"
          };

          using var reporter = new StringWriter();
          // The JSON reporter writes into the .NET StringWriter, and exit: false stops pylint from
          // calling sys.exit after the run.
          dynamic jsonReporter = reporters.JSONReporter(reporter);

          lint.Run(args, reporter: jsonReporter, exit: false);

          var output = reporter.ToString();
          var messages = JsonSerializer.Deserialize<List<PylintMessage>>(output);

          foreach (var msg in messages ?? new List<PylintMessage>())
          {
            var fullMessage = $"Line {msg.Line}: {msg.Message} ({msg.MessageId})";

            // Only error and fatal messages count as errors; all other pylint types become
            // warnings.
            if (msg.Type is "error" or "fatal")
            {
              _errors.Add(fullMessage);
            }
            else
            {
              _warnings.Add(fullMessage);
            }
          }
        }
      }
    }
    catch (PythonException ex)
    {
      // A failing pylint run is only a warning, so it cannot make the result invalid.
      _warnings.Add("Style check failed: " + ex.Message);
    }
  }

  private void ValidateSecurity(string pythonCode)
  {
    var securityOptions = _options.Security;

    void CheckForbiddenModule(string module)
    {
      // The comparison is by prefix, so a forbidden "os" also matches "os.path" and any other name
      // beginning with those letters.
      if (securityOptions!.ForbiddenModules.Any(m => module.StartsWith(m)))
      {
        _errors.Add("Forbidden import: " + module);
      }
    }

    dynamic ast = Py.Import("ast");
    using (ast)
    {
      try
      {
        dynamic builtins = Py.Import("builtins");
        // ast.walk visits every node, so imports nested in functions or conditionals are found
        // too, and nothing is executed.
        foreach (dynamic node in ast.walk(ast.parse(pythonCode)))
        {
          bool isImportFrom = (bool)builtins.isinstance(node, ast.ImportFrom);
          if (isImportFrom || (bool)builtins.isinstance(node, ast.Import))
          {
            // Relative imports such as "from . import x" have no module; for "from os import
            // path", both "os" and "path" are checked.
            if (isImportFrom && !node.module.IsNone())
            {
              string fromModule = node.module.ToString();
              CheckForbiddenModule(fromModule);
            }
            foreach (dynamic name in node.names)
            {
              string moduleName = name.name.ToString();
              CheckForbiddenModule(moduleName);
            }
          }
        }
      }
      catch (PythonException ex)
      {
        _errors.Add("Security check failed: " + ex.Message);
      }
    }
  }

  private void ValidateRuntime(string pythonCode)
  {
    try
    {
      dynamic scope = Py.CreateScope();
      using (scope)
      {
        // Setup code runs first in the same scope, so mock expressions and the return type name
        // can refer to what it defines.
        if (_options.MethodSignature?.SetupCode != null)
        {
          scope.Exec(_options.MethodSignature.SetupCode);
        }

        scope.Exec(pythonCode);

        var options = _options.MethodSignature;
        dynamic? method = scope.Get(options!.MethodName);

        try
        {
          var args = new PyList();
          foreach (var param in options.Parameters)
          {
            // Mock values are Python expressions evaluated in the scope, so "[1, 2]" passes a
            // list; a null mock passes None.
            args.Append(param.MockValue == null
              ? Runtime.None
              : (PyObject)scope.Eval(param.MockValue));
          }

          dynamic? result = ((PyObject)method).Invoke(PyTuple.AsTuple(args));

          dynamic builtins = Py.Import("builtins");
          // Here the return type is evaluated as an expression and must name a type reachable in
          // the scope, unlike the substring match in the signature stage.
          if (!(bool)builtins.isinstance(result, scope.Eval(options.ReturnType)))
          {
            _errors.Add("Runtime error: " +
                        "Function returned value of incorrect type. Expected " + options.ReturnType);
          }
        }
        catch (PythonException ex)
        {
          // This inner catch reports failures of the call itself, while setup or exec failures
          // reach the outer handler.
          _errors.Add("Runtime error: " +
                      "Function execution failed: " + ex.Message);
        }
      }
    }
    catch (PythonException ex)
    {
      _errors.Add("Runtime validation failed: " + ex.Message);
    }
  }

  /// <summary>
  /// Only these four fields of each pylint JSON entry are mapped; the deserializer ignores the
  /// rest.
  /// </summary>
  private record PylintMessage
  (
    [property: JsonPropertyName("type")] string Type,
    [property: JsonPropertyName("message-id")] string MessageId,
    [property: JsonPropertyName("line")] int Line,
    [property: JsonPropertyName("message")] string Message
  );
}
