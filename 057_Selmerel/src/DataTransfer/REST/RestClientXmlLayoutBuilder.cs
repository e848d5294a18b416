/*
 * Builds a REST client's output layout from a sample XML response. The response must be non-empty
 * and pass ValidateResponse, or a no-content or bad-request exception is thrown. XML references
 * are removed, an XML schema is inferred and serialized to XSD, and that XSD becomes meta named
 * after the output top meta. The meta is stored as response 0 with HTTP code 200, and the output
 * layout is rebuilt.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using Selmerel.DataTransfer.REST.REST_Flows;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.REST
{
    public sealed class RestClientXmlLayoutBuilder : RestClientLayoutBuilder
    {
        public RestClientXmlLayoutBuilder(DataflowItemDataRestOpenApi itemData) : base(itemData)
        {
        }  
        
        protected override void SetBody(RecordObject layout)
        {
            var bodyTemplateMeta = layout.Meta.GetReferencedAt(0);
            // Creates a new object whose meta is dictated by the meta of member 0 of the body
            layout.Referenced[0] = new RecordObject(bodyTemplateMeta);
        }
        
        /// <summary>
        /// Runs the synchronous build through AsyncHelpers.Start and awaits it.
        /// </summary>
        public override async Task BuildLayoutWithResponseAsync(string response)
        {
             await AsyncHelpers.Start(() => BuildLayoutWithResponse(response), default);
        }

        /// <summary>
        /// A null or empty response throws the no-content exception. A response that fails
        /// validation throws a bad-request exception carrying the validation message.
        /// </summary>
        public override void BuildLayoutWithResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                throw new SelmerelApiNoContentException(Messages.ApiReturnedEmptyResponse.Text);
            }
            
            var (isSuccessfulResponse, errorMessage) = ValidateResponse(response);
            if (!isSuccessfulResponse)
            {
                throw new SelmerelApiBadRequestException(errorMessage);
            }
            
            BuildLayoutWithXML(response);
        }

        /// <summary>
        /// Skips the emptiness and validation checks, so callers passing raw XML here bypass them.
        /// </summary>
        public void BuildLayoutWithXML(string response)
        {
            string responseWithoutReferences = XmlParserForSOAP.RemoveReferencesFromXML(response);
            
            var schema = new XmlSchemaBuilder()
                        .BuildFromXml(responseWithoutReferences, false);
            
            var xsd = XmlConverter.GetXml(schema);
            var outputMeta = new XmlTextMetaBuilder(xsd, ItemData.GetOutputTopMetaName())
                .Build();

            // Needs at least one entry in RestApiResponses.
            ItemData.RestApiResponses[0].ResponseMeta = outputMeta;
            ItemData.RestApiResponses[0].HttpCode = 200;
            
            ItemData.BuildOutputLayout(true);
        }
    }
}
