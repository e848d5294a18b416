// Stand-in for the AWS SageMaker clients, written from the product's calls: what every client call does here.
using System.Net;
using Amazon.Runtime;

namespace Amazon.SageMaker.Internal
{
    /// <summary>Builds the failure every client call ends in: the AWS service cannot be reached from this host.</summary>
    internal static class Unreachable
    {
        public static Task<T> Fail<T>(string service, RegionEndpoint region, string operation, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var where = region == null ? "" : $" in region {region.SystemName}";
            var message = $"{service}{where} is unreachable: no AWS endpoint can be reached from this host ({operation} was not sent).";
            return Task.FromException<T>(new AmazonServiceException(message, ErrorType.Unknown, "ServiceUnavailable", null, HttpStatusCode.ServiceUnavailable));
        }
    }
}
