using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;

namespace JaldaLin
{
    /// <summary>
    /// One fixture setup sent by the show-control app in a blackout link: DMX address, profile
    /// (pixels, strobe, table), failure behaviours, dimmer curve and runtime, each null where the
    /// link leaves it out.
    /// </summary>
    public class BlackoutConfiguration
    {
        public string Name { get; set; }
        public int? Address { get; set; }
        public DmxPixels? Pixels { get; set; }
        public DmxStrobe? Strobe { get; set; }
        public DmxTable? Table { get; set; }
        public DmxFailure? Failure { get; set; }
        public DmxDimmerCurve? DimmerCurve { get; set; }
        public DmxAcFailure? AcFailure { get; set; }
        public int? Runtime { get; set; }

        /// <summary>
        /// Reads the query of a blackout link, either a URL-encoded JSON list of setups or one
        /// comma-separated list per field, the n-th values forming the n-th setup:
        /// "addr=1,2&amp;pixels=0,2&amp;strobe=2,1&amp;table=10,11&amp;failure=1,2&amp;dimmer=1,2&amp;acfailure=1,2&amp;runtime=1,2&amp;name=name1,name2".
        /// Anything unreadable throws.
        /// </summary>
        public static List<BlackoutConfiguration> Parse(string query)
        {
            var decoded = HttpUtility.UrlDecode(query).Trim();
            if (decoded.StartsWith("["))
            {
                return JsonConvert.DeserializeObject<List<BlackoutConfiguration>>(decoded);
            }

            var fields = HttpUtility.ParseQueryString(query);
            string[] Values(string key) => fields[key]?.Split(',') ?? Array.Empty<string>();

            var addr = Values("addr");
            var pixels = Values("pixels");
            var strobe = Values("strobe");
            var table = Values("table");
            var failure = Values("failure");
            var dimmer = Values("dimmer");
            var acFailure = Values("acfailure");
            var runtime = Values("runtime");
            var name = Values("name");

            var count = new[] { addr, pixels, strobe, table, failure, dimmer, acFailure, runtime, name }.Max(v => v.Length);
            if (count == 0)
            {
                throw new FormatException("blackout link without fixture settings");
            }

            var result = new List<BlackoutConfiguration>();
            for (var i = 0; i < count; i++)
            {
                result.Add(new BlackoutConfiguration
                {
                    Name = i < name.Length ? name[i] : null,
                    Address = GetInt(addr, i),
                    Pixels = (DmxPixels?)GetInt(pixels, i),
                    Strobe = (DmxStrobe?)GetInt(strobe, i),
                    Table = (DmxTable?)GetInt(table, i),
                    Failure = (DmxFailure?)GetInt(failure, i),
                    DimmerCurve = (DmxDimmerCurve?)GetInt(dimmer, i),
                    AcFailure = (DmxAcFailure?)GetInt(acFailure, i),
                    Runtime = GetInt(runtime, i)
                });
            }

            return result;
        }

        private static int? GetInt(string[] values, int index)
        {
            if (index >= values.Length || string.IsNullOrEmpty(values[index]))
                return null;

            return int.Parse(values[index]);
        }
    }
}
