/*
 * Chooses between framed binary and plain ASCII for outgoing and incoming telegrams, reading the
 * static Enabled flag at each call.
 */
using System.Text;

namespace JaldaLin
{
    public static class BinModeHelper
    {
        /// <summary>
        /// False until set, so ASCII mode is the default.
        /// </summary>
        public static bool Enabled;

        public static byte[] EncodeTelegram(string sendstring)
        {
            byte[] bytes = null;
            if (Enabled)
                bytes = BinEncoder.StringToBin(sendstring);
            else
                bytes = Encoding.ASCII.GetBytes(sendstring);

            return bytes;
        }

        public static string DecodeTelegram(byte[] bytes)
        {
            string receiveString = null;
            if (Enabled)
                receiveString = BinDecoder.BinToString(bytes);
            else
                receiveString = Encoding.ASCII.GetString(bytes, 0, bytes.Length);

            return receiveString;
        }

        /// <summary>
        /// In binary mode the byte goes to the stateful decoder and usually yields an empty string
        /// until it completes a frame; in ASCII mode it is cast straight to a character.
        /// </summary>
        public static string DecodeTelegram(byte oneByte)
        {
            string receiveString = null;

            if (Enabled)
            {
                receiveString = BinDecoder.BinToString(new byte[] { oneByte });
            }
            else
            {
                receiveString = ((char)oneByte).ToString();
            }

            return receiveString;
        }
    }
}
