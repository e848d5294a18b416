using System;
using System.Collections.Generic;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Maps URI of the metafiles to the hash of the metafiles itself.
    /// This is used to quickly determine if the dynamic assembly matches the metafiles given the file path of the metafiles is known.
    /// </summary>
    internal static class MetaDataMap
    {
        private static Dictionary<String, String> _Map  =   new Dictionary<String, String>();
        private static  Dictionary<String, String>  Map
        {
            get { return _Map; }
        }

        public static string Retreive(string key)
        {
            if (!Map.ContainsKey(key))
                return null;

            return (Map[key]);
        }

        public static void Store(string key, string metaData)
        {
            Map[key] = metaData;
        }
    }
}
