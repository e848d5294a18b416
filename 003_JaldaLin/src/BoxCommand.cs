/*
 * Holds one command as integer keys mapped to text values, plus optional targets and flags, and
 * turns the keys into an ampersand-joined string. AddParam escapes each value as it is stored.
 * GetString builds a BoxCommandBuffer once, in a fixed key order, and reuses it until the next
 * AddParam. CheckForMacro can be called first to fold a complete set of lighting keys into one
 * packed hex value under key 801 or 802. ToString gives a bracketed dump of the raw dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaldaLin
{
    public class BoxCommand
    {
        #region Fields
        /// <summary>
        /// Serialized form cached by Prepare. Null means it must be rebuilt, and AddParam sets it
        /// to null after every change.
        /// </summary>
        private BoxCommandBuffer _buffer;
        #endregion

        #region Ctors
        /// <summary>
        /// Copies Params into a new dictionary and copies the four Is... flags. The new command
        /// starts with no cached buffer, so it builds its own on the first GetString.
        /// </summary>
        public BoxCommand(BoxCommand command)
        {
            Params = new Dictionary<int, string>(command.Params);
            if (command.TargetList != null)
            {
                // The targets are copied into a new list, so targets added later through either
                // command stay with that command.
                TargetList = new List<ITarget>(command.TargetList);
            }
            IsSetBrightnessCommand = command.IsSetBrightnessCommand;
            IsNoTargetCommand = command.IsNoTargetCommand;
            IsHighSpeedCommand = command.IsHighSpeedCommand;
            IsLightsObserverCommand = command.IsLightsObserverCommand;
        }

        public BoxCommand()
        {
            Params = new Dictionary
                <int, string>();
        }
        #endregion

        #region Properties
        public Dictionary<int, string> Params { get; }
        public List<ITarget> TargetList { get; private set; }
        /// <summary>
        /// Reads TargetList directly, so a list must already exist, created by AddTarget or by
        /// SetTargetList with a non-null sequence.
        /// </summary>
        public int TargetCount => TargetList.Count;
        public int Size => Params.Count;
        public bool ShortTimed { get; set; }
        public bool SendToFront { get; set; }
        public bool IsSetBrightnessCommand { get; set; }
        public bool IsNoTargetCommand { get; set; }
        public bool IsHighSpeedCommand { get; set; }
        public bool IsLightsObserverCommand { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the list on first use; duplicate targets are kept.
        /// </summary>
        public void AddTarget(ITarget t)
        {
            if (TargetList == null)
            {
                TargetList = new List<ITarget>();
            }

            TargetList.Add(t);
        }

        /// <summary>
        /// A null sequence sets the list back to null. Otherwise the items are appended to any
        /// existing targets rather than replacing them.
        /// </summary>
        public void SetTargetList(IEnumerable<ITarget> targets)
        {
            if (targets == null)
            {
                TargetList = null;
                return;
            }

            if (TargetList == null)
            {
                TargetList = new List<ITarget>();
            }

            foreach (var item in targets)
            {
                TargetList.Add(item);
            }
        }

        /// <summary>
        /// Overwrites any earlier value for the key. A null value is stored as null and later
        /// serializes as the bare key with no '='.
        /// </summary>
        public void AddParam(int key, string value = null)
        {
            Params[key] = BoxCommandBuffer.PrepareParamValue(value);

            _buffer = null;
        }

        public void AddParam(int key, int value)
        {
            AddParam(key, value.ToString());
        }

        public void AddParam(int key, long value)
        {
            AddParam(key, value.ToString());
        }

        /// <summary>
        /// Serializes through the cached buffer. For example, Params {2001:"4", 5:"50", 3000:"1"}
        /// yields "s2001=4&amp;s5=50&amp;sh3000=1".
        /// </summary>
        public string GetString()
        {
            Prepare();
            return _buffer.GetRawString();
        }

        /// <summary>
        /// Output order is 2001, then 7006, then each '|'-separated part of 694 as its own entry,
        /// then the remaining keys in dictionary enumeration order, and last 3000, 2006 and 1002.
        /// Values pass through PrepareParamValue again in buffer.Add; this changes nothing, because
        /// the replacements contain no space or '?'.
        /// </summary>
        private void Prepare()
        {
            if (_buffer != null)
            {
                return;
            }

            var buffer = new BoxCommandBuffer();

            if (Params.Count > 0)
            {
                string value = string.Empty;

                if (Params.TryGetValue(2001, out value))
                {
                    buffer.Add(2001, value);
                }

                if (Params.TryGetValue(7006, out value))
                {
                    buffer.Add(7006, value);
                }

                // For example, "a|b" becomes "s694=a&s694=b".
                if (Params.TryGetValue(694, out value))
                {
                    foreach (var flagParam in value.Split('|'))
                    {
                        buffer.Add(694, flagParam);
                    }
                }

                // Skips the keys written in fixed positions before or after this loop, and skips
                // 10002, which is never written here.
                foreach (var param in Params)
                {
                    switch (param.Key)
                    {
                        case 694:
                        case 2001:
                        case 7006:
                        case 3000:
                        case 2006:
                        case 1002:
                        case 10002:
                            break;
                        default:
                            value = Params[param.Key];
                            buffer.Add(param.Key, value);
                            break;
                    }
                }

                if (Params.TryGetValue(3000, out value))
                {
                    buffer.Add(3000, value);
                }

                if (Params.TryGetValue(2006, out value))
                {
                    buffer.Add(2006, value);
                }

                if (Params.TryGetValue(1002, out value))
                {
                    buffer.Add(1002, value);
                }
            }

            _buffer = buffer;
        }

        /// <summary>
        /// Does nothing unless all nineteen keys 805, 5, 6, 8, 12 to 23, 32, 43 and 51 are present.
        /// </summary>
        public void CheckForMacro()
        {
            if (!Params.ContainsKey(805) || !Params.ContainsKey(6) || !Params.ContainsKey(8) || !Params.ContainsKey(5) ||
                !Params.ContainsKey(51) || !Params.ContainsKey(32) ||
                !Params.ContainsKey(43) || !Params.ContainsKey(12) || !Params.ContainsKey(15) ||
                !Params.ContainsKey(18) || !Params.ContainsKey(21) || !Params.ContainsKey(13) || !Params.ContainsKey(16) ||
                !Params.ContainsKey(19) || !Params.ContainsKey(22) || !Params.ContainsKey(14) || !Params.ContainsKey(17) ||
                !Params.ContainsKey(20) || !Params.ContainsKey(23))
            {
                return;
            }

            string value = string.Empty;
            int flags = 0;

            try
            {
                // An unparsable flag value leaves flags at 0 instead of aborting the packing.
                flags = int.Parse(Params[805]);
            }
            catch (Exception)
            {
                // ignored
            }

            // Packed fields are upper-case hex. X04 and X02 are minimum widths, so a value above
            // 0xFFFF or 0xFF produces extra digits and shifts every later field.
            value += $"{flags:X04}";

            var parseRepeatMacro = false;
            // The repeat section is written only when key 60 exists and its text is not exactly
            // "65535".
            Params.TryGetValue(60, out var resolutionValue);
            if ((resolutionValue != null) && !resolutionValue.Equals("65535"))
            {
                parseRepeatMacro = true;
            }

            if (parseRepeatMacro)
            {
                int resolution = 0;
                var resolution2 = 0;
                var resolution3 = 0;
                // The three parses share one try. If key 36 is missing or bad, resolution keeps
                // its parsed value while resolution2 and resolution3 stay 0.
                try
                {
                    resolution = int.Parse(Params[60]);
                    resolution2 = int.Parse(Params[36]);
                    resolution3 = int.Parse(Params[64]);
                }
                catch (Exception)
                {
                }
                value +=
                    // [16bit]
                    $"{resolution:X04}" +
                    // [8bit ]
                    $"{resolution2:X02}" +
                    // [8bit ]
                    $"{resolution3:X02}";
            }
            var brightness = 0;
            var speed = 0f;
            var effect = 0;
            var param1 = 0;
            var param2 = 0;
            var parameter = 0;

            int[] colors = new int[12];
            var duration = 0;
            // One try covers every parse in order, so the first failure leaves that field and all
            // following ones at 0. Key 10002 is optional; without it, duration is 0.
            try
            {
                brightness = int.Parse(Params[8]);
                speed = float.Parse(Params[5].Replace("%", ""));
                effect = int.Parse(Params[51]);
                param1 = int.Parse(Params[32]);
                param2 = int.Parse(Params[43]);
                duration = 0;
                if (Params.ContainsKey(10002))
                {
                    duration = int.Parse(Params[10002]);
                }

                parameter = int.Parse(Params[6]);

                colors[0] = int.Parse(Params[12]);
                colors[1] = int.Parse(Params[13]);
                colors[2] = int.Parse(Params[14]);
                colors[3] = int.Parse(Params[15]);
                colors[4] = int.Parse(Params[16]);
                colors[5] = int.Parse(Params[17]);
                colors[6] = int.Parse(Params[18]);
                colors[7] = int.Parse(Params[19]);
                colors[8] = int.Parse(Params[20]);
                colors[9] = int.Parse(Params[21]);
                colors[10] = int.Parse(Params[22]);
                colors[11] = int.Parse(Params[23]);

            }
            catch (Exception)
            {
                // ignored
            }


            // Speed is a percentage with '%' removed, scaled to the range 0 to 255; "100%" gives
            // 255, written FF.
            value +=
                // [8bit]
                $"{parameter:X02}" +
                // [8bit]
                $"{brightness:X02}" +
                // [8bit]
                $"{(int)Math.Round(speed * 2.55f):X02}" +
                // [8bit]
                $"{effect:X02}" +
                // [8bit]
                $"{param1:X02}" +
                // [8bit]
                $"{param2:X02}";

            // Colours are written in key order 12 through 23.
            for (int i = 0; i < 12; i++)
            {
                value += $"{colors[i]:X02}";
            }

            value +=
                // [16bit]
                $"{duration:X04}" +
                string.Empty;
            // Without the repeat section the value is 4+12+24+4 = 44 hex digits and goes under key
            // 802. With it, the value has 8 more digits (52) and goes under 801. Example start:
            // 805="3" gives "0003".
            int newKey = 0;

            if (parseRepeatMacro)
            {
                newKey = 801;
            }
            else
            {
                newKey = 802;
            }

            // Every consumed key is removed, including the optional 60, 36, 64 and 10002, so only
            // the packed value remains in their place.
            Params.Remove(805);
            Params.Remove(6);
            Params.Remove(8);
            Params.Remove(5);
            Params.Remove(51);
            Params.Remove(32);
            Params.Remove(43);
            Params.Remove(12);
            Params.Remove(15);
            Params.Remove(18);
            Params.Remove(21);
            Params.Remove(13);
            Params.Remove(16);
            Params.Remove(19);
            Params.Remove(22);
            Params.Remove(14);
            Params.Remove(17);
            Params.Remove(20);
            Params.Remove(23);
            Params.Remove(60);
            Params.Remove(36);
            Params.Remove(64);
            Params.Remove(10002);

            Params[newKey] = value;
        }


        /// <summary>
        /// Debug form in dictionary order, with the raw stored values and a trailing '&amp;'. For
        /// example, {5:"50", 3000:"1"} gives "[s5=50&amp;sh3000=1&amp;]". It does not follow
        /// Prepare's ordering and does not split key 694.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("[");

            foreach (KeyValuePair<int, string> param in Params)
            {
                string key = GetKey(param.Key, param.Value);

                sb.Append(key + "=" + param.Value + "&");
            }

            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// The listed keys get the "sh" prefix and all others get "s", so 3000 becomes "sh3000" and
        /// 5 becomes "s5".
        /// </summary>
        public static string GetKey(int key, string value)
        {
            var logged = false;

            switch (key)
            {
                case 1000:
                case 1004:
                case 1501:
                case 2037:
                case 2903:
                case 3000:
                case 4005:
                case 4007:
                case 4009:
                case 5011:
                case 5012:
                case 7004:
                case 7007:
                    logged = true;
                    break;
            }

            if (logged)
            {
                return $"sh{key}";
            }

            return $"s{key}";

        }
        #endregion
    }
}
