/*
 * Exposes a settable list of XML node descriptions for SOAP XML support.
 */
using System.Collections.Generic;

namespace Selmerel.DataTransfer.REST;

public interface ISupportSOAPXml
{
    List<XmlNodeInformation> XmlNodes { get; set; }
}
