/*
 * Holds the user-set settings for a vector database job, each exposed through a Parameterize
 * attribute, with defaults for provider, index name, environment, a dimension of 1024 and a write
 * batch size of 100. Verify reports an error only when IndexName is null, empty or whitespace; the
 * other values go unchecked.
 */
using System;
using Selmerel.Core;

namespace Selmerel.VectorDb
{
    public class VectorDbOptions: IVerifiable
    {
        [Parameterize(19, ValueType = ParameterValueType.EnumList)]
        public VectorDbProviderType ProviderType { get; set; } = VectorDbProviderType.Pinecone;

        [Parameterize(20)]
        public string IndexName { get; set; } = "sampleknowledgebase";

        [Parameterize(21)]
        public string Environment { get; set; } = "gcp-starter";

        [Parameterize(22)]
        public int VectorDimension { get; set; } = 1024;

        [Parameterize(23)]
        public MetricType Metric { get; set; }

        [Parameterize(24)]
        public bool CreateOrReplaceIndex { get; set; }

        [Parameterize(25)]
        public int WriteBatchSize { get; set; } = 100;

        [Parameterize(26)]
        public VectorDbWriteAction WriteAction { get; set; }

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if(string.IsNullOrWhiteSpace(IndexName))
                context.AddError("IndexName", "Index name is required.");
        }
    }
}
