/*
 * Holds the job status that the Bulk API returns when a job is created, polled or changed. Each
 * property reads the matching JSON key, and IsDone computes completion from the batch counts.
 */
using System;
using Newtonsoft.Json;

namespace Selmerel.Salesforce
{
    public class SfJobInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("operation")]

        public string Operation { get; set; }

        [JsonProperty("object")]

        public string Object { get; set; }

        [JsonProperty("createdById")]

        public string CreatedById { get; set; }

        [JsonProperty("createdDate")]

        public DateTime CreatedDate { get; set; }

        [JsonProperty("concurrencyMode")]

        public string ConcurrencyMode { get; set; }

        [JsonProperty("lineEnding")]

        public string LineEnding { get; set; }

        [JsonProperty("columnDelimiter")]

        public string ColumnDelimiter { get; set; }

        [JsonProperty("contentType")]

        public string ContentType { get; set; }

        [JsonProperty("systemModStamp")]

        public DateTime SystemModStamp { get; set; }

        [JsonProperty("state")]

        public string State { get; set; }

        [JsonProperty("numberBatchesQueued")]

        public int NumberBatchesQueued { get; set; }

        [JsonProperty("numberBatchesInProgress")]

        public int NumberBatchesInProgress { get; set; }

        [JsonProperty("numberBatchesCompleted")]

        public int NumberBatchesCompleted { get; set; }

        [JsonProperty("numberBatchesFailed")]

        public int NumberBatchesFailed { get; set; }

        [JsonProperty("numberBatchesTotal")]

        public int NumberBatchesTotal { get; set; }

        [JsonProperty("numberRecordsProcessed")]

        public int NumberRecordsProcessed { get; set; }

        [JsonProperty("numberRecordsFailed")]

        public int NumberRecordsFailed { get; set; }

        [JsonProperty("numberRetries")]

        public int NumberRetries { get; set; }

        [JsonProperty("apiVersion")]

        public string ApiVersion { get; set; }

        [JsonProperty("totalProcessingTime")]

        public int TotalProcessingTime { get; set; }

        [JsonProperty("apiActiveProcessingTime")]

        public int ApiActiveProcessingTime { get; set; }

        /// <summary>
        /// The JSON key starts with a capital letter while the property starts lower case; Json.NET
        /// matches this key without regard to case when deserializing.
        /// </summary>
        [JsonProperty("ApexProcessingTime")]

        public int apexProcessingTime { get; set; }

        [JsonProperty("errorMessage")]

        public string ErrorMessage { get; set; }

        /// <summary>
        /// True when completed plus failed batches equal the total, or when the state is "Aborted".
        /// For example, total 3, completed 2 and failed 1 give true, and a job with all three
        /// counts at zero also counts as done.
        /// </summary>
        public bool IsDone
        {
            get { return NumberBatchesTotal == NumberBatchesCompleted + NumberBatchesFailed || State == "Aborted"; }
        }
    }
}
