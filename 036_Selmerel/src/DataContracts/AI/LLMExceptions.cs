/*
 * Exception types for LLM providers. All of them derive from LLMException, so callers can catch
 * them together; subtypes carry the unsupported LLMFeature or an optional retry delay for rate
 * limits.
 */
namespace Selmerel.DataContracts.AI;

using System;

public class LLMException : Exception
{
    public LLMException() { }
    public LLMException(string message) : base(message) { }
    public LLMException(string message, Exception innerException) : base(message, innerException) { }
}

public class LLMUnsupportedFeatureException : LLMException
{
    public LLMFeature Feature { get; }
    public LLMUnsupportedFeatureException(LLMFeature feature)
        : base($"The feature '{feature}' is not supported by this LLM provider.")
    {
        Feature = feature;
    }
}

public class LLMAuthenticationException : LLMException
{
    public LLMAuthenticationException(string message) : base(message) { }
}

public class LLMRateLimitException : LLMException
{
    /// <summary>
    /// Null when no retry delay was supplied.
    /// </summary>
    public int? RetryAfterSeconds { get; }
    public LLMRateLimitException(string message, int? retryAfterSeconds = null)
        : base(message)
    {
        RetryAfterSeconds = retryAfterSeconds;
    }
}
