// Stand-in for Google.Cloud.BigQuery.V2.BigQueryJob (no registry here serves the BigQuery client), written from
// the product's calls (PollUntilCompleted, ThrowOnAnyError). BigQuery cannot be reached from here: polling throws
// Google.GoogleApiException saying that the service is unreachable.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>A job running in BigQuery.</summary>
    public class BigQueryJob
    {
        public BigQueryJob(string projectId, string jobId)
        {
            ProjectId = projectId;
            JobId = jobId;
        }

        public string ProjectId { get; }

        public string JobId { get; }

        /// <summary>Waits until the job ends and returns its final state.</summary>
        public BigQueryJob PollUntilCompleted() => throw Unreachable.Fail(ProjectId, "jobs.get");

        /// <summary>Returns this job; a job here never holds errors, since none can be run.</summary>
        public BigQueryJob ThrowOnAnyError() => this;
    }
}
