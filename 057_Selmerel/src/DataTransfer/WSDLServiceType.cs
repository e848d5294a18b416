/*
 * Holds one WSDL service's name and its list of ports.
 */
using System.Collections.Generic;

namespace Selmerel.DataTransfer
{
    public class WSDLServiceType
    {
        public string Name { get; set; }
        public List<PortWSDL> Ports { get; set; }
    }
}
