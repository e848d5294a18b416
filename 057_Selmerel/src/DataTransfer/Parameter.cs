/*
 * Describes one WSDL operation parameter: its name, a DataType mapped from the WSDL type string, a
 * default value, and where it travels in a REST request, which comes from the operation's input
 * body kind. ParameterCollection is a plain list of these parameters.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public class WSDLParameter
    {
        public WSDLParameter(string name, string type, string defaultValue, OperationBody operationInputBodyType)
        {
            this.Name = name;
            this.Type = XmlConstants.MapToEnum(type);
            this.DefaultValue = defaultValue;
            // Computed once here from the body kind; setting other properties later does not
            // recompute it.
            this.LocationType = GetRestParameterLocationType(operationInputBodyType);
        }

        private RestParameterLocationType GetRestParameterLocationType(OperationBody operationInputBodyType)
        {
            // Query and header bodies keep their own locations, URL-encoded and XML bodies both
            // map to Body, and any other body kind gives Undefined.
            return operationInputBodyType switch
            {
                OperationBody.QueryParameter => RestParameterLocationType.Query,
                OperationBody.HeaderParameter => RestParameterLocationType.Header,
                OperationBody.UrlEncodedParametersBody or OperationBody.XmlBody => RestParameterLocationType.Body,
                _ => RestParameterLocationType.Undefined,
            };
        }

        public string Name { get; set; }
        public DataType Type { get; set; }
        public string DefaultValue { get; set; }
        public RestParameterLocationType LocationType { get; set; }
    }

    public class ParameterCollection : List<WSDLParameter>
    {
    }
}
