/*
 * Flat, string-based description of one endpoint flow and its deployment, with the request
 * processing type held as text.
 */
namespace Selmerel.DataContracts
{
    public class EndpointsFlowGenerationDetail
    {     
        public long DeploymentId { get; set; }
        public string Resource { get; set; }
        public string FlowPath { get; set; }
        public string Method { get; set; }
        public string DeploymentName { get; set; }
        public string RequestProcessingType { get; set; }
    }
}
