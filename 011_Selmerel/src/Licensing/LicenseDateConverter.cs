/*
 * Packs a calendar date into 16 bits, 4 for the month, 5 for the day and 7 for a year counted from
 * 2000, and separately holds a 16-bit day count. It converts between these bit arrays and
 * integers, storing each field least significant bit first. LicenseKeyNetCore passes the same 16
 * key bits to both SetDate and SetTimedDays, so one field can be read either as a date or as a
 * number of days.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Licensing
{
    public class LicenseDateConverter
    {
        // total bits 4
        private bool[] month = new bool[4];

        // total bits 5
        private bool[] day = new bool[5];

        // total bits 7
        private bool[] year = new bool[7];

        /// <summary>
        /// Holds a count from 0 to 65535 days.
        /// </summary>
        private bool[] timedDays = new bool[16];

        /// <summary>
        /// Concatenates the fields as month, day, year, the same order that SetDate(bool[]) reads
        /// back.
        /// </summary>
        public bool[] GetArray()
        {
            List<bool> bits = new List<bool>();
            bits.AddRange(month);
            bits.AddRange(day);
            bits.AddRange(year);
            return bits.ToArray();
        }

        public bool[] GetTimedArray()
        {
            return timedDays;
        }

        /// <summary>
        /// Adds 2000 to the year field. An impossible date, such as month 13 to 15, day 0, or a day
        /// past the end of the month, returns DateTime.MinValue instead of throwing. For example,
        /// month bits 1,0,1,1 decode to 13 and give MinValue.
        /// </summary>
        public DateTime GetDate()
        {
            try
            {
                return new DateTime(GetYear() + 2000, GetMonth(), GetDay());
            }
            catch (ArgumentOutOfRangeException AOORex)
            {
                return DateTime.MinValue;
            }
        }

        public int GetMonth()
        {
            return BoolArrayToInt(month);
        }

        public int GetDay()
        {
            return BoolArrayToInt(day);
        }

        public int GetYear()
        {
            return BoolArrayToInt(year);
        }

        public int GetTimedDays()
        {
            return BoolArrayToInt(timedDays);
        }

        public void SetDate(int m, int d, int y)
        {
            IntToBoolArray(ref month, m);
            IntToBoolArray(ref day, d);
            IntToBoolArray(ref year, y);
        }

        /// <summary>
        /// Reads bits 0–3 as the month, 4–8 as the day and 9–15 as the year. The array needs at
        /// least 16 entries, and any extra entries are ignored.
        /// </summary>
        public void SetDate(bool[] bits)
        {
            int count = 0;
            for (int i = 0; i < month.Length; i++)
            {
                month[i] = bits[count];
                count++;
            }

            for (int i = 0; i < day.Length; i++)
            {
                day[i] = bits[count];
                count++;
            }

            for (int i = 0; i < year.Length; i++)
            {
                year[i] = bits[count];
                count++;
            }
        }

        public void SetTimedDays(int days)
        {
            IntToBoolArray(ref timedDays, days);
        }

        /// <summary>
        /// Uses the same first 16 positions that SetDate reads, which is why one key field yields
        /// both readings.
        /// </summary>
        public void SetTimedDays(bool[] bits)
        {
            int count = 0;
            for (int i = 0; i < timedDays.Length; i++)
            {
                timedDays[i] = bits[count];
                count++;
            }
        }

        /// <summary>
        /// Writes the low bits of input into the existing array, least significant first, and drops
        /// anything higher. SetTimedDays(70000) therefore stores 4464, which is 70000 − 65536.
        /// </summary>
        private void IntToBoolArray(ref bool[] bits, int input)
        {
            int count = bits.Length;
            for (int i = 0; i < count; i++)
            {
                bits[i] = ((input & 1) == 1 ? true : false);
                input >>= 1;
            }
        }

        /// <summary>
        /// Bit i adds 2^i, so {1,0,1,1} gives 1 + 4 + 8 = 13.
        /// </summary>
        private int BoolArrayToInt(bool[] bits)
        {
            var num = 0;
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                    num |= (1 << i);
            }
            return num;
        }
    }
}
