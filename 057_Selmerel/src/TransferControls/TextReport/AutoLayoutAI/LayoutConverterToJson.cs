using Newtonsoft.Json.Linq;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI;

/// <summary>
/// Writes a report layout as the empty JSON template that the AI layout detector is sent: referenced
/// layouts become nested objects, children one-element arrays and fields empty strings.
/// </summary>
public static class LayoutConverterToJson
{
    public static string GetLayoutJson(BaseLayout layout)
    {
        var jsonObject = new JObject();
        ConvertLayout(layout, jsonObject);
        return jsonObject.ToString();
    }

    private static void ConvertLayout(BaseLayout layout, JObject jsonObject)
    {
        foreach (var referenceLayout in layout.Referenced)
        {
            var obj = new JObject();
            jsonObject[referenceLayout.Name] = obj;
            ConvertLayout(referenceLayout, obj);
        }

        foreach (var childLayout in layout.Children)
        {
            var obj = new JObject();
            jsonObject[childLayout.Name] = new JArray(obj);
            ConvertLayout(childLayout, obj);
        }

        foreach (var field in layout.Fields)
        {
            jsonObject[field.Name] = "";
        }
    }
}
