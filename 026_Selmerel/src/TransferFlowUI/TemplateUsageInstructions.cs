using System.Collections.Generic;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Service for retrieving hardcoded template usage instructions.
/// Instructions are defined directly in C# for immediate runtime access.
/// </summary>
public static class TemplateUsageInstructions
{
    /// <summary>
    /// Private copy of the shared instruction table, taken once so lookups go through this class
    /// rather than the public mutable dictionary.
    /// </summary>
    private static readonly Dictionary<string, string> _instructions;

    static TemplateUsageInstructions()
    {
        _instructions = new Dictionary<string, string>(HardcodedTemplateInstructions.Instructions);
    }

    public static string GetInstructions(string templateName)
    {
        // Returns null, not an empty string, for a template with no instructions; a null name
        // makes TryGetValue throw.
        return _instructions.TryGetValue(templateName, out var instructions)
            ? instructions
            : null;
    }
}
