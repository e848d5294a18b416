/*
 * Polls a SageMaker training job by name every ten seconds and raises events for keyword-matching
 * CloudWatch log lines, for completion, and for failure with a reason. Each pass checks the job
 * status first, then finds the job's log stream once and reads new events from it. A forward token
 * is kept so the same lines are not read twice. JobName must be set before StartMonitoringAsync,
 * because both the status call and the log stream match use it.
 */
using Amazon.CloudWatchLogs;
using Amazon.CloudWatchLogs.Model;
using Amazon.SageMaker;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public class ServerlessTrainingJobMonitor
    {
        private readonly AmazonSageMakerClient _sagemakerClient;
        private readonly AmazonCloudWatchLogsClient _cloudWatchClient;
        private readonly string _logGroupName;
        /// <summary>
        /// Stays null until a stream whose name contains JobName is found; once set, it is never
        /// searched for again.
        /// </summary>
        private string _logStreamName;
        /// <summary>
        /// Null before the first read, which makes the first request start from the head of the
        /// stream.
        /// </summary>
        private string _nextToken;
        private readonly string[] _keywords;
        private DateTime _trainingStartTime;

        public string JobName { get; set; } = string.Empty;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does nothing.
        /// </summary>
        public event Action<string> LogMessageReceived = _ => { };
        public event Action TrainingCompleted = () => { };
        public event Action<string> TrainingFailed = _ => { };

        public ServerlessTrainingJobMonitor(string region, string secret, string key)
        {
            _sagemakerClient = new AmazonSageMakerClient(secret, key, Amazon.RegionEndpoint.GetBySystemName(region));
            _cloudWatchClient = new AmazonCloudWatchLogsClient(secret, key, Amazon.RegionEndpoint.GetBySystemName(region));
            // SageMaker training jobs write their logs to this fixed CloudWatch group.
            _logGroupName = "/aws/sagemaker/TrainingJobs";
            _keywords = LLMConstants.MonitoringLogsKeywords;
            _trainingStartTime = DateTime.UtcNow;
        }
        public async Task StartMonitoringAsync()
        {
            // No timeout: the loop exits only on Completed, Failed or Stopped.
            while (true)
            {
                var response = await _sagemakerClient.DescribeTrainingJobAsync(new Amazon.SageMaker.Model.DescribeTrainingJobRequest { TrainingJobName = JobName });
                var jobStatus = response.TrainingJobStatus;

                if (jobStatus == Amazon.SageMaker.TrainingJobStatus.Completed) { TrainingCompleted?.Invoke(); break; }
                if (jobStatus == Amazon.SageMaker.TrainingJobStatus.Failed) { TrainingFailed?.Invoke(response.FailureReason); break; }
                // Stopped is compared by its string value, and when there is no failure reason the
                // event receives "Stopped".
                if (jobStatus.Value == "Stopped") { TrainingFailed?.Invoke(response.FailureReason ?? jobStatus.Value); break; }

                await CheckLogStreamAsync();
                await Task.Delay(10000);
            }
        }

        private async Task CheckLogStreamAsync()
        {
            // When the stream is still unknown and the lookup fails, this pass waits 5 seconds
            // more and skips reading logs, making that pass about 15 seconds long.
            if (_logStreamName == null && !await TrySetLogStreamNameAsync())
            {
                await HandleLogStreamNotFoundAsync();
                return;
            }

            await GetLogEventsAsync();
        }

        private async Task<bool> TrySetLogStreamNameAsync()
        {
            var logStreamsResponse = await _cloudWatchClient.DescribeLogStreamsAsync(new DescribeLogStreamsRequest {
                LogGroupName = _logGroupName,
                OrderBy = "LastEventTime",
                Descending = true });

            // Streams are ordered by latest event, newest first, so the most recent stream
            // containing the job name wins. Only the streams in this single response are searched.
            _logStreamName = logStreamsResponse.LogStreams.FirstOrDefault(stream => stream.LogStreamName.Contains(JobName))?.LogStreamName;
            return _logStreamName != null;
        }

        private async Task HandleLogStreamNotFoundAsync()
        {
            await Task.Delay(5000);
        }

        private async Task GetLogEventsAsync()
        {
            var logEventsRequest = CreateLogEventsRequest();
            var logEventsResponse = await _cloudWatchClient.GetLogEventsAsync(logEventsRequest);

            // Saving the forward token makes the next call return only events after this batch.
            _nextToken = logEventsResponse.NextForwardToken;
            ProcessLogEvents(logEventsResponse.Events);
        }

        private GetLogEventsRequest CreateLogEventsRequest()
        {
            return new GetLogEventsRequest
            {
                LogGroupName = _logGroupName,
                LogStreamName = _logStreamName,
                NextToken = _nextToken,
                StartFromHead = _nextToken == null,
            };
        }

        private void ProcessLogEvents(List<OutputLogEvent> logEvents)
        {
            foreach (var logEvent in logEvents)
            {
                if (IsLogEventRelevant(logEvent))
                {
                    LogMessageReceived?.Invoke(logEvent.Message);
                }
            }
        }

        private bool IsLogEventRelevant(OutputLogEvent logEvent)
        {
            // A message matches if it contains any keyword, ignoring case; an empty keyword list
            // lets no message through.
            return _keywords.Any(keyword => logEvent.Message.Contains(keyword, StringComparison.OrdinalIgnoreCase));
        }
    }
}
