/*
 * Parses JSON text and walks it recursively, creating a DocumentItem only for object and array
 * members. The scalar members of each object are read by CreateItem as that node's value, label,
 * and line metadata. Elements of an array take the array's property name. Nested arrays pass an
 * empty name to their elements. Convert returns the single top-level node, or wraps several nodes
 * in one named "Record".
 */
namespace Selmerel.Transfer;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;


/// <summary>
/// A json converter to convert raw json into DocumentItem Model.
/// DocumentItem is a tree structure for representing a collection
/// of DocumentItems each of which is typed as a list item, group
/// item or json property.
/// </summary>
internal class DocumentItemBuilder
{
	private const string LabelProperty = "label";
	private const string ValueProperty = "value";

	private const string Line_Number_Label = "line_number_label";
	private const string Line_Number_Value = "line_number_value";
	private const string Value_Line_Count = "value_line_count";

	public static DocumentItem Convert(string json, ReportLine[] lines)
	{
		var jElem        = JsonDocument.Parse(json).RootElement;
		var itemDocument = new List<DocumentItem>();
		// The root element is never itself a node; only its array and object members or elements
		// are collected.
		ProcessElement(jElem, itemDocument, "root");

		// First needs at least one object or array under the root. A root with only scalar members
		// leaves the list empty, and First throws.
		var result = itemDocument.First();
		if (itemDocument.Count > 1)
		{
			result = new DocumentItem
					 {
						 Name  = "Record", Items = itemDocument
					 };
		}

		return result;
	}

	private static void ProcessElement(JsonElement element, List<DocumentItem> collection, string name)
	{
		if (element.ValueKind == JsonValueKind.Array)
		{
			foreach (var item in element.EnumerateArray().Where(
						 item =>
							 item.ValueKind is JsonValueKind.Array or JsonValueKind.Object
					 )
					)
			{
				// The ?? fallback applies only to null. The recursive calls pass the property name
				// or an empty string, so elements are named after their array or left nameless.
				var itemObject = CreateItem(item, name ?? "item");
				itemObject.IsArray = item.ValueKind is JsonValueKind.Array;

				ProcessElement(item, itemObject.Items, "");
				collection.Add(itemObject);
			}
		}
		else if (element.ValueKind == JsonValueKind.Object)
		{
			foreach (var item in element.EnumerateObject().Where(
						 item =>
							 item.Value.ValueKind is JsonValueKind.Array or JsonValueKind.Object
					 )
					)
			{
				var itemObject = CreateItem(item.Value, item.Name);
				itemObject.IsArray = item.Value.ValueKind is JsonValueKind.Array;

				ProcessElement(item.Value, itemObject.Items, item.Name);
				collection.Add(itemObject);
			}
		}
	}

	private static DocumentItem CreateItem(JsonElement element, string name)
	{
		var itemObject = new DocumentItem { Name = name };

		if (element.ValueKind == JsonValueKind.Array)
		{
			itemObject.IsArray = true;
			return itemObject;
		}

		// A "value" property may be a scalar, an array of lines, or an object that wraps another
		// "value". Each shape is handled separately below.
		if (element.TryGetProperty(ValueProperty, out var valueElement))
		{
			if (valueElement.ValueKind == JsonValueKind.Array)
			{
				HandleArrayValue(itemObject, valueElement);
			}
			else if (valueElement.ValueKind == JsonValueKind.Object)
			{
				HandleNestedObjectValue(itemObject, valueElement);
			}
			else
			{
				// Numbers and booleans are kept as their raw JSON text; strings and null are read
				// directly.
				itemObject.Value = valueElement.ValueKind is JsonValueKind.String or JsonValueKind.Null
					? valueElement.GetString()
					: valueElement.GetRawText();
			}
		}

		TryGetStringProperty(element, LabelProperty, value => itemObject.Label = value);
		// JSON line numbers are one-based and are stored zero-based, clamped at zero: 5 becomes 4,
		// and 0 stays 0.
		TryGetIntProperty(element, Line_Number_Label, value => itemObject.LabelPosition.Line = Math.Max(value - 1, 0));
		TryGetIntProperty(element, Line_Number_Value, value => itemObject.ValuePosition.Line = Math.Max(value - 1, 0));
		TryGetIntProperty(element, Value_Line_Count, value => itemObject.ValueLineCount      = value);

		return itemObject;
	}

	private static void HandleArrayValue(DocumentItem itemObject, JsonElement valueElement)
	{
		// Elements are joined with newlines, and the line count is the element count. For example,
		// ["A","B"] gives "A\nB" with ValueLineCount 2, and IsTextArray marks the value as
		// multi-line text.
		var defaultValue = string.Join("\n", valueElement.EnumerateArray().Select(e => e.ToString()));
		itemObject.Value = defaultValue;
		itemObject.ValueLineCount = valueElement.GetArrayLength();
		itemObject.IsTextArray    = true;
	}

	private static void HandleNestedObjectValue(DocumentItem itemObject, JsonElement valueElement)
	{
		// Unwraps exactly one level: {"value":"x"} gives "x". An inner value that is a number or
		// an object leaves Value unset. Without an inner "value", the whole object's raw JSON
		// becomes the value.
		if (valueElement.TryGetProperty(ValueProperty, out var subValueElement))
		{
			if (subValueElement.ValueKind == JsonValueKind.String)
			{
				itemObject.Value = subValueElement.GetString();
			}
			else if (subValueElement.ValueKind == JsonValueKind.Array)
			{
				HandleArrayValue(itemObject, subValueElement);
			}
		}
		else
		{
			itemObject.Value = valueElement.GetRawText();
		}
	}

	/// <summary>
	/// A property that is present but not a string is ignored, so the setter never sees null from a
	/// JSON null.
	/// </summary>
	private static void TryGetStringProperty(JsonElement element, string propertyName, Action<string> setter)
	{
		if (element.TryGetProperty(propertyName, out var propertyElement)
			&& propertyElement.ValueKind == JsonValueKind.String
		   )
		{
			setter(propertyElement.GetString());
		}
	}

	/// <summary>
	/// Accepts a JSON number or a numeric string such as "12". A number that is not a whole Int32,
	/// such as 3.5, makes GetInt32 throw.
	/// </summary>
	private static void TryGetIntProperty(JsonElement element, string propertyName, Action<int> setter)
	{
		if (element.TryGetProperty(propertyName, out var propertyElement))
		{
			if (propertyElement.ValueKind == JsonValueKind.Number)
			{
				setter(propertyElement.GetInt32());
			}
			else if (propertyElement.ValueKind == JsonValueKind.String
				&& int.TryParse(propertyElement.GetString(), out var result)
			   )
			{
				setter(result);
			}
		}
	}
}
