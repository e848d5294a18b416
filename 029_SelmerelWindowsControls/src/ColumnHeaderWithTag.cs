/*
 * Pairs a column title with an optional arbitrary tag, and displays as just the title.
 */
namespace Selmerel.WindowsControls
{
	public class ColumnHeaderWithTag
	{
		public string Title { get; set; }

		public object Tag { get; set; }

		public ColumnHeaderWithTag(string title, object tag = null)
		{
			Title = title;
			Tag = tag;
		}

		/// <summary>
		/// Returning the title lets list and header controls that show an object through ToString
		/// display this column by its title.
		/// </summary>
		public override string ToString() => Title;
	}
}
