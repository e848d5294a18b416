using System.Collections.Generic;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

namespace Selmerel.Transfer.Rest;

/// <summary>
/// Builds JSON schemas from AType or IMetaObject definitions. One instance keeps its cache of AType
/// schemas across Build calls, so later outputs also carry definitions from earlier builds.
/// </summary>
public class JsonSchemaBuilder
{
    private readonly Dictionary<string, JSchema> Schemas = new();

    public JSchema Build(AType aType)
    {
        JSchema schema = BuildImp(aType);
        AddDefinitions(schema);

        return schema;
    }

    public JSchema Build(IMetaObject meta)
    {
        JSchema schema = BuildImp(meta);
        AddDefinitions(schema);

        return schema;
    }

    /// <summary>
    /// Copies every cached AType schema into a "definitions" extension entry on the root. A build
    /// from IMetaObject adds nothing to the cache, so it gets an empty object unless an AType build
    /// ran earlier on this instance.
    /// </summary>
    private void AddDefinitions(JSchema schema)
    {
        var jObject = new JObject();

        foreach (KeyValuePair<string, JSchema> keyValuePair in Schemas)
        {
            jObject.Add(keyValuePair.Key, keyValuePair.Value);
        }

        schema.ExtensionData["definitions"] = jObject;
    }

    /// <summary>
    /// IMetaObject schemas are never cached, so a structure that refers to itself would recurse
    /// without end here. Properties.Add fails if an element, reference and child share a name.
    /// </summary>
    private JSchema BuildImp(IMetaObject meta)
    {
        var schema = new JSchema
        {
            Title = meta.Name,
            Type = JSchemaType.Object,
            Description = meta.GetDescription()
        };

        foreach (IMetaElement element in meta.Elements)
        {
            schema.Properties.Add(element.Name, new JSchema
            {
                Type = GetJSchemaType(element.DataType),
                Description = element.GetDescription()
            });
        }

        foreach (IMetaObject mmb in meta.Referenced)
        {
            schema.Properties.Add(mmb.Name, BuildImp(mmb));
        }

        // Each child becomes an array property whose items follow the child schema, for example
        // orderItems as an array of item objects.
        foreach (IMetaObject obj in meta.Children)
        {
            JSchema childSchema = BuildImp(obj);

            var objectSchema = new JSchema
            {
                Type = JSchemaType.Array
            };

            objectSchema.Items.Add(childSchema);
            schema.Properties.Add(obj.Name, objectSchema);
        }

        return schema;
    }

    private JSchema BuildImp(AType aType)
    {
        // The lookup uses the name field but the store below uses Name; reuse depends on both
        // holding the same text.
        if (Schemas.TryGetValue(aType.name, out JSchema def))
            return def;

        var schema = new JSchema
        {
            Title = aType.name,
            Type = JSchemaType.Object,
            Description = aType.Description
        };

        // Registering before walking the columns and members lets a type that refers back to
        // itself get the schema already being built instead of recursing without end.
        Schemas[aType.Name] = schema;

        foreach (AColumn column in aType.columns)
        {
            schema.Properties.Add(column.name, new JSchema
            {
                Type = GetJSchemaType(column.dataType),
                Description = column.Description
            });

            if (column.isRequired)
                schema.Required.Add(column.Name);
        }

        foreach (AMember member in aType.members)
        {
            JSchema childSchema = BuildImp(member.aType);

            if (member.isCollection)
            {
                var objectSchema = new JSchema
                {
                    Type = JSchemaType.Array
                };

                objectSchema.Items.Add(childSchema);

                schema.Properties.Add(member.name, objectSchema);
            }
            else
            {
                schema.Properties.Add(member.name, childSchema);
            }
        }

        return schema;
    }

    private JSchemaType? GetJSchemaType(string dataTypeStr)
    {
        // A blank or unparseable type name falls back to String instead of failing.
        if (string.IsNullOrWhiteSpace(dataTypeStr) || !EnumProcessor.TryParse(dataTypeStr, out DataType dataType))
            return JSchemaType.String;

        return GetJSchemaType(dataType);
    }

    private static JSchemaType? GetJSchemaType(DataType dataType)
    {
        switch (dataType)
        {
            case DataType.Int32:
                return JSchemaType.Integer;
            case DataType.Double:
            case DataType.Float:
                return JSchemaType.Number;
            case DataType.Boolean:
                return JSchemaType.Boolean;
            case DataType.String:
                return JSchemaType.String;
            case DataType.Object:
                return JSchemaType.Object;
            // Types without a mapping, DateTime among them, come out as String.
            default:
                return JSchemaType.String;
        }
    }
}
