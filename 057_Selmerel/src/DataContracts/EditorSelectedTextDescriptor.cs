/*
 * Describes an editor text selection, with its start and end held as strings.
 */
namespace Selmerel.DataContracts
{
	public record EditorSelectedTextDescriptor
	{
		public string Text { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public int LineCount { get; set; }
	}
}
