/*
 * Decodes a 28-character licence key body into package, settings, features, tier, client limit and
 * expiry. The first three characters give a seed in the plain alphabet. The seed unshuffles the
 * rest and builds a shuffled alphabet, in which the next three characters give the client limit
 * and the remainder forms one base-24 number. That number becomes a bit string whose check bits
 * are verified and removed, and ReadKey slices the remaining bits into fixed fields over the
 * defaults set by DefaultSettings.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Licensing;
using Selmerel.DataContracts;
using Selmerel.Packaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using static Selmerel.Licensing.LicenseKeyConstants;

namespace Selmerel.Licensing
{
    public class LicenseKeyNetCore
    {
        public const int KEY_LENGTH = 28;
        private Random _RandomSeeder;

        public LicenseKeyNetCore()
        {
            DefaultSettings();
            _RandomSeeder = new Random();
        }

        public string PackagePrefix { get; set; }
        public DateTime ExpirationDate { get; set; }
        public int ExpirationTimedDays { get; set; }
        public int ClientLimit { get; set; } = NUM_CLIENT_MAX;
        public int Package { get; set; }
        public bool[] Settings { get; set; }
        public bool[] Features { get; set; }
        public int Tier { get; set; }
        public void DefaultSettings()
        {
            // set default settings
            ExpirationDate = DateTime.Now;
            ExpirationTimedDays = 0;
            // These arrays are allocated here and ReadKey copies into them, so they must keep at
            // least 16 and 40 entries.
            Settings = new bool[SIZE_SETTINGS];
            Features = new bool[SIZE_FEATURES];
            Tier = 0; // default to free/standard options
            ClientLimit = NUM_CLIENT_MAX;
            Package = 0; // default to core engine
        }

        public bool CorrectKeyLength(string key)
        {
            if (key.Length == KEY_LENGTH)
                return true;
            return false;
        }

        /// <summary>
        /// A dash is accepted only at every fifth position (indexes 4, 9, 14 and so on), which
        /// means groups of four. Every other character must be in the unshuffled alphabet. An empty
        /// string passes.
        /// </summary>
        public bool ValidCharacters(string key)
        {
            for (int i = 0; i < key.Length; i++)
            {
                var c = key[i];
                if (c == '-')
                {
                    if ((i + 1) % 5 != 0)
                        return false;
                }
                else if (validChars.Contains<char>(c) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fixed layout of the bits after check-bit removal: 0–15 date, 16–31 package, 32–47
        /// settings, 48–87 features, 88–91 tier. Fewer than 92 bits makes Array.Copy throw.
        /// </summary>
        public void ReadKey(string key)
        {
            // converterts the string key to array of bool 

            bool[] bits = KeyStringToBits(key);

            bool[] date = new bool[SIZE_DATE];
            Array.Copy(bits, 0, date, 0, SIZE_DATE);

            // Get package from key

            bool[] package = new bool[SIZE_PACKAGE];
            Array.Copy(bits, SIZE_DATE, package, 0, SIZE_PACKAGE);
            Package = BoolArrayToInt(package);

            Array.Copy(bits, SIZE_DATE + SIZE_PACKAGE, Settings, 0, SIZE_SETTINGS);
            Array.Copy(bits, SIZE_DATE + SIZE_PACKAGE + SIZE_SETTINGS, Features, 0, SIZE_FEATURES);
            bool[] tier = new bool[SIZE_TIER];
            Array.Copy(bits, SIZE_DATE + SIZE_PACKAGE + SIZE_SETTINGS + SIZE_FEATURES, tier, 0, SIZE_TIER);
            Tier = BoolArrayToInt(tier);

            #region Get Expiration Date
            // Get license expiration date
            LicenseDateConverter converter = new LicenseDateConverter();
            // The same 16 date bits are read both as a calendar date and as a day count.
            // SetServerKey chooses between them through the IsTimeLimit setting.
            converter.SetDate(date);
            converter.SetTimedDays(date);
            ExpirationDate = converter.GetDate();
            ExpirationTimedDays = converter.GetTimedDays();
            #endregion
        }

        // Converts KeyString to array of Bool
        public bool[] KeyStringToBits(string key)
        {
            // get how the characters where shuffled
            string chars = key.Substring(0, 3);
            string keySection = key.Substring(3);

            // Get back seed value
            var seed = ConvertStringToInt(chars, LicenseKeyConstants.validChars);

            // Unscramble keys, (remove shuffle)
            keySection = LicenseKeyConstants.UnShuffleChars((int)seed, keySection).ToString();

            // rebuild the shuffled valid chars
            char[] validChars = LicenseKeyConstants.ShuffleValidChars((int)seed);

            // get client limit
            const int clientLimitSize = 3;
            var clientStr = keySection.Substring(0, clientLimitSize);
            ClientLimit = (int)ConvertStringToInt(clientStr, validChars);
            keySection = keySection.Substring(clientLimitSize);

            //// convert to bits
            BigInteger keyBigInt = ConvertStringToInt(keySection, validChars);
            var bitString = ConvertIntToBinary(keyBigInt);
            bool[] bits = ConvertBitStringToBoolArray(bitString);

            // remove check bits
            bits = RemoveCheckBitsFromBoolArray(bits).ToArray();

            return bits;
        }

        /// <summary>
        /// Little-endian base conversion: the first character is the least significant digit. For
        /// example, "BC" in the plain alphabet is 7 + 8 × 24 = 199.
        /// </summary>
        private BigInteger ConvertStringToInt(string number, char[] randomizedValidChars)
        {
            // convert to int based on randomized valid chars
            BigInteger result = 0;
            BigInteger multiplier = 1;

            for (int i = 0; i < number.Length; i++)
            {
                char c = number[i];
                int num = randomizedValidChars.IndexOf(c);
                result += num * multiplier;
                multiplier *= randomizedValidChars.Length;
            }

            return result;
        }

        /// <summary>
        /// Writes the most significant bit first and pads to 92 characters; a longer number keeps
        /// all its bits. For example, 6 becomes "110" preceded by 89 zeros.
        /// </summary>
        internal string ConvertIntToBinary(BigInteger num)
        {
            int mod;
            string output = "";
            while (num > 0)
            {
                mod = (int)(num % 2);
                num /= 2;
                output = mod + output;
            }
            output = output.PadLeft(TOTAL_SIZE - SIZE_CHECKBITS, '0');
            return output;
        }

        private bool[] ConvertBitStringToBoolArray(string bitString)
        {
            char[] chars = bitString.ToCharArray();
            bool[] output = new bool[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                var c = chars[i];
                output[i] = c == '1' ? true : false;
            }
            return output;
        }

        private List<bool> RemoveCheckBitsFromBoolArray(bool[] bits)
        {
            List<bool> output = new List<Boolean>();
            int count = 0;
            int index = 0;
            // Check bits sit every bits.Length/6 positions, starting at 0. For 92 bits that is
            // every 15th position: 0, 15, … 90.
            int checkIndex = bits.Length / 6;
            for (int i = 0; i < bits.Length; i++)
            {
                if (i % checkIndex == 0) // check bit
                {
                    // A check bit must be 1 when the data bits since the previous check bit hold
                    // an even number of ones, and 0 when odd, so position 0 must always be 1. Data
                    // after the last check bit is not verified.
                    if (bits[i] == (count % 2 == 1))
                        throw new Exception("Invalid Key");
                    count = 0;
                    index = 0;
                }
                else
                {
                    if (bits[i])
                        count++;
                    output.Add(bits[i]);
                    index++;
                }
            }
            return output;
        }

        /// <summary>
        /// Least significant bit first, matching LicenseDateConverter.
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
