/*
 * Builds the response shape for a layout: one entry per field carrying its name and description
 * with an empty value for the model to fill. The fields are filled once, in the constructor, and a
 * null layout leaves the list empty.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Transfer.AiAgent;

public class LayoutResponseFormat
{
    [JsonProperty("fields")]
    [JsonPropertyName("fields")]
    public List<FieldResponseFormat> Fields { get; set; } = new List<FieldResponseFormat>();

    private BaseLayout _layout;

    public LayoutResponseFormat(BaseLayout layout)
    {
        _layout = layout;
        PopulateFields();
    }

    private void PopulateFields()
    {
        if (_layout == null)
            return;

        // Only fields that are BaseField instances are included, in layout order.
        foreach (var item in _layout.Fields.OfType<BaseField>())
        {
            var field = new FieldResponseFormat
            {
                Name = item.Name,
                Value = "",
                Description = item.Description
            };

            Fields.Add(field);
        }
    }
}
