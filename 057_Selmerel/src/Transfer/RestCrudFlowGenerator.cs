/*
 * Produces the serialized dataflow document for one CRUD endpoint. Actions are added first, then
 * maps, then the name and the auto-layout flag. The result, or the caught exception, is returned
 * inside a Response.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

class RestCrudFlowGenerator
{
    private RDataflowDocument Document;
    private DbEndpointCrudInfo CrudEpInfo { get; }

    public RestCrudFlowGenerator(DbEndpointCrudInfo crudEndpointInfo)
    {
        Document = new RDataflowDocument();
        CrudEpInfo = crudEndpointInfo;
    }

    public Response<string> Generate()
    {
        var response = new Response<string>();
        try
        {
            AddActions();
            AddMaps();

            Document.Name = CrudEpInfo.GetFlowName();
            // Set so the layout is arranged automatically the next time the document is loaded.
            Document.AutoLayoutOnNextLoad = true;

            response.Result = Document.Serialize();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    private void AddActions()
    {
        new CrudActionsGenerator(CrudEpInfo).Run(Document);
    }

    private void AddMaps()
    {
        new CrudMapper(CrudEpInfo).Map(Document);
    }
}
