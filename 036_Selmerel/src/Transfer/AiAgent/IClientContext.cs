/*
 * Lets the AI side ask the client for context by answering a request packet with a response
 * packet. The client can also report its open documents, the active document's name, and a
 * document's text, schema descriptor or JSON schema. Separate interfaces build window info for
 * data prep, data model and report miner windows from option objects.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Selmerel.Transfer.AiAgent
{
    public interface IClientContext
    {
        AiResponsePacket ProvideClientContext(AiRequestPacket request);
        IEnumerable<string> GetOpenDocuments();
        string GetActiveDocumentName();
        string GetDocumentText(string documentPath=null);
        string GetSchemaDescriptor(string documentPath = null);
        string GetJsonSchema(string documentPath = null);
    }

    public interface IDataPrepClientContext
    {
        Selmerel.Core.AI.AiDataPrepWindowInfo GetAiDataPrepWindowInfo(AiDataPrepWindowOptions options);
    }
    public interface IDataModelClientContext
    {
        Selmerel.Core.AI.AiDataModelWindowInfo GetAiDataModelWindowInfo(AiDataModelWindowOptions options);
    }
    public interface IReportMinerClientContext
    {
        Selmerel.Core.AI.AiReportMinerWindowInfo GetAiReportMinerWindowInfo(AiReportMinerWindowOptions options);
    }
}
