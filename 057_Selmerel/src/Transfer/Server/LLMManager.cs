/*
 * Talks over HTTP to a remote fine-tuning server whose address SetUpTrainingEnvironment supplies,
 * and keeps one shared training status for it. Train uploads the first dataset in chunks, posts
 * the training request and records a monitoring entry under a new local id. A 5-second timer from
 * StartPulse then calls Pulse, which polls /monitor, classifies each reply by substring and
 * updates the status, the last seen epoch and the stored entry. Monitor reads that state and stops
 * the timer in every case except a recorded, still active id. PostRequest and GetRequest return
 * null rather than throwing.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Selmerel.DataTransfer.Server.Components.Python;
using JsonException = Newtonsoft.Json.JsonException;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Server;

internal class LLMManager : ILLMComponent
{
    protected bool ShouldPulse => false;
    /// <summary>
    /// Created in the constructor; stays null if creation throws, and then every request fails the
    /// availability check.
    /// </summary>
    private HttpClient Client { get; set; }
    /// <summary>
    /// Epoch of the last training log received; null makes the next poll ask /monitor for all
    /// epochs instead of only those after it.
    /// </summary>
    private double? Global_Epoch_For_Current_Training { get; set; }
    /// <summary>
    /// Null until SetUpTrainingEnvironment; while null, Pulse skips and requests throw before
    /// sending.
    /// </summary>
    private ICloudInstanceInfo InstanceInfo { get; set; }
    /// <summary>
    /// Last error text from the server or an exception, reported by Monitor and copied into new
    /// monitoring entries.
    /// </summary>
    private string ErrorMessage { get; set; } = string.Empty;
    private UserActivity UserActivity { get; set; }
    
    /// <summary>
    /// One status for the whole manager, not per id; Pulse polls only while it is Running or
    /// InputFileUploaded, and Monitor checks it before the per-id entries.
    /// </summary>
    private TrainingStatus trainingStatus;
    /// <summary>
    /// Local counter for training ids, starting at 0 so the first Train yields 1; also the key
    /// Pulse writes under and the id sent to /deploy.
    /// </summary>
    private long _lastProcessId;
    readonly Dictionary<long, MonitoringInfoLLM> MonitoringInfoTrace = new();
    private readonly ExponentialRetryHandler _retryPolicy;

    /// <summary>
    /// Static, so one timer is shared by every LLMManager; StartPulse assigns it, and Train and
    /// Monitor start and stop it.
    /// </summary>
    private static Timer _timer;

    public void StartPulse()
    {
        // Elapsed fires every 5 seconds on a thread-pool thread, so Pulse runs concurrently with
        // the public methods.
        _timer = new Timer(5000); // Set the interval for the timer in milliseconds
        _timer.Elapsed += OnPulseEvent;
        _timer.AutoReset = true; // Ensure the timer repeats indefinitely
        _timer.Enabled = true;   // Start the timer
    }
    
    private void OnPulseEvent(object sender, ElapsedEventArgs e)
    {
        Pulse();
    }
    
    public LLMManager()
    {
        _retryPolicy = new ExponentialRetryHandler();
        ConfigureClient();
    }

    private void ConfigureClient()
    {
        try
        {
            Client = new HttpClient();
        }
        catch (Exception ex)
        {
            return;
        }
    }

    public Response<long> Train(TrainingRequest trainingInfo)
    {
        try
        {
            // Restarts polling for the new run; does nothing if StartPulse has not been called.
            _timer?.Start();
            var llmProperties = trainingInfo.LLMProperties;
            trainingStatus = TrainingStatus.Running;
            // Clearing the epoch makes the first poll of this run fetch every epoch.
            Global_Epoch_For_Current_Training = null;

            // Set on the caller's properties before cloning, so the clone sent to the server
            // carries it too; with _lastProcessId at 3 this run gets 4.
            llmProperties.ID = ++_lastProcessId;

            // Only the first dataset's file is uploaded; an empty or null reply counts as failure,
            // and the id stays consumed.
            var filePathOnCloud = UploadSourceToCloud(llmProperties.Datasets[0].data_files);

            if (string.IsNullOrEmpty(filePathOnCloud))
            {
                trainingStatus = TrainingStatus.ResultedInError;
                ErrorMessage = Localization.Localizable.Messages.ErrorUploadingSource.Text;
                return new Response<long>
                {
                    Result = -1,
                    ErrorInfo = new ErrorInfo(Localization.Localizable.Messages.ErrorUploadingSource.Text)
                };
            }

            // Works on an XML-serialized clone so the caller's properties keep the local path
            // while the request carries the cloud path.
            llmProperties = UpdatePathToCloud(filePathOnCloud);

            // Serializing with the runtime type includes the members of the concrete properties
            // class, not only those of ILLMProperties.
            string json = JsonSerializer.Serialize(llmProperties, llmProperties.GetType());
            var content = new StringContent(json, Encoding.UTF8, "application/json");


            // Blocks on the post; a failed post yields null, and the Contains call on it then
            // throws into the outer catch.
            var result = PostRequest("/train", content).Result;
            return ProcessTrainingResponse(llmProperties, result);
            
            ILLMProperties UpdatePathToCloud(string filePath)
            {
                var llmProp  = trainingInfo.LLMProperties.CloneWithXmlSerialization();
                llmProp.Datasets[0].data_files = filePath;
                return llmProp;
            }

            void AddMonitoringEntry()
            {
                MonitoringInfoTrace[_lastProcessId] = new MonitoringInfoLLM
                {
                    Status = TrainingStatus.InputFileUploaded,
                    Error = ErrorMessage
                };
            }

            Response<long> ProcessTrainingResponse(ILLMProperties properties, string result)
            {
                // Checked before the generic Error test so a busy server also rolls the id back: 4
                // returns to 3 and the next Train reuses 4.
                if (result.Contains("Model finetuning already in progress"))
                {
                    trainingStatus = TrainingStatus.ResultedInError;
                    ErrorMessage = result;
                    properties.ID = --_lastProcessId;

                    return new Response<long>
                    {
                        Result = -1,
                        ErrorInfo = new ErrorInfo(result)
                    };
                }

                if (result.Contains("Error"))
                {
                    ErrorMessage = result;
                    trainingStatus = TrainingStatus.ResultedInError;

                    return new Response<long>
                    {
                        Result = -1,
                        ErrorInfo = new ErrorInfo(result)
                    };
                }

                // Success leaves trainingStatus Running and stores an InputFileUploaded entry that
                // the next parsed poll replaces.
                AddMonitoringEntry();
                return new Response<long>
                {
                    Result = _lastProcessId,
                    ResponseType = CommandResponseType.Success
                };
            }
        }
        catch (Exception exception)
        {
            trainingStatus = TrainingStatus.ResultedInError;
            ErrorMessage = exception.Message;

            return new Response<long>
            {
                Result = -1,
                ErrorInfo = new ErrorInfo(exception)
            };
        }
    }

    public Response<string> Predict(string prompt, IHasLLMWeights properties)
    {
        try
        {
            // Any other IHasLLMWeights type throws InvalidCastException, which the catch turns
            // into an error response carrying the message.
            var containerId = ((LLMInferenceProperties)properties).WeightsFilePath;
            // The weights path serves as the container id, so the pulse's container handling
            // follows the model used here.
            InitializeUserActivity(containerId);
            var requestBody = new LLMResponseRequest(prompt, (LLMInferenceProperties)properties);
            string json = JsonSerializer.Serialize(requestBody, requestBody.GetType());
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // A failed post gives a null Result that is still marked Success, so callers must
            // check Result for null.
            var inferenceResult = PostRequest("/predict", content);
            return new Response<string>
            {
                Result = inferenceResult.Result,
                ResponseType = CommandResponseType.Success
            };
        }
        catch (Exception e)
        {
            return new Response<string>
            {
                Result = e.Message,
                ErrorInfo = new ErrorInfo(e)
            };
        }
    }

    /// <summary>
    /// Answers from the shared status first, so while it is Completed or ResultedInError every id
    /// gets that answer. Otherwise an unrecorded id reports Initialized and a recorded one its
    /// stored entry.
    /// </summary>
    public Response<MonitoringInfoLLM> Monitor(long id)
    {
        /* The MonitoringInfoLLM object is stored in the dictionary after training request is submitted.
        This function stops the timer if training is completed or error occurs */
        
        if (trainingStatus == TrainingStatus.Completed)
        {
            _timer?.Stop();

            var result = new MonitoringInfoLLM
            {
                Status = TrainingStatus.Completed
            };

            return new Response<MonitoringInfoLLM>
            {
                Result = result,
                ResponseType = CommandResponseType.Success,
            };
        }

        if (trainingStatus == TrainingStatus.ResultedInError)
        {

            var result = new MonitoringInfoLLM
            {
                Status = TrainingStatus.ResultedInError,
                Error = ErrorMessage
            };

            _timer?.Stop();

            // ErrorMessage may be JSON with an Error field here, for example a /monitor error
            // reply. Plain text is reported as it is.
            return new Response<MonitoringInfoLLM>
            {
                Result = result,
                ResponseType = CommandResponseType.Error,
                ErrorInfo = new ErrorInfo(new Exception( $"{Localization.Localizable.Messages.FinetuningError.Text} : {ReadErrorText(ErrorMessage)}"))
            };
        }

        // An id Train never recorded, such as the -1 a failed Train returns, reports Initialized
        // with the current error text.
        if (!MonitoringInfoTrace.ContainsKey(id))
        {
            var result = new MonitoringInfoLLM
            {
                Status = TrainingStatus.Initialized,
                Error = ErrorMessage
            };

            _timer?.Stop();

            return new Response<MonitoringInfoLLM>
            {
                Result = result,
                ResponseType = CommandResponseType.Success
            };
        }

        return new Response<MonitoringInfoLLM>
        {
            Result = MonitoringInfoTrace[id],
            ResponseType = CommandResponseType.Success
        };
    }

    public Response<string> DownloadWeights(long id, string llmName, string outputDirectory)
    {
        try
        {
            // Get throws on a non-success status, which .Result wraps in an AggregateException;
            // the catch returns an empty path with the error.
            var response = Get($"/download/{id}").Result;
            var downloader = new HTTPDirectoryDownloader(llmName, outputDirectory);
            string outputFilePath = downloader.Download(response);
            return new Response<string>
            {
                Result = outputFilePath,
                ResponseType = CommandResponseType.Success
            };
        }
        catch (Exception exception)
        {
            return new Response<string>
            {
                Result = string.Empty,
                ErrorInfo = new ErrorInfo(exception)
            };
        }
    }

    /// <summary>
    /// Skips until the instance is configured and while no run is active, and swallows every
    /// exception so a failed poll leaves the state unchanged for the next tick.
    /// </summary>
    private void Pulse()
    {
        try
        {
            if (InstanceInfo == null || Client == null)
                return;

            if (trainingStatus is not (TrainingStatus.Running or TrainingStatus.InputFileUploaded))
                return;

            // Runs as async void and is not awaited, so the container request overlaps the monitor
            // request below.
            ManageInferenceContainer();
            
            // After a poll whose last log had epoch 2, the next request is /monitor?last_epoch=2.
            var monitoringResult = Global_Epoch_For_Current_Training == null
                ? GetMonitoringResultForAllEpoch()
                : GetMonitoringResultForLastEpoch(Global_Epoch_For_Current_Training);

            UpdateTrainingStatusAndAddMonitoringEntry(monitoringResult);
        }
        catch (HttpRequestException exception)
        {
            return;
        }
        catch (Exception exception)
        {
            return;
        }
    }

    private async void ManageInferenceContainer()
    {
        try
        {
            // Does nothing unless a container was registered through InitializeUserActivity.
            if (!IsUserActivityValid())
                return;

            {
                var userActivity = await GetRequest("/user_activity");
                // A failed request hands null to ConfigureContainer along with the current status.
                UserActivity?.ConfigureContainer(userActivity, trainingStatus);

            }
        }
        catch (Exception exception)
        {
            // Failures surface through ErrorMessage, which Monitor reports only once the status is
            // ResultedInError.
            ErrorMessage = exception.Message;
        }
    }

    private string GetMonitoringResultForAllEpoch()
    {
        return GetRequest("/monitor").Result;
    }

    private string GetMonitoringResultForLastEpoch(double? epoch)
    {
        var queryString = ToQueryString(new() { ["last_epoch"] = epoch });
        return GetRequest("/monitor", queryString).Result;
    }

    /// <summary>
    /// Classifies the reply by case-sensitive substring in this order: message means waiting for
    /// input, then Error, then the completion text; only a reply matching none is parsed as JSON. A
    /// reply containing both message and Error is treated as waiting. Null or blank replies, as
    /// from a failed request, change nothing.
    /// </summary>
    private void UpdateTrainingStatusAndAddMonitoringEntry(string result)
    {
        if (string.IsNullOrWhiteSpace(result))
            return;

        if (result.Contains("message"))
        {
            // Clearing the epoch here and in the next two branches makes a later run start from
            // all epochs.
            trainingStatus = TrainingStatus.InputFileUploaded;
            Global_Epoch_For_Current_Training = null;
            return;
        }

        if (result.Contains("Error"))
        {
            ErrorMessage = result;
            trainingStatus = TrainingStatus.ResultedInError;
            Global_Epoch_For_Current_Training = null;
            return;
        }

        if (result.Contains("Model Finetuning Completed"))
        {
            trainingStatus = TrainingStatus.Completed;
            Global_Epoch_For_Current_Training = null;
            return;
        }

        trainingStatus = TrainingStatus.Running;

        // Invalid JSON throws here and Pulse swallows it, leaving the status Running.
        var info = Newtonsoft.Json.JsonConvert.DeserializeObject<MonitoringInfoLLM>(result);

        if (info == null || info.TrainingLogs == null || info.TrainingLogs.Count == 0)
            return;

        UpdateCurrentEpochInfo(info);
    }

    public string GetTrainingRequests(int port)
    {
        // Changes the current instance's port first; with no instance the request fails and null
        // is returned.
        if (InstanceInfo != null)
            InstanceInfo.Port = port;

        return GetRequest("/training_requests").Result;
    }

    /// <summary>
    /// The last log's epoch becomes the resume point, and the parsed info replaces the entry of the
    /// newest training id.
    /// </summary>
    private void UpdateCurrentEpochInfo(MonitoringInfoLLM info)
    {
        info.Status = TrainingStatus.Running;
        var logs = info.TrainingLogs;
        Global_Epoch_For_Current_Training = logs[logs.Count - 1].Epoch;
        MonitoringInfoTrace[_lastProcessId] = info;

        var monitor = new LLMMonitoringInfo(info, _lastProcessId);
    }

    public void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo)
    {
        // Fetch configuration from vMConnectInfo
        InstanceInfo = new CloudInstanceInfo("http://" + vMConnectInfo.IpAddress, vMConnectInfo.Port);
        trainingStatus = TrainingStatus.InputFileUploaded;
    }

    /// <summary>
    /// Posts the file chunk by chunk to /upload and returns only the last reply; a file yielding no
    /// chunks returns an empty string, which Train treats as failure.
    /// </summary>
    private string UploadSourceToCloud(string filePath)
    {
        var res = string.Empty;

        using var sourceFile = new FileToMultipartConverter(filePath);
        while (sourceFile.Read())
        {
            var content = sourceFile.GetContent();
            res = PostRequest("/upload", content).Result;
        }

        return res;
    }

    /// <summary>
    /// Any failure, including a non-success status after the retries, is written to the console and
    /// becomes null instead of an exception.
    /// </summary>
    private async Task<string> PostRequest(string endpoint, HttpContent content)
    {
        try
        {
            VerifyClientAndInstanceAvailability();

            var response =
                await _retryPolicy.ExponentialRetry.ExecuteAsync(() =>
                    Client?.PostAsync(InstanceInfo?.BaseURLWithPort + endpoint, content));

            response.EnsureSuccessStatusCode();

            var result = await response.Content.ReadAsStringAsync();
            return result;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }

        return null;
    }

    /// <summary>
    /// Get already retries and checks the status; its exception, wrapped by .Result, is caught here
    /// and becomes null.
    /// </summary>
    private async Task<string> GetRequest(string endpoint, string queryString = null)
    {
        try
        {
            VerifyClientAndInstanceAvailability();

            var response = Get(endpoint, queryString).Result;
            var result = await response.Content.ReadAsStringAsync();
            return result;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }

        return null;
    }
    
    /// <summary>
    /// Escapes keys but not values: epoch 2.5 gives ?last_epoch=2.5, and a null value gives
    /// last_epoch= with nothing after it.
    /// </summary>
    private static string ToQueryString(Dictionary<string, double?> parameters)
    {
        var queryString =
            string.Join("&", parameters.Select(keyVal => $"{Uri.EscapeDataString(keyVal.Key)}={keyVal.Value}"));
        return "?" + queryString;
    }

    /// <summary>
    /// Unlike GetRequest, lets exceptions propagate, so callers such as DownloadWeights must handle
    /// them.
    /// </summary>
    private async Task<HttpResponseMessage> Get(string endpoint, string queryParam = null)
    {
        VerifyClientAndInstanceAvailability();

        var response = await _retryPolicy.ExponentialRetry.ExecuteAsync(() =>
            Client?.GetAsync(InstanceInfo?.BaseURLWithPort + endpoint + queryParam));

        response.EnsureSuccessStatusCode();
        return response;
    }

    /// <summary>
    /// {"Error":"out of memory"} gives out of memory and text that is not JSON comes back
    /// unchanged. JSON without a case-matching Error key gives an empty string, since the property
    /// defaults to empty rather than null; a JSON null falls back to the message.
    /// </summary>
    private static string ReadErrorText(string message)
    {
        try
        {
            return JsonSerializer.Deserialize<ErrorMessage>(message)?.Error ?? message;
        }
        catch (System.Text.Json.JsonException)
        {
            return message;
        }
    }

    private void VerifyClientAndInstanceAvailability()
    {
        if (Client == null || InstanceInfo == null)
            throw new Exception(Localization.Localizable.Messages.CloudContainerNotFoundExceptionMessage.Text);
    }

    /// <summary>
    /// Sends the latest training id as text with an empty status to /deploy.
    /// </summary>
    public Response<string> DeployLLMWeights(string deploymentFilePath, string status)
    {
        var newDeployment = new { id = _lastProcessId.ToString(), status = "" };
        var json = JsonSerializer.Serialize(newDeployment);
        var content = new StringContent(json, Encoding.UTF8, "application/json");
        var deploymentResult = PostRequest("/deploy", content);
        return new Response<string>
        {
            Result = deploymentResult.Result,
            ResponseType = CommandResponseType.Success
        };
    }
    
    /// <summary>
    /// A blank id leaves any previously tracked container in place.
    /// </summary>
    public void InitializeUserActivity(string containerId)
    {
        if (string.IsNullOrWhiteSpace(containerId))
            return;
        
        var ci = new ContainerInfo
        {
            ContainerID = containerId,
        };
        UserActivity = new UserActivity(ci);
    }
    
    /// <summary>
    /// Stops the given container through a new UserActivity separate from the tracked one, and
    /// returns true whatever the outcome.
    /// </summary>
    public bool StopContainer(ContainerInfo containerInfo)
    {
        var userActivity = new UserActivity(containerInfo);
        userActivity.StopContainer();
        return true;
    }
    
    private bool IsUserActivityValid()
    {
        return UserActivity?.ContainerInfo != null;
    }

    private bool? IsContainerStopped()
    {
        return UserActivity?.ContainerInfo?.IsStopped;
    }
    
    /// <summary>
    /// Returns true without contacting the server.
    /// </summary>
    public bool ShutDownRemoteServer()
    {
        return true;
    }
    
    /// <summary>
    /// A failed request gives null, on which Deserialize throws ArgumentNullException; that and a
    /// JSON null reply both give the error response.
    /// </summary>
    public Response<VMSystemInfo> GetVMSystemInfo()
    {
        Response<VMSystemInfo> CreateErrorResponse()
        {
            return new Response<VMSystemInfo>
            {
                Result = null,
                ResponseType = CommandResponseType.Error
            };
        }

        try
        {
            var response = GetRequest("/system_info").Result;

            var result = JsonSerializer.Deserialize<VMSystemInfo>(response);

            if (result == null)
                return CreateErrorResponse();
            
            return new Response<VMSystemInfo>
            {
                Result = result,
                ResponseType = CommandResponseType.Success
            };
        }
        catch
        {
            return CreateErrorResponse();
        }
    }
}
