namespace Selmerel.Transfer;

using System.Linq;


/// <summary>
/// Converts a DocumentItem tree into a DocumentItem that models a logical 
/// structure rather than a physical structure.  For example, when the LLM
/// returns a JSON in which an object contains both label and value, this
/// postprocessor will move the object into field.  This produces a cleaner
/// view of the logical document structure.
/// </summary>
internal class DocumentItemPostprocessor
{
	public static DocumentItem PostProcess(DocumentItem topItem)
	{
		var result = topItem;

		// Embedded fields are captured before text arrays are cleared, so an object with label and
		// value keeps a leading field copy of itself.
		CaptureFieldsEmbeddedInObject(result);

		return PostProcessItem(result);
	}

	/// <summary>
	/// Clean up items that contain only fields.  For arrays, treat
	/// them as fields (array of whatever type they are) not as references
	/// to groups of items.  This matches needs of the text itemSelector 
	/// which expects `IsArray` to be true for repeated values or `IsArray` 
	/// to be false  if the value is a plain old `field`.
	/// 
	/// Note that the `Text idem selector` pattern
	/// building process uses item.Count to determine whether to use a combo 
	/// pattern approach or a set pattern approach. Setting IsArray to false 
	/// selects the `set approach`.
	/// </summary>
	private static DocumentItem PostProcessItem(DocumentItem result)
	{
		// Text-array items lose their children and array flag, so they end up as plain multi-line
		// fields.
		result.Items.ForEach(ClearTextArray);

		for (int i = 0; i < result.Items.Count; i++)
		{
			result.Items[i] = PostProcessItem(result.Items[i]);
		}

		// A node whose children are all fields is treated as a set, not a repeated group.
		if (result.Items.Count > 0 && result.Items.All(item => item.IsField))
		{
			result.IsArray = false;
		}

		return result;

		void ClearTextArray(DocumentItem toClear)
		{
			if (toClear.IsTextArray)
			{
				toClear.Items.Clear();
				toClear.IsArray = false;
			}
			else
			{
				toClear.Items.ForEach(ClearTextArray);
			}
		}
	}

	private static void CaptureFieldsEmbeddedInObject(DocumentItem result)
	{
		result.Items.ForEach(CaptureFieldsEmbeddedInObject);

		if (string.IsNullOrEmpty(result.Label)
			|| string.IsNullOrEmpty(result.Value)
			|| result.Items.Count == 0)
		{
			return;
		}

		var newField = new DocumentItem
					   {
						   Name           = result.Name,
						   Label          = result.Label,
						   Value          = result.Value,
						   LabelPosition  = result.LabelPosition,
						   ValuePosition  = result.ValuePosition,
						   ValueLineCount = result.ValueLineCount
					   };

		// The copy shares the original's position objects rather than holding its own.
		result.Items.Insert(0, newField);
	}
}
