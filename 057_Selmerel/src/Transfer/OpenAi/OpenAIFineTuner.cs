/*
 * Drives one fine-tuning job through the OpenAI REST API. RunJob estimates the cost, uploads the
 * training file and the optional validation file, then creates the job and stores its ID in JobId.
 * WaitForJobCompletion then polls that job every ten seconds until it succeeds, fails or is
 * cancelled, or until the context is cancelled, and fetches the final cost on success. Until JobId
 * is set, WaitForJobCompletion returns null and CancelJob returns false. OnTerminate cancels the
 * job when the processor is terminated, and errors are passed to RaiseUnhandledException.
 */
using Selmerel.Core;
using System.Net.Http.Headers;
using System.Text.Json;

namespace Selmerel.Transfer.OpenAi;

public class OpenAIFineTuner : ProcessorBase, IFineTuner
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Endpoints are built by string concatenation, so this trailing slash is required.
    /// </summary>
    private readonly string _baseUrl = "https://api.openai.com/v1/";
    private readonly DataflowItemDataFineTune ItemData;

    private string JobId { get; set; }

    public OpenAIFineTuner(DataflowItemDataFineTune itemData, IFlowRuntimeContext context)
    {
        // The API key comes from the shared connection named in the item data and is sent as a
        // bearer token on every request from this client.
        var connectionInfo = context.SharedConnectionManager.GetApiConnectInfo(itemData.ConnectionName);
        var handler = new HttpClientHandler { AllowAutoRedirect = true };
        _httpClient = new HttpClient(handler);

        _httpClient.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue("Bearer", connectionInfo.AuthenticationInfo.ApiKeyValue.Value);
        Context = context;
        ItemData = itemData;
    }

    /// <summary>
    /// Posts the file text as a multipart form with purpose fine-tune and returns the id from the
    /// JSON response. The form file name is fixed for each kind of file, so the local temp file
    /// name is never sent.
    /// </summary>
    private async Task<string> UploadTrainingFile(string filePath, bool isValidation = false)
    {
        Context.AddTrace($"Uploading {(isValidation ? "validation" : "training")} file: {filePath}", TraceSeverity.Info);

        var name = isValidation ? "validation_data.jsonl" : "training_data.jsonl";
        using var form = new MultipartFormDataContent();

        // The whole file is read into memory as one string before upload.
        var fileContent = new StringContent(await File.ReadAllTextAsync(filePath));
        fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("application/jsonl");
        form.Add(fileContent, "file", name);
        form.Add(new StringContent("fine-tune"), "purpose");

        var response = await _httpClient.PostAsync(_baseUrl + "files", form);
        if (!response.IsSuccessStatusCode)
        {
            var message = "Failed to upload " + name + " file: " + response.ReasonPhrase;
            RaiseUnhandledException(new Exception(message));
        }

        var json = await response.Content.ReadAsStringAsync();
        var jsonResponse = JsonDocument.Parse(json).RootElement;
        var fileId = jsonResponse.GetProperty("id").GetString();
        Context.AddTrace($"File uploaded. ID: {fileId}", TraceSeverity.Info);

        return fileId;
    }

    public async Task RunJob(string trainingFilePath, string validationFilePath)
    {
        try
        {
            // The estimate is computed from the local file before any upload, so it is traced even
            // if an upload fails later.
            var estimatedCost = GetCostEstimate(ItemData.ModelName, trainingFilePath);
            Context.AddTrace($"Estimated training cost: ${estimatedCost}", TraceSeverity.Info);

            var fileId = await UploadTrainingFile(trainingFilePath);
            // A blank validation path means no validation upload; the null ID is then left out of
            // the request JSON.
            string validationFileId = string.IsNullOrWhiteSpace(validationFilePath) 
                ? null 
                : await UploadTrainingFile(validationFilePath, true);

            await StartJob(fileId, validationFileId);
            Context.AddTrace($"Fine-tuning job created. ID: {JobId}", TraceSeverity.Info);
        }
        catch (Exception e)
        {
            // A failure in any step skips the remaining steps in the try block and is passed on
            // here.
            RaiseUnhandledException(e);
        }
    }

    public async Task<IFinetuningJob> WaitForJobCompletion()
    {
        if (string.IsNullOrWhiteSpace(JobId))
        {
            return null;
        }

        OpenAiFinetuningJob statusResponse;

        // The loop ends on succeeded, on cancelled, or when the context token is cancelled; in the
        // last case the most recent status is returned unchanged.
        do
        {
            statusResponse = await GetJobStatus();
            Context.AddTrace($"Current status: {statusResponse.Status}", TraceSeverity.Info);
            // GetJobStatus also returns a made-up failed status when the request or the parsing
            // fails, so those errors end the polling here as well.
            if (statusResponse.Status == "failed")
            {
                var message = "Fine-tuning job failed: " + statusResponse.Error?.Message;
                RaiseUnhandledException(new Exception(message));
                return statusResponse;
            }

            // The wait also follows the check that sees success, so completion is noticed up to
            // ten seconds after it is reported.
            await Task.Delay(TimeSpan.FromSeconds(10));
        } while (!Context.CancellationToken.IsCancellationRequested && statusResponse.Status != "succeeded" && statusResponse.Status != "cancelled");

        // The cost is fetched only on success; a cancelled job or a token cancellation skips it.
        if (statusResponse.Status == "succeeded")
        {
            var cost = await GetFineTuningCostAsync(JobId);
            Context.AddTrace($"Final cost: ${cost}", TraceSeverity.Info);
        }

        return statusResponse;
    }

    /// <summary>
    /// Builds the request from the item data and its hyperparameters, posts it, and stores the
    /// returned id in JobId for later polling and cancellation.
    /// </summary>
    private async Task StartJob(string fileId, string validationFileId)
    {
        var jobRequest = new FineTuningJobRequest
        {
            // Use the file ID directly, no need to wrap it in an array for v1/fine_tuning/jobs endpoint
            TrainingFile = fileId,
            Model = ItemData.ModelName,
            ValidationFile = validationFileId,
            Suffix = ItemData.ModelNameSuffix,
            Hyperparameters = new Hyperparameters
            {
                NEpochs = ItemData.HyperParams.Epochs,
                BatchSize = ItemData.HyperParams.Batch_Size,
                LearningRateMultiplier = ItemData.HyperParams.Learning_Rate_Multiplier
            }
        };

        // Create JSON with snake_case naming
        var json = JsonSerializer.Serialize(jobRequest, new JsonSerializerOptions
        {
            PropertyNamingPolicy = new SnakeCaseNamingPolicy(),
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        });

        var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

        var response = await _httpClient.PostAsync(_baseUrl + "fine_tuning/jobs", content);
        var responseContent = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
        {
            var message = "Failed to create fine-tuning job: " + responseContent;
            RaiseUnhandledException(new Exception(message));
        }

        // Parse response to get job ID
        var jsonResponse = JsonDocument.Parse(responseContent).RootElement;
        // JobId is set only here; if an earlier step throws, it stays unset and
        // WaitForJobCompletion returns null.
        JobId = jsonResponse.GetProperty("id").GetString();
    }

    private async Task<OpenAiFinetuningJob> GetJobStatus()
    {
        var request = new HttpRequestMessage(HttpMethod.Get, _baseUrl + "fine_tuning/jobs/" + JobId);
        // The extension re-sends the request, with the original headers, to the Location of a 307
        // or 308 response.
        var response = await _httpClient.SendRequestWithRedirectHandling(request);

        if (!response.IsSuccessStatusCode)
        {
            var message = "Failed to get job status: " + response.ReasonPhrase;
            RaiseUnhandledException(new Exception(message));
            // Returning a failed status instead of null lets the polling loop stop through its
            // normal failed branch.
            return new OpenAiFinetuningJob { Status = "failed", Error = new ErrorInfo { Message = message } };
        }

        var json = await response.Content.ReadAsStringAsync();

        try
        {
            // Try to deserialize the response
            var result = JsonSerializer.Deserialize<OpenAiFinetuningJob>(json,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            return result;
        }
        catch (JsonException ex)
        {
            // If there's an error parsing the JSON, log it and return a failed job status
            var message = "Failed to parse job status response: " + ex.Message;
            RaiseUnhandledException(new CPException(message, ex));
            return new OpenAiFinetuningJob { Status = "failed", Error = new ErrorInfo { Message = message } };
        }
    }

    /// <summary>
    /// Reads the job again, prices its trained token count for the job's model through
    /// CalculateCost with the first two counts set to zero, and multiplies by the configured
    /// epochs. For example, a CalculateCost result of 2.50 with Epochs 3 returns 7.50.
    /// </summary>
    private async Task<decimal> GetFineTuningCostAsync(string jobId)
    {
        var response = await _httpClient.GetAsync(_baseUrl + $"fine_tuning/jobs/{jobId}");

        if (!response.IsSuccessStatusCode)
        {
            RaiseUnhandledException(new CPException($"Failed to get job details: {response.ReasonPhrase}"));
            return default;
        }

        var json = await response.Content.ReadAsStringAsync();
        // The default options are case-sensitive, so only the properties with JsonPropertyName
        // attributes are sure to bind to lowercase JSON names.
        var jobDetails = JsonSerializer.Deserialize<FineTuningJobDetails>(json);

        if (jobDetails == null)
        {
            RaiseUnhandledException(new CPException("Failed to parse job details."));
            return default;
        }

        if (!OpenAiFineTuningModelInfo.Models.TryGetValue(jobDetails.Model, out var modelInfo))
        {
            var message = "Model " + jobDetails.Model + " not found.";
            RaiseUnhandledException(new CPException(message));
        }

        var cost = OpenAiFineTuningModelInfo.CalculateCost(jobDetails.Model, 0, 0, jobDetails.TrainingTokens);
        return cost * ItemData.HyperParams.Epochs;
    }

    /// <summary>
    /// Counts the training file's tokens with the cl100k_base encoding, prices them for the
    /// requested model, and multiplies by epochs, because each epoch passes over the data once.
    /// </summary>
    private decimal GetCostEstimate(string modelName, string trainingFilePath)
    {
        var tokenizer = new Server.Chat.TiktokenTokenizer("cl100k_base");
        var jsonlTokens = tokenizer.CountTokensFromFile(trainingFilePath);
        var cost = OpenAiFineTuningModelInfo.GetCostEstimate(modelName, jsonlTokens);

        return cost * ItemData.HyperParams.Epochs;
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();

        try
        {
            // This blocks until CancelJob finishes, so the remote job is cancelled before
            // termination completes; with no job started, no request is sent.
            CancelJob().GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    /// <summary>
    /// Posts an empty JSON body to the job's cancel endpoint and returns true only when the
    /// response's status field reads cancelled.
    /// </summary>
    public async Task<bool> CancelJob()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(JobId))
            {
                return false;
            }

            var response = await _httpClient.PostAsync(
                _baseUrl + $"fine_tuning/jobs/{JobId}/cancel",
                new StringContent("", System.Text.Encoding.UTF8, "application/json"));

            if (!response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                var message = $"Failed to cancel job. Status: {response.StatusCode}, Error: {responseContent}";
                RaiseUnhandledException(new CPException(message));
            }

            var json = await response.Content.ReadAsStringAsync();
            // Any parse error, including a missing status property, goes to the catch below and
            // yields false.
            var jsonResponse = JsonDocument.Parse(json).RootElement;
            var status = jsonResponse.GetProperty("status").GetString();

            return status == "cancelled";
        }
        catch (Exception ex)
        {
            var message = $"Error cancelling fine_tuning job: {ex.Message}";
            RaiseUnhandledException(new CPException(message, ex));
            return false;
        }
    }
}
