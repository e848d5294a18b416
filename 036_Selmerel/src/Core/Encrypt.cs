/*
 * Provides static text-encryption helpers: Rijndael encryption of strings and files with a
 * process-wide key and IV, carried as upper-case hex text; MD5 hashes as hex or Base64; a
 * reversible character substitution for short strings; and a compact date code. The static
 * constructor builds the key and IV from ASCII constants, then builds the substitution, year and
 * month tables, each decode table being the inverse of its encode table. SetKey and SetIV replace
 * the key material for all later calls. Decrypt and DecryptStream undo DoEncrypt only while the
 * same key and IV are in place.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Selmerel.Core
{
	public static class Encrypt
	{
		private static byte[] _Key;
		private static byte[] _IV;
		private static readonly RijndaelManaged _rijAlgo = new();
        private static StringDictionary _stringEncMap;
		private static StringDictionary _stringDecMap;
        private static StringDictionary _stringYrMap;
        private static StringDictionary _stringMthMap;
        private static StringDictionary _stringYrDecMap;
        private static StringDictionary _stringMthDecMap;

        #region Constructors

        static Encrypt()
        {
            const string key = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";
            const string iv = "IV_PLACEHOLDER16";
            // The ASCII bytes are used directly, one byte per character. Rijndael accepts 16-, 24-
            // or 32-byte keys and needs a 16-byte IV at its default block size.
            _Key = ConvStrToBA(key);
            _IV = ConvStrToBA(iv);
            CreateMap();
        }
        #endregion

        #region privateMethods
        public static byte[] ConvStrToBA(string str)
        {
            return Encoding.ASCII.GetBytes(str);
        }

        public static string ConvBAToStr(byte[] byteArr)
        {
            return Encoding.ASCII.GetString(byteArr);
        }

        private static string GetBAString(byte[] byteArr)
        {
            StringBuilder str = new();

            for (int i = 0; i < byteArr.Length; i++)
            {
                // X2 gives two upper-case hex digits per byte, so byte 10 becomes "0A" and the
                // text is twice the byte count.
                str.Append(byteArr[i].ToString("X2"));
            }

            return str.ToString();
        }

        private static byte[] GetStringBA(string str)
        {
            // Expects an even length, which Decrypt checks before calling. "0AFF" gives {10, 255},
            // and a non-hex pair makes Convert.ToByte throw.
            byte[] byteArr = new byte[str.Length / 2];
            int j = 0;
            for (int i = 0; i < str.Length; i += 2)
            {
                byteArr[j] = Convert.ToByte(str.Substring(i, 2), 16);
                j += 1;
            }
            return byteArr;
        }
        #endregion

        public static DateTime DecodeDate(string dateStr)
        {
            try
            {
                // Reads a five-character code: two characters of year, one of month, then two day
                // digits. It builds "month/day/year" for Convert.ToDateTime, which parses with the
                // current culture. A missing table key yields null from StringDictionary, and that
                // or a short string ends in the CPException.
                return Convert.ToDateTime(_stringMthMap[dateStr.Substring(2, 1).ToUpper()] + "/" + dateStr.Substring(3, 2) + "/" + _stringYrMap[dateStr.Substring(0, 2).ToUpper()]);
            }
            catch
            {
                throw new CPException("Invalid Date!");
            }

        }

        public static string EncodeDate(DateTime dateTime)
        {
            // These lookups sit outside the try. A year missing from the table yields null, which
            // concatenates as empty, so the code comes out shorter rather than failing.
            string dateStr = _stringYrDecMap[dateTime.Year.ToString()] + _stringMthDecMap[dateTime.Month.ToString()];
            try
            {
                // Pads the day to two digits, so day 7 becomes "07" and DecodeDate can read a
                // fixed two-character day.
                if (dateTime.Day.ToString().Length == 1)
                    dateStr += "0" + dateTime.Day.ToString();
                else
                    dateStr += dateTime.Day.ToString();
            }
            catch
            {
                throw new CPException("Invalid Date!");
            }

            return dateStr.Trim();
        }

        public static string ComputeMD5(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                StringBuilder sb = new ();
                for (int i = 0; i < hash.Length; i++)
                {
                    // x2 gives lower-case hex, so the result is always 32 characters for MD5's 16
                    // bytes.
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static string ComputeMD5_Base64(string str)
        { 
            MD5CryptoServiceProvider _md5Hasher = new MD5CryptoServiceProvider();

            using (Stream s = new MemoryStream())
            {
                // StreamWriter's default encoding is UTF-8 without a byte-order mark. Flushing and
                // rewinding are needed, or ComputeHash would read an empty stream.
                StreamWriter sw = new StreamWriter(s);
                sw.Write(str);
                sw.Flush();
                s.Position = 0;

                return Convert.ToBase64String(_md5Hasher.ComputeHash(s));

            }
        }
        /// <summary>
        /// Encrypts a file with Rijndael
        /// </summary>
        /// <param name="inputFile">input file to be encrypted</param>
        /// <param name="outputFile">encrypted file</param>
        public static void FileEncrypt(string inputFile, string outputFile)
        {

            // Reads the whole file into memory. An empty file makes DoEncrypt throw.
            string strInput = DoEncrypt(FilePath.ReadAllText(inputFile, null));

            //write to file
            FilePath.WriteAllText(outputFile, strInput, null);
        }

        /// <summary>
        ///	File Decryption with Rijndael
        /// </summary>
        public static void FileDecrypt(string inputFile, string outputFile)
        {
            // read from file
            string dataToDecrypt = Decrypt(FilePath.ReadAllText(inputFile, null));

            //write to file
            FilePath.WriteAllText(outputFile, dataToDecrypt, null);
        }

        ///<Summary>
        ///					Set De-encrypt KEY Rijndael Encryption key
        ///					<param name="Des_Key">1)32 Characters</param>
        ///</Summary>
        public static byte[] SetKey
        {
            // Static, so the new key applies to every later encrypt and decrypt in the process.
            set { _Key = value; }
        }

        /// <Summary>
        ///					Set De-encrypt IV Rijndael Encryption Initalization vector
        ///					<param name="Des_IV">1)16 Characters</param>
        ///</Summary>
        public static byte[] SetIV
        {
            set { _IV = value; }
        }

        /// <summary>
        /// Rijndael Encryption Algorithm
        /// </summary>
        /// <param name="strData">String to Encrypt with Rijndael</param>
        /// <returns>Encrypted String</returns>
        public static string DoEncrypt(string strData)
        {
            if (String.IsNullOrEmpty(strData))
                throw new CPException("Invalid string to encrypt!");
            CheckKeyIV();
            // RijndaelManaged defaults to CBC mode with PKCS7 padding, and Decrypt relies on the
            // same defaults.
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Key = _Key;
                aes.IV = _IV;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream ctStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(ctStream))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(strData);
                        }
                        // Disposing the writer closes the CryptoStream, which writes the final
                        // padded block, so ToArray must come after the writer's using block.
                        // MemoryStream.ToArray still works after the stream is closed.
                        return GetBAString(mStream.ToArray());
                    }
                }
            }
        }

        
		public static Stream DecryptStream(Stream stream)
		{
            // The input stream must be seekable because it is rewound before reading.
            stream.Position = 0;
			string dataToDecrypt = Decrypt(CPStreamReader.Create(stream).ReadToEnd());
			// The caller owns the returned stream. The writer is not disposed, so the stream stays
			// open and is rewound for reading.
			var writeStream = new MemoryStream();
			StreamWriter writeTowrite = new StreamWriter(writeStream);
			writeTowrite.Write(dataToDecrypt);
			writeTowrite.Flush();
			writeStream.Position = 0;
			return writeStream;
		}
	
        /// <summary>
        /// Rijndael Decryption Algorithm 
        /// </summary>
        /// <param name="strTemp">String to Decrypt with Rijndael</param>
        /// <returns>Decrypted String</returns>
        public static string Decrypt(string strTemp)
        {
            CheckKeyIV();
            // Empty or odd-length text cannot be hex-encoded ciphertext and is rejected before
            // parsing.
            if (String.IsNullOrEmpty(strTemp) || ((strTemp.Length % 2) != 0))
                throw new CPException("Invalid string to decrypt!");

            byte[] strData;
            try
            {
                strData = GetStringBA(strTemp);
            }
            catch
            {
                throw new CPException("Invalid string to decrypt!");
            }
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Key = _Key;
                aes.IV = _IV;

                // With a different key or IV, the padding check usually fails during ReadToEnd,
                // and that CryptographicException is not wrapped in CPException.
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream msDecrypt = new MemoryStream(strData))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            string decString = srDecrypt.ReadToEnd();
                            
                            // NUL characters are stripped from the decrypted text.
                            return decString.Replace("\0", "");
                        }
                    }
                }
            }
        }

        private static void CheckKeyIV()
        {
            if (_Key == null || _IV == null)
                throw new CPException("Rijndael KEY/IV cannot be null!");
        }
        #region Password Handling

        public static string EncryptString(string str)
        {
            if (_stringEncMap == null)
                throw new CPException("String map cannot be null.");

            string password = string.Empty;
            string newStr = string.Empty;

            for (int i = 0; i < str.Length; i++)
            {
                password = str.Substring(i, 1);
                // Each character's upper-cased, trimmed form is looked up. Unmapped characters are
                // kept upper-cased, so case is lost, and the output length equals the input
                // length.
                if (_stringEncMap.ContainsKey(password.ToUpper().Trim()))
                {
                    newStr += _stringEncMap[password];
                }
                else
                {
                    newStr += password.ToUpper();
                }
            }
            // Reversing the whole output means DecryptString must map each character and then
            // reverse again to restore the order.
            return ReverseString(newStr);
        }

        public static string DecryptString(string str)
        {
            if (_stringDecMap == null)
                throw new CPException("String map cannot be null.");
            string password = string.Empty;
            string newStr = string.Empty;

            for (int i = 0; i < str.Length; i++)
            {
                password = str.Substring(i, 1);
                // Uses the inverse table, so mapping and then reversing undoes EncryptString for
                // characters in the table, with letters returned upper-case.
                if (_stringDecMap.ContainsKey(password.ToUpper().Trim()))
                {
                    newStr += _stringDecMap[password];
                }
                else
                {
                    newStr += password.ToUpper();
                }
            }
            return ReverseString(newStr);
        }

        private static string ReverseString(string str)
        {
            char[] tmpStr = str.ToCharArray();
            string reversedStr = "";
            for (int i = tmpStr.Length - 1; i >= 0; i--)
            {
                reversedStr += tmpStr[i];
            }
            return reversedStr;
        }


        private static void CreateMap()
        {
            _stringEncMap = new StringDictionary();
            _stringEncMap.Add("A", "Q");
            _stringEncMap.Add("B", "6");
            _stringEncMap.Add("C", "M");
            _stringEncMap.Add("D", "L");
            _stringEncMap.Add("E", "K");
            _stringEncMap.Add("F", "2");
            _stringEncMap.Add("G", "7");
            _stringEncMap.Add("H", "P");
            _stringEncMap.Add("I", "T");
            _stringEncMap.Add("J", "1");
            _stringEncMap.Add("K", "3");
            _stringEncMap.Add("L", "8");
            _stringEncMap.Add("M", "W");
            _stringEncMap.Add("N", "X");
            _stringEncMap.Add("O", "Y");
            _stringEncMap.Add("P", "4");
            _stringEncMap.Add("Q", "9");
            _stringEncMap.Add("R", "B");
            _stringEncMap.Add("S", "C");
            _stringEncMap.Add("T", "D");
            _stringEncMap.Add("U", "5");
            _stringEncMap.Add("V", "0");
            _stringEncMap.Add("W", "F");
            _stringEncMap.Add("X", "O");
            _stringEncMap.Add("Y", "J");
            _stringEncMap.Add("Z", "G");
            _stringEncMap.Add("1", "N");
            _stringEncMap.Add("2", "S");
            _stringEncMap.Add("3", "Z");
            _stringEncMap.Add("4", "A");
            _stringEncMap.Add("5", "I");
            _stringEncMap.Add("6", "V");
            _stringEncMap.Add("7", "R");
            _stringEncMap.Add("8", "U");
            _stringEncMap.Add("9", "E");
            _stringEncMap.Add("0", "H");

            _stringDecMap = new StringDictionary();
            // Builds the inverse by swapping keys and values, so the encode values must be unique.
            // A duplicate would make Add throw inside the static constructor and leave the whole
            // class unusable.
            foreach (string str in _stringEncMap.Keys)
            {
                _stringDecMap.Add(_stringEncMap[str.ToUpper()].ToUpper(), str.ToUpper());
            }

            _stringYrMap = new StringDictionary();
            _stringYrMap.Add("AA", "2003");
            _stringYrMap.Add("AB", "2004");
            _stringYrMap.Add("AC", "2005");
            _stringYrMap.Add("AD", "2006");
            _stringYrMap.Add("AE", "2007");
            _stringYrMap.Add("AF", "2008");
            _stringYrMap.Add("AG", "2009");
            _stringYrMap.Add("AH", "2010");
            _stringYrMap.Add("AI", "2011");
            _stringYrMap.Add("AJ", "2012");
            _stringYrMap.Add("AK", "2013");
            _stringYrMap.Add("AL", "2014");
            _stringYrMap.Add("AM", "2015");
            _stringYrMap.Add("AN", "2016");
            _stringYrMap.Add("AO", "2017");
            _stringYrMap.Add("AP", "2018");
            _stringYrMap.Add("AQ", "2019");
            _stringYrMap.Add("AR", "2020");
            _stringYrMap.Add("AS", "2021");

            _stringYrDecMap = new StringDictionary();
            // Inverse year table used by EncodeDate, so only the years listed above can be
            // encoded.
            foreach (string str in _stringYrMap.Keys)
            {
                _stringYrDecMap.Add(_stringYrMap[str.ToUpper()].ToUpper(), str.ToUpper());
            }

            _stringMthMap = new StringDictionary();
            _stringMthMap.Add("A", "1");
            _stringMthMap.Add("B", "2");
            _stringMthMap.Add("C", "3");
            _stringMthMap.Add("D", "4");
            _stringMthMap.Add("E", "5");
            _stringMthMap.Add("F", "6");
            _stringMthMap.Add("G", "7");
            _stringMthMap.Add("H", "8");
            _stringMthMap.Add("I", "9");
            _stringMthMap.Add("J", "10");
            _stringMthMap.Add("K", "11");
            _stringMthMap.Add("L", "12");

            _stringMthDecMap = new StringDictionary();
            // Inverse month table keyed by month number as text, as produced by
            // DateTime.Month.ToString().
            foreach (string str in _stringMthMap.Keys)
            {
                _stringMthDecMap.Add(_stringMthMap[str.ToUpper()].ToUpper(), str.ToUpper());
            }

        }
        #endregion                
    }
}
