using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Validation options for method signature validation in user-provided functions.
/// </summary>
public sealed record ValidationOptions
{
    /// <summary>
    /// Defines the expected method signature validation rules for build_message.
    /// </summary>
    public required MethodSignatureOptions MethodSignature { get; init; }

    /// <summary>
    /// Options for validating code style.
    /// </summary>
    public StyleOptions Style { get; init; } = new();

    /// <summary>
    /// Options for validating the security of user-provided code.
    /// </summary>
    public SecurityOptions Security { get; init; } = new();

    /// <summary>
    /// Flag to enable runtime validation of user-provided code by executing it in a sandbox (optional, more expensive).
    /// </summary>
    public bool ValidateRuntime { get; init; } = true;

    /// <summary>
    /// Gets the default validation options.
    /// </summary>
    public static ValidationOptions Default => new()
    {
        MethodSignature = new MethodSignatureOptions
        {
            MethodName = "build_message",
            Parameters =
            [
                new ParameterSpec
                {
                    // ExpectedName only has to match when EnforceParameterNames is true, and the
                    // Default preset sets it to false, so by default any name passes here. The
                    // "context" value still documents the intended name, and setting the flag to
                    // true makes it binding without further edits. MockValue is built from
                    // nameof(AiAgentContext), giving "AiAgentContext()". That expression only
                    // resolves because SetupCode below defines a Python class with that exact
                    // name, so renaming the C# type changes both the expected type hint and the
                    // mock call and requires the stub class to be renamed to match. Otherwise the
                    // runtime trial fails with a NameError before build_message runs. The stub
                    // sets only test_property, so generated code that reads any other attribute of
                    // the context will still fail during the trial run. Default returns a new
                    // instance on every access, so callers can safely derive variants with a
                    // with-expression without affecting each other.
                    ExpectedName = "context",
                    ExpectedType = nameof(AiAgentContext),
                    MockValue = $"{nameof(AiAgentContext)}()",
                },
            ],
            ReturnType = "str",

            // Parameter names are not enforced by default.
            EnforceParameterNames = false,

            // Minimal class stubs so the mock call can resolve names the agent
            // may reference in generated code.
            SetupCode = """

                class AiAgentContext:
                    def __init__(self):
                        self.test_property = 'test'
                """,
        },

        Style = new StyleOptions(),
        Security = new SecurityOptions(),
        ValidateRuntime = true,
    };

    /// <summary>
    /// Defines the validation options for method signatures.
    /// </summary>
    public sealed record MethodSignatureOptions
    {
        /// <summary>
        /// Gets the expected method name.
        /// </summary>
        public required string MethodName { get; init; }

        /// <summary>
        /// Gets the expected parameter specifications.
        /// </summary>
        public required IReadOnlyList<ParameterSpec> Parameters { get; init; }

        /// <summary>
        /// Gets the expected return type.
        /// </summary>
        public required string ReturnType { get; init; }

        /// <summary>
        /// Flag indicating whether parameter names must match exactly.
        /// </summary>
        public bool EnforceParameterNames { get; init; } = false;

        /// <summary>
        /// Flag indicating whether type hints are required.
        /// </summary>
        public bool RequireTypeHints { get; init; } = true;

        /// <summary>
        /// Setup code to inject before the target method.
        /// Use this to define mock/stub versions of referenced types
        /// that the user's code might reference.
        /// </summary>
        /// <remarks>
        /// The LLM markdown output may omit type definitions for referenced classes.
        /// Providing basic stub implementations ensures that
        /// the validation can proceed without NameError exceptions.
        /// </remarks>
        public string? SetupCode { get; init; }
    }

    /// <summary>
    /// Defines a validation rule that parameter must satisfy.
    /// </summary>
    public sealed record ParameterSpec
    {
        /// <summary>
        /// Gets the expected parameter name (must match exactly if MethodSignatureOptions.EnforceParameterNames is true).
        /// </summary>
        public string? ExpectedName { get; init; }

        /// <summary>
        /// Gets the expected type hint (e.g., "dict", "Context", "Any").
        /// </summary>
        public required string ExpectedType { get; init; }

        /// <summary>
        /// Gets the mock value to inject (for runtime testing).
        /// </summary>
        /// <example>
        /// For dict parameter: <code>{"amount": "100.00", "currency": "USD"}</code>
        /// For Context parameter: <code>Context()</code>
        /// </example>
        public string? MockValue { get; init; }
    }

    /// <summary>
    /// Validation options for code style, which is used to ensure clean code and consistency.
    /// </summary>
    public sealed record StyleOptions
    {
        /// <summary>
        /// Maximum line length. Pylint uses 100 chars by default.
        /// </summary>
        public int MaxLineLength { get; init; } = 120;

        /// <summary>
        /// Gets the pylint rules to disable for user code (e.g., C0111 for missing docstrings).
        /// </summary>
        public IReadOnlySet<string> DisabledRules { get; init; } = new HashSet<string>
        {
            "C0111", // missing-docstring
            "C0103", // invalid-name
        };

        /// <summary>
        /// Gets the pylintrc configuration to use for validation.
        /// If null, pylint will use its default configuration.
        /// </summary>
        public string? CustomPylintConfig { get; init; }
    }

    /// <summary>
    /// Validation options for security, which is used to ensure that code does not contain disallowed operations or functions.
    /// </summary>
    public sealed record SecurityOptions
    {
        /// <summary>
        /// Gets the set of disallowed modules (no dangerous imports).
        /// </summary>
        public IReadOnlySet<string> ForbiddenModules { get; init; } = new HashSet<string>
        {
            "os", "subprocess", "sys", "shutil"
        };

        /// <summary>
        /// Gets a value indicating whether to allow built-in functions (e.g., print, len) or to block them.
        /// </summary>
        public bool AllowBuiltins { get; init; } = true;
    }
}
