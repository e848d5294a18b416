/*
 * Generate calls the subclass's GenerateDocument, which fills the shared Document, then serializes
 * it into Result. Any exception lands in ErrorInfo instead, leaving Result unset. One Document
 * exists per instance, so a second Generate call works on the same document again.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public abstract class RestCrudFlowGeneratorBase
    {
        protected RDataflowDocument Document;

        protected RestCrudFlowGeneratorBase()
        {
            Document = new RDataflowDocument();
        }

        public Response<string> Generate()
        {
            Response<string> response = new();

            try
            {
                GenerateDocument();
                response.Result = Document.Serialize();
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
            }

            return response;
        }

        public abstract RDataflowDocument GenerateDocument();
    }
}
