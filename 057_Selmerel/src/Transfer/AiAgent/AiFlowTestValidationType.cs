namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Defines how an AI flow test result is validated against its baseline.
    /// </summary>
    public enum AiFlowTestValidationType
    {
        /// <summary>No validation performed during this run.</summary>
        None,
        /// <summary>Vector cosine similarity against OutputBaseline.</summary>
        CosineSimilarity,
        /// <summary>Gemma3:1b evaluates intent match against Intent field.</summary>
        Intent,
        /// <summary>Text exactly matches OutputBaseline.</summary>
        ExactMatch,
        /// <summary>Output contains OutputBaseline as a case-insensitive substring.</summary>
        Contains,
        /// <summary>DataFlow expression evaluates to true.</summary>
        Expression,
        /// <summary>Output matches a .NET regex pattern.</summary>
        Regex,
        /// <summary>Output conforms to a JSON Schema.</summary>
        JsonSchema,
        /// <summary>Extracted numeric value falls within a specified range.</summary>
        Range,
        /// <summary>Python script returns true/false.</summary>
        PythonScript
    }
}
