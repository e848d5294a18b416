/*
 * Asynchronous prompt testing, one request yielding a list of results, or a batch request yielding
 * one batch result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.PromptBuilder;

public interface IPromptTestingService
{
    Task<List<TestResult>> TestPromptAsync(TestRequest request);
    Task<BatchTestResult> BatchTestPromptsAsync(BatchTestRequest request);
}
