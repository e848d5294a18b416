using System.Linq;

namespace JaldaLin
{
    public static class BridgeName
    {
        /// <summary>
        /// Android does not accept '-' in ssid, and will convert them to ' '. Convert back.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ToSsid(string name) => name.Replace("-", " ");

        public static bool IsBridgeSsid(string ssid)
        {
            if (string.IsNullOrEmpty(ssid)) return false;
            return ssid.StartsWith("SelmerelBox");
        }

        /// <summary>
        /// Names starting "SelmerelBox-" get product id 10 and are split on '-'. All others get 25
        /// and are split on spaces. For example, "SelmerelBox-1234" gives (10, 1234,
        /// "SelmerelBox").
        /// </summary>
        public static BridgeNameParsed ParseBoxName(string name)
        {
            if (string.IsNullOrEmpty(name)) return BridgeNameParsed.Empty;
            name = name.Trim();

            var prodId = name.StartsWith("SelmerelBox-") ? 10 : 25;
            var separator = prodId == 10 ? '-' : ' ';
            var splitted = name.Split(separator);

            var productName = splitted.First();
            // The last piece must parse as a uint, or the result is Empty. A name with no
            // separator must therefore be all digits.
            if (!uint.TryParse(splitted.Last(), out var serial))
            {
                return BridgeNameParsed.Empty;
            }

            return new BridgeNameParsed((byte)prodId, serial, productName);
        }

        public static string GetDisplayTitle(string name)
        {
            if (name.StartsWith("SelmerelBox-"))
            {
                name = name.Replace("SelmerelBox-", "SelmerelBox ");
            }

            return name;
        }

        public static string FixName(string name)
        {
            if (name == null)
            {
                return null;
            }

            // "ART7WIFI " becomes the dash form. A "SelmerelBox" name with a trailing space is
            // trimmed, and its inner spaces become dashes.
            if (name.Contains("ART7WIFI"))
            {
                name = name.Replace("ART7WIFI ", "SelmerelBox-");
            }
            else if (name.StartsWith("SelmerelBox") && name.EndsWith(" "))
            {
                name = name.Trim().Replace(" ", "-");
            }

            return name;
        }

    }
}
