// Stand-in for Amazon.CloudWatchLogs.AmazonCloudWatchLogsClient and the models the product uses, written from the
// product's calls. CloudWatch Logs cannot be reached from here: each call fails with AmazonServiceException saying
// that the service is unreachable.
using System.Net;
using Amazon.CloudWatchLogs.Model;
using Amazon.Runtime;

namespace Amazon.CloudWatchLogs
{
    /// <summary>Client for the Amazon CloudWatch Logs service.</summary>
    public class AmazonCloudWatchLogsClient : IDisposable
    {
        private readonly AWSCredentials _credentials;
        private readonly RegionEndpoint _region;

        public AmazonCloudWatchLogsClient(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
        {
            _credentials = new BasicAWSCredentials(awsAccessKeyId, awsSecretAccessKey);
            _region = region;
        }

        public Task<DescribeLogStreamsResponse> DescribeLogStreamsAsync(DescribeLogStreamsRequest request, CancellationToken cancellationToken = default)
            => Fail<DescribeLogStreamsResponse>("DescribeLogStreams", cancellationToken);

        public Task<GetLogEventsResponse> GetLogEventsAsync(GetLogEventsRequest request, CancellationToken cancellationToken = default)
            => Fail<GetLogEventsResponse>("GetLogEvents", cancellationToken);

        private Task<T> Fail<T>(string operation, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var where = _region == null ? "" : $" in region {_region.SystemName}";
            var message = $"Amazon CloudWatch Logs{where} is unreachable: no AWS endpoint can be reached from this host ({operation} was not sent).";
            return Task.FromException<T>(new AmazonServiceException(message, ErrorType.Unknown, "ServiceUnavailable", null, HttpStatusCode.ServiceUnavailable));
        }

        public void Dispose()
        {
        }
    }
}

namespace Amazon.CloudWatchLogs.Model
{
    public class DescribeLogStreamsRequest
    {
        public string LogGroupName { get; set; }
        public string OrderBy { get; set; }
        public bool Descending { get; set; }
    }

    public class DescribeLogStreamsResponse
    {
        public List<LogStream> LogStreams { get; set; } = new();
    }

    public class LogStream
    {
        public string LogStreamName { get; set; }
    }

    public class GetLogEventsRequest
    {
        public string LogGroupName { get; set; }
        public string LogStreamName { get; set; }
        public string NextToken { get; set; }
        public bool StartFromHead { get; set; }
    }

    public class GetLogEventsResponse
    {
        public string NextForwardToken { get; set; }
        public List<OutputLogEvent> Events { get; set; } = new();
    }

    public class OutputLogEvent
    {
        public string Message { get; set; }
    }
}
