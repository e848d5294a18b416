/*
 * Holds a bridge reply as an ordered list of parameter and value pairs. Lookups return the first
 * match, every match, or a parsed number with a fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace JaldaLin
{
    public class CoreServiceResponseItem
    {
        public int Param;
        public string Value;

        public override string ToString()
        {
            return $"{Param}={Value}";
        }

        public int ToInt32(int defaultValue = 0)
        {
            return int.TryParse(Value, out var outval) ? outval : defaultValue;
        }

        public int ToUInt16(int defaultValue = 0)
        {
            // Only values from 0 to 65535 parse; negative, larger or non-numeric text gives the
            // default.
            return ushort.TryParse(Value, out var outval) ? outval : defaultValue;
        }
    }



    public class CoreServiceResponse : List<CoreServiceResponseItem>
    {
        public string Get(int param)
        {
            // Duplicates are allowed. Get returns the first match's value, or null when the
            // parameter is missing.
            var item = this.FirstOrDefault(i => i.Param.Equals(param));
            return item?.Value;
        }

        public string Get(int param, string defaultValue)
        {
            return Get(param) ?? defaultValue;
        }

        public int Get(int param, int defaultValue)
        {
            return int.TryParse(Get(param), out var outVal) ? outVal : defaultValue;
        }

        public IEnumerable<string> All(int param)
        {
            return this.Where(i => i.Param.Equals(param)).Select(i => i.Value);
        }

        public string First(bool checkCount = true)
        {
            return First2(checkCount).Value;
        }

        public CoreServiceResponseItem First2(bool checkCount = true)
        {
            // A count other than one breaks into the debugger but does not stop. An empty reply
            // yields a blank item whose Value is null.
            if (checkCount && Count != 1)
            {
                Debugger.Break();
            }

            return this.FirstOrDefault() ?? new CoreServiceResponseItem();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var item in this)
            {
                // Each pair is followed by a pipe, for example "127=5|1511=3|".
                sb.Append($"{item}|");
            }

            return sb.ToString();
        }
    }
}
