/*
 * Holds one WSDL port with its name, address and operations; BaseUrl and Resource split the
 * address again on every read and are left out of JSON.
 */
using Selmerel.DataContracts;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selmerel.DataTransfer
{
    public class PortWSDL
    {
        public string Name { get; set; }
        public string Address { get; set; }

        [JsonIgnore]
        public string BaseUrl => new UrlUtility(Address).BaseUrl;

        [JsonIgnore]
        public string Resource => new UrlUtility(Address).ResourceUrl;
        public List<OperationWSDL> Operations { get; set; }
    }
}
