/*
 * Extension helpers that turn the product's data contracts into OpenAPI pieces. They serialize a
 * document to V3 JSON, map REST methods and parameter locations onto OpenAPI enums, make schema
 * keys unique, and build schemas and parameters from fields. MapDataTypeToOpenApiType is the
 * single DataType-to-type-string table, shared by ToSchemaField and ToOpenApiParameter, so a
 * change there affects both.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Writers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Selmerel.DataContracts;


namespace Selmerel.Transfer
{
    public static class SwaggerExtensions
    {
        public static string ToSwaggerString(this OpenApiDocument document)
        {
            OpenApiJsonWriter jsonWriter;

            using (var strWriter = new StringWriter())
            {
                jsonWriter = new OpenApiJsonWriter(strWriter);
                document.SerializeAsV3(jsonWriter);
                // The text is read inside the using block, after SerializeAsV3 has written
                // everything into the StringWriter.
                return strWriter.ToString();
            }
        }

        public static void RemoveOperationType(this OpenApiPathItem pathItem, SwaggerOperationContext context)
        {
            var method = context.OperationType;
            // Clearing any operation already stored for this HTTP method lets the caller add a new
            // one without a duplicate-key exception.
            pathItem.Operations.Remove(method);
        }
        
        public static OperationType GetOperationType(this RestMethod method)
        {
            // The method's description text, not its enum name, is what gets parsed into an
            // OperationType member.
            return (OperationType)EnumProcessor.Parse(typeof(OperationType), method.GetDescription());
        }

        public static string GetUniqueKey(this IDictionary<string, OpenApiSchema> schemas, string key)
        {
            // A key that is not yet taken is returned unchanged, without any suffix.
            if (!schemas.ContainsKey(key))
            {
                return key;
            }

            // Suffixes count up from 1 until a free key appears. For "Order" with "Order" and
            // "Order_1" taken, the loop tries "Order_1", then returns "Order_2".
            int index = 1;
            string newKey;

            do
            {
                newKey = $"{key}_{index++}";
            } while (schemas.ContainsKey(newKey));

            return newKey;
        }

        public static OpenApiSchema ToSchemaField(this BaseField field)
        {
            var schemaField = new OpenApiSchema
            {
                Title = field.Name,
                Description = field.Description,
                Nullable = field.AllowsNull,
            };

            // Any leaves Type unset so the schema accepts a value of any type, instead of the
            // "object" the mapping would give.
            if (field.DataType != DataType.Any)
            {
                schemaField.Type = MapDataTypeToOpenApiType(field.DataType);
            }

            return schemaField;
        }

        /// <summary>
        /// The schema type comes from MapDataTypeToOpenApiType, as in schema fields, so for
        /// example Real becomes "number".
        /// </summary>
        public static OpenApiParameter ToOpenApiParameter(this RecordField field)
        {
            // Location comes from GetLocation, so FormData fields appear as query parameters.
            var parameter = new OpenApiParameter
            {
                In = GetLocation(field.ParameterType),
                Name = field.Name,
                Required = field.RestParameterRequired,
                Description = field.ParameterDescription,
                Schema = new OpenApiSchema { Type = MapDataTypeToOpenApiType(field.DataType) }
            };

            return parameter;
        }
        
        private static ParameterLocation GetLocation(RestParameterLocationType parameter)
        {
            // Route, QueryString, FormData and Header are mapped explicitly. Any other value is
            // parsed by name into ParameterLocation, and Enum.Parse throws ArgumentException when
            // no member has that name.
            return parameter switch
            {
                RestParameterLocationType.Route => ParameterLocation.Path,
                RestParameterLocationType.QueryString => ParameterLocation.Query,
                RestParameterLocationType.FormData => ParameterLocation.Query,
                RestParameterLocationType.Header => ParameterLocation.Header,
                _ => (ParameterLocation)Enum.Parse(typeof(ParameterLocation), parameter.ToString())
            };
        }

        private static string MapDataTypeToOpenApiType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Integer:
                    return "integer";

                case DataType.Real:
                    return "number";

                case DataType.String:
                    return "string";

                case DataType.Boolean:
                    return "boolean";

                // Date, Time, Guid, Binary, Json and Xml all become "string". No format is set
                // here, so the schema does not tell these apart.
                case DataType.Date:
                    return "string";

                // The "null" type string is returned as is, not mapped to Nullable.
                case DataType.Null:
                    return "null";

                case DataType.Time:
                    return "string";

                case DataType.Guid:
                    return "string";

                case DataType.Any:
                    return "object";

                case DataType.Binary:
                    return "string";

                case DataType.Decimal:
                    return "number";

                case DataType.Json:
                    return "string";

                // The array types get "array" with no item schema set here.
                case DataType.ByteArray:
                case DataType.Int16Array:
                case DataType.Int32Array:
                case DataType.Int64Array:
                    return "array";

                case DataType.ComplexVariant:
                case DataType.Record:
                case DataType.Collection:
                case DataType.Dictionary:
                    return "object";

                case DataType.DataTable:
                case DataType.DataSet:
                    return "object";

                case DataType.Xml:
                    return "string";

                // Any DataType not listed above falls back to "string".
                default: 
                    return "string"; 
            }
        }
    }
}
