using System.ServiceModel;

namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// The address SoapClient posts its envelopes to.
    /// </summary>
    public class SoapEndpoint
    {
        public EndpointAddress Address { get; set; }
    }
}
