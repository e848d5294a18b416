/*
 * Reads and writes ADataRow as a flat JSON object made of a "name" property, an optional "members"
 * array, and every other property as a named value.
 */
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core;

public class ADataRowJsonConverter : JsonConverter
{
	public override bool CanRead => true;

	public override bool CanWrite => true;

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(ADataRow);
	}

	/// <summary>
	/// Any property besides name and members is stored as a string value. Numbers and dates come
	/// back as strings until ConvertDataTypes runs.
	/// </summary>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		var obj = JObject.Load(reader);
		var data = (ADataRow)existingValue ?? new ADataRow();

		foreach (var property in obj.Properties())
		{
			if (property.Name == "name")
			{
				data.name = property.Value.Value<string>();
				continue;
			}
			if (property.Name == "members")
			{
				data.members = property.Value.ToObject<List<ADataRow>>(serializer);
				continue;
			}

			data.values[property.Name] = new ADataValue
			{
				name = property.Name, 
				value = property.Value?.Value<string>()
			};
		}

		return data;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		var data = (ADataRow)value;

		//Avoid writing empty objects
		if (!data.HasValues && !data.HasMembers && !data.HasMessages)
			return;

		writer.WriteStartObject();
		writer.WritePropertyName("name");
		writer.WriteValue(data.name);

		if (data.HasValues)
		{
			//Avoid writing null values
			foreach (var val in data.values.Where(item => item.value is not null))
			{
				writer.WritePropertyName(val.name);
				// The byte array is replaced in the row itself by its Base64 string before it is
				// written, so the row keeps the string afterwards.
				if (val.value is byte[] bytes)
					val.value = Convert.ToBase64String(bytes);
				writer.WriteValue(val.value);
			}
		}

		if (data.HasMembers)
		{
			writer.WritePropertyName("members");
			// The member list is written through the serializer rather than by hand.
			serializer.Serialize(writer, data.members);
		}

		writer.WriteEndObject();
	}
}
