/*
 * Keeps a per-user persona (demographics, personality and communication style) cached in memory,
 * backed by a memory service, and rewrites it from chat messages through language-model
 * completions. A single tracker is obtained through GetInstance, which wires the host, memory
 * service and cache. Reads go through the cache and fall back to the memory service. Updates run
 * three extraction prompts over the user-authored messages, apply any non-empty answers to the
 * cached persona object, then persist it. GetFormattedPersonaAsync turns the stored persona into a
 * tagged text block.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using Polly;

using System.Linq;
using System.Text.Json;

namespace Selmerel.DataTransfer.MemoryManagement;

/// <summary>
/// An incremental user persona tracker that maintains and updates persona information
/// in real-time as conversations occur, without requiring external scheduling.
/// </summary>
public class UserPersonaTracker : IUserPersonaTracker, IDisposable
{
    /// <summary>
    /// Stays null until GetInstance configures the tracker; every public method except Dispose
    /// relies on it.
    /// </summary>
    private SlidingWindowCache<string, UserPersona> _userPersonas = null!;
    private IServerComponentHost _host = null!;
    private IMemoryService _memoryService = null!;
    private bool _disposed;

    /// <summary>
    /// Private so the only instance is the one built by the lazy field.
    /// </summary>
    private UserPersonaTracker() { }

    /// <summary>
    /// Lazy runs the factory once, even under concurrent first access, with its default
    /// thread-safety mode.
    /// </summary>
    private static readonly Lazy<UserPersonaTracker> _instance = new(() => new UserPersonaTracker());

    public static UserPersonaTracker Instance => _instance.Value;
    public static UserPersonaTracker GetInstance(IServerComponentHost host, IMemoryService memoryService)
    {
        // Configuration happens only while the lazy value does not yet exist; once it does, the
        // arguments passed here are ignored.
        if (_instance.IsValueCreated) return _instance.Value;
        
        var tracker = _instance.Value;

        tracker._host = host;
        tracker._memoryService = memoryService;

        // The cache is built with a two-hour and a thirty-minute time span.
        tracker._userPersonas = new SlidingWindowCache<string, UserPersona>(TimeSpan.FromHours(2), TimeSpan.FromMinutes(30));
        
        return tracker;
    }

    public async Task<UserPersona?> GetUserPersonaAsync(string userId)
    {
        // On a cache miss the memory service is consulted; a null result is not cached, so later
        // calls for that user ask the service again.
        if (!_userPersonas.TryGet(userId, out var persona))
        {
            persona = await _memoryService.GetUserPersonaAsync(userId);
            
            if (persona is not null)
            {
                _userPersonas.Set(userId, persona);
            }
        }
        return persona;
    }
    
    public async Task<string> GetFormattedPersonaAsync(string userId)
    {
        // A missing persona yields an empty string rather than an empty tagged block.
        if (await GetUserPersonaAsync(userId) is not { } persona)
        {
            return string.Empty;
        }
    
        var personaSections = new List<string>();

        if (!string.IsNullOrWhiteSpace(persona.Demographics))
        {
            personaSections.Add($"Demographics:\n{persona.Demographics}");
        }

        if (!string.IsNullOrWhiteSpace(persona.PersonalityTraits))
        {
            personaSections.Add($"Personality:\n{persona.PersonalityTraits}");
        }

        if (!string.IsNullOrWhiteSpace(persona.CommunicationStyle))
        {
            personaSections.Add($"Communication Style:\n{persona.CommunicationStyle}");
        }

        // If all three sections are blank, nothing is emitted, so the caller never gets empty
        // tags.
        if (personaSections.Count == 0)
        {
            return string.Empty;
        }

        // Example: with only Demographics "Role: Tester", the result is "\r\n<USER
        // PERSONA>\r\nDemographics:\nRole: Tester\r\n</USER PERSONA>\r\n"; several sections are
        // separated by a blank line.
        return $"\r\n<USER PERSONA>\r\n{string.Join("\n\n", personaSections)}\r\n</USER PERSONA>\r\n";
    }
    
    public async Task<bool> UpdatePersonaAsync(string userId, IEnumerable<AChatMessage> messages)
    {
        if (!_userPersonas.TryGet(userId, out var persona))
        {
            persona = await _memoryService.GetUserPersonaAsync(userId);
            // A user with no stored persona gets a fresh one, which is cached before extraction so
            // the cache holds the same object that is then modified.
            persona ??= new UserPersona { UserId = userId };
           
            _userPersonas.Set(userId, persona);
        }
        
        await ExtractAndUpdatePersonaAsync(persona, messages);
        
        // An empty Id marks a persona not yet stored, so it is inserted; any other Id is updated
        // in place.
        if (persona.Id == Guid.Empty)
        {
            await _memoryService.StoreUserPersonaAsync(persona);
        }
        else
        {
            await _memoryService.UpdateUserPersonaAsync(persona);
        }
        
        // The result is true whenever the method completes; failures surface as exceptions from
        // the awaited calls.
        return true;
    }

    /// <summary>
    /// Extracts persona information from new messages and updates the persona details
    /// </summary>
    private async Task ExtractAndUpdatePersonaAsync(UserPersona persona, IEnumerable<AChatMessage> messages)
    {
        var registry = new LlmClientRegistry(new CancellationTokenSource(), false);
        var llmClient = registry.GenerationClient;
       
        // Only messages whose role is "user", compared case-insensitively, feed the prompts; other
        // roles are dropped.
        var userMessages = messages.Where(m => m.Role.Equals("user", StringComparison.OrdinalIgnoreCase));

        var messageContext = string.Join("\n", userMessages.Select(m => m.Content));
        
        // Each extractor gets the current value as context; a null or empty answer leaves the
        // existing field untouched instead of clearing it.
        if (await ExtractDemographicsAsync(messageContext, persona.Demographics ?? string.Empty) is var demographics && !string.IsNullOrEmpty(demographics))
        {
            persona.Demographics = demographics;
        }

        if (await ExtractPersonalityTraitsAsync(messageContext, persona.PersonalityTraits ?? string.Empty) is var traits && !string.IsNullOrEmpty(traits))
        {
            persona.PersonalityTraits = traits;
        }

        if (await ExtractCommunicationStyleAsync(messageContext, persona.CommunicationStyle ?? string.Empty) is var style && !string.IsNullOrEmpty(style))
        {
            persona.CommunicationStyle = style;
        }
        
        // The timestamp is refreshed on every update, even when no field changed.
        persona.LastUpdated = DateTime.UtcNow;
    }

    private async Task<string?> ExtractDemographicsAsync(string messageContext, string existingDemographics)
    {
        // Each extractor builds its own registry with a new cancellation source and takes its
        // generation client.
        var registry = new LlmClientRegistry(new CancellationTokenSource(), false);
        var llmClient = registry.GenerationClient;

        // The prompt embeds the current demographics and the joined user messages between tags, so
        // the model can refine rather than restart the value.
        var prompt = $@"
<CURRENT DEMOGRAPHICS>
{existingDemographics}
</CURRENT DEMOGRAPHICS>

<USER MESSAGES>
{messageContext}
</USER MESSAGES>

RULES:
1. Extract ONLY factual professional and work-related information
2. Include ONLY:
   - Role/Title
   - Industry
   - Experience level
   - Work location/timezone
   - Technical skills/tools
3. DO NOT include personality traits or communication preferences
4. DO NOT infer or assume any information
5. DO NOT include personal or sensitive data
6. Return EMPTY response if no clear professional data found

Format each piece of information as 'Type: Value'
Example:
Role: Software Engineer
Industry: Healthcare Tech
Experience: 5 years
Location: EST timezone
Skills: Python, AWS

Return clear, concise professional information, one per line. Empty response if uncertain.";
        // The raw completion is returned unchanged; no trimming or format check is applied.
        var demographics = await llmClient.GetCompletionAsync(prompt);

        return demographics;
    }

    private async Task<string?> ExtractPersonalityTraitsAsync(string messageContext, string existingTraits)
    {
        var registry = new LlmClientRegistry(new CancellationTokenSource(), false);
        var llmClient = registry.GenerationClient;

        // Same structure as the demographics prompt, restricted to behavioural traits written as
        // "Trait: Description".
        var prompt = $@"
<CURRENT TRAITS>
{existingTraits}
</CURRENT TRAITS>

<USER MESSAGES>
{messageContext}
</USER MESSAGES>

RULES:
1. Focus ONLY on personality and behavioral traits
2. DO NOT include demographic or professional information
3. Extract traits with clear textual evidence
4. NO speculation or interpretation
5. Focus on work-relevant traits

Format each trait as 'Trait: Description'
Example:
Problem-Solving: Methodical and analytical
Collaboration: Team-oriented and supportive
Initiative: Self-driven and proactive
Adaptability: Open to change and feedback

Return clear, evidence-based traits, one per line. Empty response if insufficient evidence.";
        var traits = await llmClient.GetCompletionAsync(prompt);

        return traits;
    }

    private async Task<string?> ExtractCommunicationStyleAsync(string messageContext, string existingStyle)
    {
        var registry = new LlmClientRegistry(new CancellationTokenSource(), false);
        var llmClient = registry.GenerationClient;

        // Same structure again, covering formality, detail, question style and response
        // preferences.
        var prompt = $@"
<CURRENT STYLE>
{existingStyle}
</CURRENT STYLE>

<USER MESSAGES>
{messageContext}
</USER MESSAGES>

RULES:
1. Focus ONLY on communication patterns and preferences
2. DO NOT include demographic or personality information
3. Analyze observable communication patterns
4. Include:
   - Communication formality
   - Detail preference
   - Question style
   - Response preferences
5. NO subjective interpretations

Format each observation as 'Aspect: Pattern'
Example:
Formality: Casual and friendly
Detail: Prefers concise explanations
Questions: Specific and technical
Responses: Values quick turnaround

Return clear communication patterns, one per line. Empty response if patterns unclear.";
        var style = await llmClient.GetCompletionAsync(prompt);

        return style;
    }

    public void Dispose()
    {
        if (!_disposed)
        {
            // The null-conditional covers a tracker that was never configured through GetInstance;
            // the flag makes repeated Dispose calls do nothing.
            _userPersonas?.Dispose();
            _disposed = true;
        }
    }
}
