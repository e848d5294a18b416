/*
 * Converts a WSDL document into a RestApiSet. WSDLParser reads a stream or a file path, and only
 * the first service is mapped. Its first port supplies the description and base URL, and each
 * operation of the non-SOAP 1.2 ports becomes a RestOperation filed under its action URL. The
 * result is built in the ApiSet field, so one instance keeps the last result and concurrent reads
 * would share it. Failures inside Fill become PostmanException, and the Read methods then rewrap
 * every failure as a plain Exception with a localized message.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts
{
    public class WsdlReader
    {
        /// <summary>
        /// Holds the set under construction; each successful Read replaces it.
        /// </summary>
        private RestApiSet? ApiSet;

        public RestApiSet Read(Stream stream)
        {
            try
            {
                var wsdlObj = new WSDLParser().Parse(stream);
                return MapWsdlToRestApi(wsdlObj);
            }
            catch (Exception e)
            {
                // Parse errors, an empty service list and a missing base URL all end here; only
                // the message is kept, and the original exception is not attached as the inner
                // exception.
                var message = string.Format(Messages.FailedToDownloadWSDLFromURL.Text, e.Message);
                throw new Exception(message);
            }
        }

        public RestApiSet Read(string filePath)
        {
            try
            {
                var wsdlObj = new WSDLParser().Parse(filePath);
                return MapWsdlToRestApi(wsdlObj);
            }
            catch (Exception e)
            {
                var message = string.Format(Messages.InvalidWsldFile.Text, filePath, e.Message);
                throw new Exception(message);
            }
        }

        private RestApiSet MapWsdlToRestApi(List<WSDLServiceType> wsdlObj)
        {
            // An empty list, or a null first element, throws NoServicesFoundInTheProvidedWSDLFile,
            // which Read then rewraps.
            if (wsdlObj.FirstOrDefault() == null)
            {
                throw new Exception(Messages.NoServicesFoundInTheProvidedWSDLFile.Text);
            }
            return GetRestApiSet(wsdlObj);
        }

        private RestApiSet GetRestApiSet(List<WSDLServiceType> wsdlObj)
        {
            // Services after the first are ignored.
            Fill(wsdlObj.FirstOrDefault());
            return ApiSet;
        }

        private  void Fill(WSDLServiceType wsdlService)
        {
            if (wsdlService == null)
            {
                return;
            }
            try
            {
                // The title is the service name passed through MakeValidName; the description and
                // base URL both come from the first port.
                ApiSet = new RestApiSet
                {
                    Title = Common.MakeValidName(wsdlService?.Name),
                    Description = wsdlService.Ports.FirstOrDefault()?.Name,
                    BaseUrl = wsdlService.Ports.FirstOrDefault()?.BaseUrl
                };
                // This check reads ApiSet, so it must follow construction; it throws before any
                // paths are built when the base URL is null or blank.
                ThrowBaseUrlNull();
                ApiSet.Paths = GetPaths(wsdlService);
                ApiSet.SecuritySchemes = GetSecuritySchemes(wsdlService);
            }
            catch (Exception ex)
            {
                // Only the message is carried over into the PostmanException.
                throw new PostmanException(ex.Message);
            }
        }

        private void ThrowBaseUrlNull()
        {
            if (String.IsNullOrWhiteSpace(ApiSet.BaseUrl))
            {
                throw new Exception(Messages.NullOrEmptyBaseUrl.Text);
            }
        }

        private List<RestApiSecurity> GetSecuritySchemes(WSDLServiceType wsdlServiceType)
        {
            // Always returns an empty list, so the mapped set has no security schemes.
            return new List<RestApiSecurity>();
        }

        private NamedObjectList<RestPath> GetPaths(WSDLServiceType wsdlServiceType)
        {
            var paths = new NamedObjectList<RestPath>();

            wsdlServiceType.Ports?.ForEach(portWsdl =>
            {
                // Ports whose name contains soap12 in any letter case are skipped, so their
                // operations are not added.
                if (portWsdl.Name.ToLower().Contains("soap12"))
                {
                    return;
                }

                portWsdl?.Operations.ForEach(wsdlOperation =>
                {
                    // The path entry is keyed by the operation's action URL, and each operation is
                    // appended to that entry's Operations.
                    var restPath = paths.AddOrGet(wsdlOperation.ActionUrl);
                    var operation = BuildNewRestOperation(wsdlOperation);
                    restPath.Operations.Add(operation);
                });
            });

            return paths;
        }

        private RestOperation BuildNewRestOperation(OperationWSDL wsdlOperation)
        {
            var operation = new RestOperation();
            PopulateRequest(operation, wsdlOperation);
            PopulateResponse(operation, wsdlOperation);
            return operation;
        }

        private void PopulateResponse(RestOperation restOperation, OperationWSDL wsdlOperation)
        {
            // When the operation has no output body, a placeholder meta named "Body" is used
            // instead.
            var restResponse = new RestResponse
            {
                ResponseMeta = wsdlOperation.GetOutputBody() ?? RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body")
            };
            restOperation.Responses.Add(restResponse);
        }

        private void PopulateRequest(RestOperation restOperation, OperationWSDL wsdlOperation)
        {
            restOperation.ResourcePath = wsdlOperation.Resource;
            restOperation.Method = GetRestMethod(wsdlOperation.HttpVerb);
            restOperation.Description = wsdlOperation.Description;
            restOperation.Summary = wsdlOperation.Name;
            restOperation.InputContentType = wsdlOperation.InputContentType;
            restOperation.RequestMeta = wsdlOperation.GetInputBody();
            restOperation.RestParameterPropertiesList = wsdlOperation.GetParams();
            restOperation.InputText = wsdlOperation.RawInput;
            // The operation name serves as both the Summary and the OperationId.
            restOperation.OperationId = wsdlOperation.Name;
        }

        /// <summary>
        /// Returns the Rest Method based on the given Http Verb.
        /// </summary>
        public static string GetRestMethod(string httpVerb)
        {
            // Matching ignores case, so "PUT" gives Put's description, while "get" or any
            // unrecognised verb such as "head" falls to Get.
            var restMethod = string.Empty;
            switch (httpVerb.ToLower())
            {
                case "post":
                    restMethod = RestMethod.Post.GetDescription();
                    break;
                case "delete":
                    restMethod = RestMethod.Delete.GetDescription();
                    break;
                case "put":
                    restMethod = RestMethod.Put.GetDescription();
                    break;
                case "patch":
                    restMethod = RestMethod.Patch.GetDescription();
                    break;
                default:
                    restMethod = RestMethod.Get.GetDescription();
                    break;
            }

            return restMethod;
        }
    }
}
