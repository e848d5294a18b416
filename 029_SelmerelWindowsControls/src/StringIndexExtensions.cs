namespace Selmerel.WindowsControls
{
	public static class StringIndexExtensions
	{
		/// <summary>
		/// Every start index of value in text, overlapping matches included.
		/// </summary>
		public static IEnumerable<int> AllIndexesOf(this string text, string value)
		{
			for (var index = text.IndexOf(value, StringComparison.Ordinal); index >= 0; index = text.IndexOf(value, index + 1, StringComparison.Ordinal))
				yield return index;
		}
	}
}
