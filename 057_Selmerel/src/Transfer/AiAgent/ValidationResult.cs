using System.Collections.Generic;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Represents the outcome of validating builder code, including success status and any encountered issues.
/// </summary>
/// <param name="IsValid">Indicates whether the code passed validation checks without errors.</param>
/// <param name="Errors">A collection of critical issues that caused validation failure; empty if valid or minor issues only.</param>
/// <param name="Warnings">A collection of non-blocking concerns or informational messages; does not invalidate the code but may guide improvements.</param>
public sealed record ValidationResult(
    bool IsValid,
    IReadOnlyList<string> Errors,
    IReadOnlyList<string> Warnings);
