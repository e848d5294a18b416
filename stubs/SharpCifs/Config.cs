// Stand-in for SharpCifs.Config, written from the product's calls (Config.SetProperty("jcifs.smb.client.lport", "8137")).
using System.Collections.Concurrent;

namespace SharpCifs
{
    /// <summary>Process-wide client settings, by jcifs property name.</summary>
    public static class Config
    {
        private static readonly ConcurrentDictionary<string, string> Properties = new();

        /// <summary>Sets a property and returns the value it had before (null when none).</summary>
        public static string SetProperty(string key, string value)
        {
            string previous = null;
            Properties.AddOrUpdate(key, value, (_, old) => { previous = old; return value; });
            return previous;
        }
    }
}
