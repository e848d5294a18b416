/*
 * Records one scored outcome: identifiers, names, six double metric scores, a weighted score,
 * feedback, timing, token count, creation time and three flags. Id, RequestId, Feedback and
 * CreatedAt can only be set at initialization. Scores, names, timing, token count and flags stay
 * settable afterwards.
 */
namespace Selmerel.Transfer.PromptBuilder;

public record EvaluationResult
{
    private readonly Guid _id;
    private readonly Guid _requestId;
    private string? _versionName;
    private string? _llmName;
    private double _consineSimilarity;
    private double _relevance;
    private double _factualAccuracy;
    private double _completeness;
    private double _coherence;
    private double _hallucinationFree;
    private double _weightedScore;
    private readonly string _feedback = string.Empty;
    private TimeSpan _elapsedTime;
    private int _outputTokens;
    private readonly DateTime _createdAt;
    private bool _hasLeastCost;
    private bool _hasMostAccuracy;
    private bool _takesLeastTime;

    /// <summary>
    /// Id gets a fresh Guid here; object initializers run after the constructor, so an initializer
    /// that sets Id overrides this value.
    /// </summary>
    public EvaluationResult()
    {
        Id = Guid.NewGuid();
    }

    public Guid Id { get => _id; init => _id = value; }

    public Guid RequestId { get => _requestId; init => _requestId = value; }

    public string? VersionName { get => _versionName; set => _versionName = value; }

    public string? LlmName { get => _llmName; set => _llmName = value; }

    public double ConsineSimilarity { get => _consineSimilarity; set => _consineSimilarity = value; }

    public double Relevance { get => _relevance; set => _relevance = value; }

    public double FactualAccuracy { get => _factualAccuracy; set => _factualAccuracy = value; }

    public double Completeness { get => _completeness; set => _completeness = value; }

    public double Coherence { get => _coherence; set => _coherence = value; }

    public double HallucinationFree { get => _hallucinationFree; set => _hallucinationFree = value; }

    /// <summary>
    /// Stored as its own settable value; nothing in this type derives it from the six scores, so
    /// whoever fills them must keep it in step.
    /// </summary>
    public double WeightedScore { get => _weightedScore; set => _weightedScore = value; }

    public string Feedback { get => _feedback; init => _feedback = value; }

    public TimeSpan ElapsedTime { get => _elapsedTime; set => _elapsedTime = value; }

    public int OutputTokens { get => _outputTokens; set => _outputTokens = value; }

    /// <summary>
    /// Nothing assigns this in the constructor, so it keeps default(DateTime) unless an initializer
    /// supplies it.
    /// </summary>
    public DateTime CreatedAt { get => _createdAt; init => _createdAt = value; }

    public bool HasLeastCost { get => _hasLeastCost; set => _hasLeastCost = value; }

    public bool HasMostAccuracy { get => _hasMostAccuracy; set => _hasMostAccuracy = value; }

    public bool TakesLeastTime { get => _takesLeastTime; set => _takesLeastTime = value; }
}
