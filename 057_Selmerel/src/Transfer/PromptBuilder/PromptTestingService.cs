/*
 * Runs prompt templates against LLM models through the injected ILlmService and collects one
 * TestResult per successful call. TestPromptAsync takes one template and message across several
 * models; BatchTestPromptsAsync builds a TestRequest for every template and message pair, runs
 * TestPromptAsync for each in turn, and files the results by template, then by message. Every call
 * is awaited before the next starts.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace Selmerel.Transfer.PromptBuilder;

#region Service Implementations

public class PromptTestingService : IPromptTestingService
{
    private readonly ILlmService _llmService;
    
    public PromptTestingService(ILlmService llmService)
    {
        _llmService = llmService;
    }
    
    public async Task<List<TestResult>> TestPromptAsync(TestRequest request)
    {
        var results = new List<TestResult>();
        
        // A model whose call throws adds no entry, so the list can be shorter than LlmModelIds and
        // keeps the order of the ids that succeeded.
        foreach (var llmId in request.LlmModelIds)
        {
            try
            {
                // Replace template variable with test message
                var fullPrompt = request.TestMessage != null 
                    ? request.PromptTemplate.Replace("{{test_message}}", request.TestMessage)
                    : request.PromptTemplate;
                
                // A null TestMessage sends the template unchanged, so any {{test_message}}
                // placeholder stays literal in the prompt.
                var llmResponse = await _llmService.SendPromptAsync(new LlmRequest
                {
                    Prompt = fullPrompt,
                    LlmModelId = llmId
                });
                
                results.Add(new TestResult
                {
                    Id = Guid.NewGuid(),
                    LlmModelId = llmId,
                    Response = llmResponse.Content,
                    ElapsedTime = llmResponse.ElapsedTime,
                    Metrics = llmResponse.Metrics,
                    CreatedAt = DateTime.UtcNow
                });
            }
            catch (Exception ex)
            {
            }
        }
        
        return results;
    }
    
    public async Task<BatchTestResult> BatchTestPromptsAsync(BatchTestRequest request)
    {
        var batchResult = new BatchTestResult
        {
            Id = Guid.NewGuid(),
            Results = new Dictionary<string, Dictionary<string, List<TestResult>>>()
        };
        
        foreach (var promptTemplate in request.PromptTemplates)
        {
            batchResult.Results[promptTemplate] = new Dictionary<string, List<TestResult>>();
            
            // An empty TestMessages list becomes one empty string, so each template still runs
            // once, with TestMessage null and filed under "(no message)".
            var testMessages = request.TestMessages.Count > 0 
                ? request.TestMessages 
                : new List<string> { string.Empty };
            
            foreach (var testMessage in testMessages)
            {
                var testRequest = new TestRequest
                {
                    PromptTemplate = promptTemplate,
                    TestMessage = string.IsNullOrEmpty(testMessage) ? null : testMessage,
                    LlmModelIds = request.LlmModelIds
                };
                
                var results = await TestPromptAsync(testRequest);
                
                var resultKey = string.IsNullOrEmpty(testMessage) ? "(no message)" : testMessage;
                // Indexer assignment overwrites, so a repeated template or message keeps only its
                // last results; 2 templates × 3 messages × 2 models make 12 calls.
                batchResult.Results[promptTemplate][resultKey] = results;
            }
        }
        
        return batchResult;
    }
}

#endregion
