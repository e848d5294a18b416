/*
 * Stores one REST endpoint of a deployment as a persistable record, compares it with endpoint
 * details from the data contracts, and turns it into a display object. The request processing type
 * is kept as its description string and mapped back to the enum with EnumProcessor. A filter type
 * selects rows of the same table by equality on its columns.
 */
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    [PersistableTable]
    public class RestApiEndpoints : PersistableTableBase
    {
        public long DeploymentConfigId { get; set; }
        public string EndPointPath { get; set; }
        public RestMethod RestMethod { get; set; }
        public string FlowPath { get; set; }
        public long TraceSessionId { get; set; }
        public string RequestProcessingType { get; set; }
        public bool RequiresNoAuth { get; set; }

        /// <summary>
        /// True only when path, method, flow path and processing type all agree. Method and request
        /// type are compared through their description strings, and epDetails.FlowPath must not be
        /// null. DeploymentConfigId, TraceSessionId and RequiresNoAuth are not compared.
        /// </summary>
        public bool IsEqual(DataContracts.EndpointDetails epDetails)
        {
            return    EndPointPath == epDetails.EndPointPath 
                   && RestMethod.GetDescription() == epDetails.Method 
                   && FlowPath == epDetails.FlowPath.RelativePath
                   && RequestProcessingType == EnumProcessor.GetDescription<DataContracts.RequestProcessingType>(epDetails.RequestType);
        }
    }

    public static class RestApiEndpointsExtensionMethods
    {
        /// <summary>
        /// DeploymentId in the display object is filled from the record's own Id, not from
        /// DeploymentConfigId, and the stored description string is turned back into a
        /// RequestProcessingType value.
        /// </summary>
        public static EndpointDetailsDisplayObject ToDisplayObject(this RestApiEndpoints item)
        {
            return new EndpointDetailsDisplayObject
            {
                DeploymentId = item.Id,
                Resource = item.EndPointPath,
                RestMethod = item.RestMethod,
                FlowPath = new FilePath { RelativePath = item.FlowPath },
                IsActive = item.IsActive,
                RequestType = (RequestProcessingType)EnumProcessor.GetValueForDescription(typeof(RequestProcessingType), item.RequestProcessingType)
            };
        }
    }

    [PersistableTable(TableName = "RestApiEndpoints")]
    public class RestApiEndpointsFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string EndPointPath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string RestMethod { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public bool IsActive { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string FlowPath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentConfigId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string RequestProcessingType { get; set; }
    }
}
