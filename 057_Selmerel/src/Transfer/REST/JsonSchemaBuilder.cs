/*
 * Turns two kinds of model description into NJsonSchema objects: IMetaObject trees, which are
 * rebuilt in full on every call, and AType graphs, whose schemas are cached by type name in a
 * dictionary that belongs to the builder. Each public Build runs the matching recursive BuildImp
 * and then copies the whole cache into the root's definitions. A builder reused across calls
 * therefore carries schemas from earlier AType builds into later results. Data types pass through
 * two GetJSchemaType overloads that fall back to string.
 */
using System.Collections.Generic;
using Selmerel.Core;
using NJsonSchema;

namespace Selmerel.Transfer.Rest;

public class JsonSchemaBuilder
{
    private readonly Dictionary<string, JsonSchema> Schemas = new();

    public JsonSchema Build(AType aType)
    {
        JsonSchema schema = BuildImp(aType);
        AddDefinitions(schema);

        return schema;
    }

    public JsonSchema Build(IMetaObject meta)
    {
        JsonSchema schema = BuildImp(meta);
        AddDefinitions(schema);

        return schema;
    }

    /// <summary>
    /// Copies every cached AType schema into the "definitions" of the root. A build from
    /// IMetaObject adds nothing to the cache, so it gets no definitions unless an AType build ran
    /// earlier on this instance.
    /// </summary>
    private void AddDefinitions(JsonSchema schema)
    {
        foreach (KeyValuePair<string, JsonSchema> keyValuePair in Schemas)
        {
            schema.Definitions[keyValuePair.Key] = keyValuePair.Value;
        }
    }

    private JsonSchema BuildImp(IMetaObject meta)
    {
        var schema = new JsonSchema
        {
            Title = meta.Name,
            Type = JsonObjectType.Object,
            Description = meta.GetDescription()
        };

        // Elements, referenced objects and children all go into one Properties map keyed by name,
        // so a name used twice in the same object collides.
        foreach (IMetaElement element in meta.Elements)
        {
            schema.Properties.Add(element.Name, new JsonSchemaProperty
            {
                Type = GetJSchemaType(element.DataType),
                Description = element.GetDescription()
            });
        }

        // A referenced object becomes a single nested object through Reference. Nothing is cached
        // on this path, so each occurrence gets a freshly built schema.
        foreach (IMetaObject mmb in meta.Referenced)
        {
            schema.Properties.Add(mmb.Name, new JsonSchemaProperty { Reference = BuildImp(mmb) });
        }

        // Children become array properties whose Item is the child's schema; for example, an
        // orderItems child gives an array of orderItems objects.
        foreach (IMetaObject obj in meta.Children)
        {
            JsonSchema childSchema = BuildImp(obj);

            var objectSchema = new JsonSchemaProperty
            {
                Type = JsonObjectType.Array,
                Item = childSchema
            };

            schema.Properties.Add(obj.Name, objectSchema);
        }

        return schema;
    }

    private JsonSchema BuildImp(AType aType)
    {
        // A cache hit returns the stored schema object itself, not a copy.
        if (Schemas.TryGetValue(aType.name, out JsonSchema def))
            return def;

        var schema = new JsonSchema
        {
            Title = aType.name,
            Type = JsonObjectType.Object,
            Description = aType.Description
        };

        // The schema is stored before its columns and members are walked, so the cache already
        // holds this instance while its properties are still being added.
        Schemas[aType.Name] = schema;

        foreach (AColumn column in aType.columns)
        {
            schema.Properties.Add(column.name, new JsonSchemaProperty
            {
                Type = GetJSchemaType(column.dataType),
                Description = column.Description
            });

            if (column.isRequired)
                schema.RequiredProperties.Add(column.Name);
        }

        foreach (AMember member in aType.members)
        {
            JsonSchema childSchema = BuildImp(member.aType);

            // Collection members wrap the child schema as an array Item, while single members
            // point at it through Reference.
            if (member.isCollection)
            {
                var objectSchema = new JsonSchemaProperty
                {
                    Type = JsonObjectType.Array,
                    Item = childSchema
                };

                schema.Properties.Add(member.name, objectSchema);
            }
            else
            {
                schema.Properties.Add(member.name, new JsonSchemaProperty { Reference = childSchema });
            }
        }

        return schema;
    }

    private JsonObjectType GetJSchemaType(string dataTypeStr)
    {
        // Blank text, or text that EnumProcessor.TryParse rejects, falls back to String rather
        // than failing.
        if (string.IsNullOrWhiteSpace(dataTypeStr) || !EnumProcessor.TryParse(dataTypeStr, out DataType dataType))
            return JsonObjectType.String;

        return GetJSchemaType(dataType);
    }

    private static JsonObjectType GetJSchemaType(DataType dataType)
    {
        switch (dataType)
        {
            case DataType.Integer:
                return JsonObjectType.Integer;
            case DataType.Real:
                return JsonObjectType.Number;
            case DataType.Boolean:
                return JsonObjectType.Boolean;
            case DataType.String:
                return JsonObjectType.String;
            // Any maps to a JSON object; every DataType without its own case, such as Date, lands
            // in default and becomes a string.
            case DataType.Any:
                return JsonObjectType.Object;
            default:
                return JsonObjectType.String;
        }
    }
}
