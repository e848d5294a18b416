/*
 * Cuts a string at its first NUL and returns it unchanged if it has none.
 */
namespace JaldaLin.ArtNet
{
	public static class SelmerelArtNetUtils
    {
		public static string FixString(string s)
        {
			var counter = s.IndexOf('\0');

			if (counter != -1)
				s = s.Substring(0, counter);
			return s;
		}

	}
}
