/*
 * Holds a named column's start and end extent together with its alignment.
 */
namespace Selmerel.Transfer
{
	internal class FieldPosition
	{
		public FieldPosition(string name)
		{
			Name = name;
		}

		public string Name { get; set; }

		public int SmallestStart { get; init; }

		public int LargestEnd { get; init; }

		public bool IsLeftAligned { get; init; }
	}
}
