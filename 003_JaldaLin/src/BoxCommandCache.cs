/*
 * Builds a reduced copy of a command that holds only the values differing from a cache command, so
 * unchanged settings are not sent again. Only keys accepted by BoxCommandParamValidator can be
 * dropped; every other key is kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class BoxCommandCache
    {
        /// <summary>
        /// A parameter counts as cached only when its key is in the validator list and the cache
        /// holds an equal string for it. The comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsParamCached(BoxCommand cache, KeyValuePair<int, string> e)
        {
            if (!BoxCommandParamValidator.IsValid(e.Key))
            {
                return false;
            }

            if (!cache.Params.ContainsKey(e.Key))
            {
                return false;
            }

            if (!cache.Params.TryGetValue(e.Key, out string cacheValue))
            {
                return false;
            }

            return cacheValue.Equals(e.Value);
        }

        private static void AddParam2(BoxCommand result, int key, BoxCommand command)
        {
            string value = command.Params[key];
            result.AddParam(key, value);
        }

        public static BoxCommand BuildFilteredCommand(BoxCommand cache, BoxCommand command)
        {
            var result = new BoxCommand();

            foreach (var e in command.Params.Where(entry =>
            {
                return !IsParamCached(cache, entry);
            }))
            {
                result.AddParam(e.Key, e.Value);
            }

            // Colour keys travel in triples 12-14, 15-17, 18-20 and 21-23. If any member changed,
            // all three are copied from command, which must then contain all of them. Example:
            // with cache 12="255", 13="0", 14="0" and command 12="255", 13="10", 14="0", the
            // result gets 12, 13 and 14.
            if (result.Params.ContainsKey(12) ||
                result.Params.ContainsKey(13) ||
                result.Params.ContainsKey(14))
            {
                AddParam2(result, 12, command);
                AddParam2(result, 13, command);
                AddParam2(result, 14, command);
            }

            if (result.Params.ContainsKey(15) ||
                result.Params.ContainsKey(16) ||
                result.Params.ContainsKey(17))
            {
                AddParam2(result, 15, command);
                AddParam2(result, 16, command);
                AddParam2(result, 17, command);
            }

            if (result.Params.ContainsKey(18) ||
                result.Params.ContainsKey(19) ||
                result.Params.ContainsKey(20))
            {
                AddParam2(result, 18, command);
                AddParam2(result, 19, command);
                AddParam2(result, 20, command);
            }

            if (result.Params.ContainsKey(21) ||
                result.Params.ContainsKey(22) ||
                result.Params.ContainsKey(23))
            {
                AddParam2(result, 21, command);
                AddParam2(result, 22, command);
                AddParam2(result, 23, command);
            }
            // The target references are appended to the result's own new list.
            if (command.TargetList != null)
            {
                foreach (ITarget t in command.TargetList)
                {
                    result.AddTarget(t);
                }
            }

            return result;
        }

    }
}
