using System.Text;
using System.IO;
using System.Xml;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Reads records from a webservice source
/// </summary>
internal class WebserviceRecordReader : XmlRecordReader
{
   
    private Stream _ServiceStream;

    public WebserviceRecordReader(WebServiceLayout layout) : base(layout, null)
    {
    }

    /// <summary>
    /// Returns the webservice stream
    /// </summary>  
    protected Stream ServiceStream
    {
        get { return _ServiceStream; }
    }

    private WebServiceLayout WebServiceLayout
    {
        // Null when Layout is not a WebServiceLayout.
        get { return Layout as WebServiceLayout; }
    }

    /// <summary>
    /// Creates an instance of XmlDataReader
    /// </summary>
    protected override XmlDataReader CreateDataReader()
    {
        return new WebServiceDataReader(ServiceStream, WebServiceLayout.XmlSchema, WebServiceLayout.TopMeta)
        {
            Context = Context
        };
    }

    public override void Open()
    {
        var caller = new WebserviceCaller
        {
            EndpointUrl = WebServiceLayout.EndpointUrl, 
            CallInputBody = WebServiceLayout.XmlInputParameterText, 
            OperationName = WebServiceLayout.OperationFullPath
        };

        var soapResult = caller.Call() ;

        XmlDocument soapXmlDoc = new XmlDocument();
        soapXmlDoc.LoadXml(soapResult);

        // Only the inner XML of the first element with local name Body is kept, so the envelope and header
        // never reach the record reader.
        var soapBody = soapXmlDoc.GetElementsByTagName("Body", "*")[0].InnerXml;

        var byteArray = Encoding.UTF8.GetBytes(soapBody);
        _ServiceStream = new MemoryStream(byteArray);            
       
        // The stream is assigned first, because CreateDataReader hands ServiceStream to the data
        // reader.
        base.Open();
    }

    protected override void OnClose()
    {
        ServiceStream.Close();
    }
}
