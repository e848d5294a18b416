/*
 * Stores the field names given at construction and does nothing else.
 */
namespace Selmerel.DataTransfer.AIFeatures.Features;

public class FullTextMiner
{
	private readonly string[] _fieldNames;

	public FullTextMiner(string[] fieldNames)
	{
		_fieldNames = fieldNames;
	}
}
