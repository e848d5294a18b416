/*
 * Converts a layout's metadata into a JSON schema for a structured model response, and copies a
 * parsed JSON response back into a data object of that layout. Convert walks referenced layouts as
 * nested objects, child layouts as arrays of objects and elements as objects with description,
 * dataType and value strings, marking every property required and forbidding extra properties.
 * ConvertBack walks the same metadata over a JSON node and writes values into the data object,
 * creating missing referenced records and appending collection items. Both recurse, so nesting
 * depth follows the layout.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public static class BaseLayoutToSchema
{
    public static JsonObject Convert(IMetaObject layout, string type = "object") //layout schema / layout data
    {
        if (layout == null)
            return null;

        // Only "object" and "array" attach the properties and required list built below to the
        // result.
        var o = new JsonObject { ["type"] = type };

        JsonNode properties = null;
        properties = new JsonObject();

        var requiredArray = new JsonArray();
        //Defining the structure of the layout -> properties ---> unknown number and names of keys -> So the parsing is needed

        if (type == "object")
        {
            o["properties"] = properties;
            o["required"] = requiredArray;
            o["additionalProperties"] = false;
        }
        else if (type == "array")
        {
            // An array schema wraps the object shape in items, so each array element follows the
            // same property list.
            var properties1 = new JsonObject
            {
                ["type"] = "object",
                ["properties"] = properties,
                ["required"] = requiredArray,
                ["additionalProperties"] = false
            };

            o["items"] = properties1;
        }

        if (properties == null) return o;


        foreach (var reference in layout.Referenced.OfType<BaseLayout>())
        {
            // Referenced layouts recurse with the default "object" type and are keyed by the
            // layout's name.
            var objectNode = Convert(reference);
            properties[reference.Name] = objectNode;
            requiredArray.Add(reference.Name);
        }

        if (layout.Children.Count > 0)
        {
            foreach (var collection in layout.Children.OfType<BaseLayout>())
            {
                // Child layouts recurse as "array", so each child becomes a list of objects.
                var typeJsonObject = Convert(collection, "array");
                properties[collection.Name] = typeJsonObject;
                requiredArray.Add(collection.Name);
            }
        }

        if (layout.Elements.Count > 0)
        {
            for (var i = 0; i < layout.Elements.Count; i++)
            {
                if (layout.Elements[i] is not IMetaElement element) continue;
                {
                    // Each element becomes an object of three required strings, so a layout
                    // element Age expects a response like {"Age": {"description": "...",
                    // "dataType": "...", "value": "42"}}.
                    var element1 = new JsonObject
                    {
                        ["type"] = "object",
                        ["properties"] = new JsonObject
                        {
                            ["description"] = new JsonObject { ["type"] = "string" },
                            ["dataType"] = new JsonObject { ["type"] = "string" },
                            ["value"] = new JsonObject { ["type"] = "string" }
                        },
                        ["required"] = new JsonArray("description", "dataType", "value"),
                        ["additionalProperties"] = false
                    };

                    properties[element.Name] = element1;
                    requiredArray.Add(element.Name);
                }
            }
        }

        return o;
    }

    public static IDataObject Convert(JsonObject schema, IMetaObject targetObject)
    {
        // The schema argument is not read; the result is an empty data object for the target
        // metadata.
        var o = new CDataObject(targetObject);
        //Returns CDataObject
        return o;
    }

    public static void ConvertBack(JsonNode jObject, IDataObject dynamicDataObject)
    {
        //Json Lan to ast
        if (jObject == null || dynamicDataObject == null)
            return;

        foreach (var reference in dynamicDataObject.Meta.Referenced.OfType<BaseLayout>())
        {
            if (reference == null) continue;
            var referenceIndex = dynamicDataObject.Meta.GetReferencedIndex(reference.Name);
            // A null referenced slot on a CDataObject gets a fresh RecordObject so the nested JSON
            // can still be copied in; for other object types the recursion receives null and
            // returns at once.
            var referencedObject = dynamicDataObject.IsReferencedNull(referenceIndex)
                ? null
                : dynamicDataObject.GetReferenced(referenceIndex);

            if (referencedObject == null && dynamicDataObject is CDataObject cObj)
            {
                referencedObject = new RecordObject(reference);
                cObj.Referenced[referenceIndex] = referencedObject;
            }

            ConvertBack(jObject[reference.Name], referencedObject);
        }

        foreach (var collection in dynamicDataObject.Meta.Children.OfType<BaseLayout>())
        {
            var collectionIndex = dynamicDataObject.Meta.GetChildIndex(collection.Name);
            if (jObject[collection.Name] is not JsonArray jsonArrayObject) continue;
            if (dynamicDataObject.GetChild(collectionIndex) is not ObjectList col) continue;
            // Items are appended to the existing list, which is not cleared first, so calling this
            // twice on the same object doubles the items.
            for (var i = 0; i < jsonArrayObject.Count; i++)
            {
                var dataObject = new CDataObject(collection.Meta);
                ConvertBack(jsonArrayObject[i], dataObject);
                col.Add(dataObject);
            }
        }

        for (var i = 0; i < dynamicDataObject.Meta.Elements.Count; i++)
        {
            if (dynamicDataObject.Meta.Elements[i] is not IMetaElement element) continue;

            if (jObject[element.Name] == null) continue;
            if (dynamicDataObject is not IEditableObject editableObject) continue;
            var jsonNode = jObject[element.Name];
            var valueNode = jsonNode?["value"];

            // Only the element's "value" member is read; description and dataType in the response
            // are ignored.
            var valueObject = JsonSerializer.Deserialize<object>(valueNode); //anyThing
            var nativeValue = valueObject;
            // String elements take the text of the deserialized value, so {"value": 42} becomes
            // "42"; elements of other types receive the deserialized object unchanged.
            if (dynamicDataObject.Meta.Elements[i]?.DataType == DataType.String)
                //JsonElement = is a structure not a class -> nth can be null
                //Validation of The strong contract
                nativeValue = nativeValue?.ToString();
            editableObject.SetValue(i, nativeValue);
        }

        //Json DataTypes and Ast DataTypes are different
    }
}
