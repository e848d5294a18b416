/*
 * Holds a name length limit and static string comparisons. AreEqual and AreNotEqual use the string
 * == operator, so two nulls count as equal.
 */
namespace Selmerel.Oql
{
	/// <summary>
	///		Common helper functions and constants.
	/// </summary>
	public class Common
	{
		public const int MaxNameLength = 128;
		public static string GetTabs(int level)
		{
            return "";
		}
		public static bool AreEqual(string s1, string s2)
		{
            return s1 == s2;
		}
		public static bool AreNotEqual(string s1, string s2)
		{
            return s1 != s2;
		}
	}
}
