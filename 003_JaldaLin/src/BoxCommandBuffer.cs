/*
 * Collects serialized "key=value" entries in order and joins them with '&'. BoxCommand.Prepare
 * fills one of these. AddSetCurrentSlot suppresses repeats of key 2011 across calls on the same
 * instance.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace JaldaLin
{
    public class BoxCommandBuffer
    {
        private readonly List<string> _buffer = new List<string>();

        private int _lastSetCurrentSlotValue;

        private bool _hasSetCurrentSlot;

        public int Count => _buffer.Count;

        public void Add(string s)
        {
            // An entry starting or ending with '&' would create an empty segment when joined, so
            // an attached debugger is stopped here; the entry is still added.
            if (s.StartsWith("&") || s.EndsWith("&"))
            {
                Debugger.Break();
            }
            _buffer.Add(s);
        }

        public void Add(int key, string value)
        {
            value = PrepareParamValue(value);

            // A null value yields the bare key, e.g. "s2011" instead of "s2011=3".
            string valueString = value != null ? "=" + value : "";

            string k = BoxCommand.GetKey(key, value);

            Add(k + valueString);
        }

        public void Add(int key, int value)
        {
            Add(key, value.ToString());
        }

        /// <summary>
        /// A repeated slot is skipped unless forced. The first call always emits the slot.
        /// </summary>
        public void AddSetCurrentSlot(int value, bool forced = false)
        {
            if (!forced && _hasSetCurrentSlot && _lastSetCurrentSlotValue == value)
            {
                return;
            }

            Add(2011, value);
            _lastSetCurrentSlotValue = value;
            _hasSetCurrentSlot = true;
        }

        public string GetRawString()
        {
            return string.Join("&", _buffer);
        }

        public string GetSendString()
        {
            return GetRawString();
        }

        /// <summary>
        /// Escapes only spaces as %20 and '?' as %3F. Other characters, including '&amp;' and '=',
        /// pass through unchanged, and null stays null.
        /// </summary>
        public static string PrepareParamValue(string value)
        {
            if (value == null)
            {
                return null;
            }

            value = value.Replace(" ", "%20");
            value = value.Replace("?", "%3F");

            return value;
        }

    }
}
