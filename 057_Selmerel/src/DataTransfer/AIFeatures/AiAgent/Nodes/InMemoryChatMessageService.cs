/*
 * Keeps chat messages in one list guarded by a single lock, appended in arrival order so the last
 * entries are the newest. The retrieval methods pick messages by position, by an estimated token
 * budget, or by a word-overlap score, and copy the selection into a new list before leaving the
 * lock. The summary lookup reuses the similarity search and wraps a shortened text of each hit in
 * a summary record. Every method runs synchronously and returns a task that has already completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

/// <summary>
/// Simple in-memory implementation of IChatMessageService for demonstration purposes
/// </summary>
public class InMemoryChatMessageService : IChatMessageService
{
    /// <summary>
    /// Oldest message first; every read and write happens while holding _lockObject.
    /// </summary>
    private readonly List<AChatMessage> _messages = new();
    private readonly object _lockObject = new();
    
    public Task AddMessage(AChatMessage message)
    {
        if (message == null)
            throw new ArgumentNullException(nameof(message));

        lock (_lockObject)
        {
            _messages.Add(message);
        }
        return Task.CompletedTask;
    }

    public Task AddMessages(IEnumerable<AChatMessage> messages)
    {
        if (messages == null)
            throw new ArgumentNullException(nameof(messages));

        lock (_lockObject)
        {
            // The sequence is enumerated once inside the lock, so its items land as one contiguous
            // block.
            _messages.AddRange(messages);
        }
        return Task.CompletedTask;
    }

    public Task ClearMessages()
    {
        lock (_lockObject)
        {
            _messages.Clear();
        }
        return Task.CompletedTask;
    }

    public Task<IEnumerable<AChatMessage>> GetRecentMessagesAsync(int count)
    {
        if (count <= 0)
            throw new ArgumentException("Count must be greater than zero", nameof(count));

        lock (_lockObject)
        {
            // When fewer messages are stored than requested, the skip count is negative and Skip
            // returns the whole list; 3 messages and count 5 give all 3.
            var recentMessages = _messages.Skip(_messages.Count - count).ToList();
            return Task.FromResult<IEnumerable<AChatMessage>>(recentMessages);
        }
    }

    public Task<IEnumerable<AChatMessage>> GetRecentMessagesByTokenCountAsync(int maxTokenCount)
    {
        if (maxTokenCount <= 0)
            throw new ArgumentException("Max token count must be greater than zero", nameof(maxTokenCount));

        lock (_lockObject)
        {
            var selectedMessages = new List<AChatMessage>();
            int tokenCount = 0;

            // Walks from newest to oldest, so the result comes back newest first.
            foreach (var message in Enumerable.Reverse(_messages))
            {
                int messageTokens = EstimateTokenCount(message.Content);
                // Stops at the first message that would go over the budget rather than looking
                // further back for smaller ones; with a budget of 10 and newest messages of 4 and
                // 7 tokens, only the 4-token message is returned.
                if (tokenCount + messageTokens > maxTokenCount)
                    break;

                selectedMessages.Add(message);
                tokenCount += messageTokens;
            }

            return Task.FromResult<IEnumerable<AChatMessage>>(selectedMessages);
        }
    }

    public Task<IEnumerable<AChatMessage>> GetMessagesBySimilarityAsync(string queryText, int count)
    {
        if (string.IsNullOrWhiteSpace(queryText))
            throw new ArgumentException("Query text cannot be empty", nameof(queryText));
        if (count <= 0)
            throw new ArgumentException("Count must be greater than zero", nameof(count));

        lock (_lockObject)
        {
            // Simple similarity implementation for testing: count words that match
            var queryWords = queryText.ToLower().Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            
            // OrderByDescending is stable, so messages with equal scores keep insertion order,
            // oldest first.
            var scoredMessages = _messages
                .Select(message => new
                {
                    Message = message,
                    Score = CalculateSimilarityScore(message.Content, queryWords)
                })
                .OrderByDescending(x => x.Score)
                .Take(count)
                .Select(x => x.Message)
                .ToList();
            
            return Task.FromResult<IEnumerable<AChatMessage>>(scoredMessages);
        }
    }

    public Task<IEnumerable<ChatRunningSummary>> GetSummaryBySimilarityAsync(string queryText, int count = 5)
    {
        if (string.IsNullOrWhiteSpace(queryText))
            throw new ArgumentException("Query text cannot be empty", nameof(queryText));
        if (count <= 0)
            throw new ArgumentException("Count must be greater than zero", nameof(count));

        lock (_lockObject)
        {
            // The lock can be re-entered on the same thread, and the inner call returns a
            // completed task, so reading Result does not block.
            var similarMessages = GetMessagesBySimilarityAsync(queryText, count).Result;
            
            var summaries = similarMessages.Select(message => 
            {
                // Ensure we're working with AChatMessage type properly
                var chatMessage = message;
                return AChatMessage.FromSystem($"Summary of message: {CreateSummary(chatMessage.Content)}");
            }).ToList();
            
            // Convert to ChatRunningSummary
            var result = summaries.Select(c => new ChatRunningSummary
            {
                CreateDtTm = DateTime.MinValue,
                SummaryUserMessages = c.Content,
                SummaryAgentMessages = c.Content,
                SummaryCombinedMessages = c.Content
            });

            return Task.FromResult(result);
        }
    }

    private int EstimateTokenCount(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        // Simple estimation: words count + characters / 4
        int wordCount = text.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;
        int charCount = text.Length;

        // Takes the larger of the word count and a quarter of the length; "one two three" gives
        // max(3, 3) = 3, and a single 12-letter word gives max(1, 3) = 3.
        return Math.Max(wordCount, charCount / 4);
    }

    private double CalculateSimilarityScore(string messageContent, string[] queryWords)
    {
        if (string.IsNullOrEmpty(messageContent) || queryWords.Length == 0)
            return 0;

        var messageLower = messageContent.ToLower();
        // Matching is by substring, not whole word: the query "red car" against "Carpet is red"
        // matches both words and scores 2 / 2 = 1.0.
        int matchCount = queryWords.Count(word => messageLower.Contains(word));
        
        return (double)matchCount / queryWords.Length;
    }

    private string CreateSummary(string content)
    {
        if (string.IsNullOrEmpty(content))
            return "Empty message";
            
        // Create a very short "summary" (first 100 chars)
        if (content.Length <= 100)
            return content;
            
        // A 250-character message becomes its first 100 characters plus "...", 103 in all.
        return content.Substring(0, 100) + "...";
    }
}
