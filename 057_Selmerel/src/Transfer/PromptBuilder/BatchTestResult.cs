/*
 * Holds an identifier and a two-level dictionary keyed by strings, whose innermost values are
 * lists of TestResult; the dictionary starts empty.
 */
namespace Selmerel.Transfer.PromptBuilder;

public record BatchTestResult
{
    private readonly Guid _id;
    private readonly Dictionary<string, Dictionary<string, List<TestResult>>> _results = new();

    public Guid Id { get => _id; init => _id = value; }

    public Dictionary<string, Dictionary<string, List<TestResult>>> Results { get => _results; init => _results = value; }
}
