/*
 * Builds one wire frame from a command string: the binary payload gets a compressed length prefix
 * and a CRC16 over prefix and payload, stored high byte first. Escaping then doubles each 0x0a and
 * puts a lone 0x0a in front as the start marker. A 0x00 follows when the frame ends in 0x0a, so
 * the decoder can close its pending run.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace JaldaLin
{
    public static class BinEncoder
    {
        public static byte[] StringToBin(string sendstring)
        {

            byte[] bytes = BinSendStringConverter.Convert(sendstring);



            UInt16 length = (UInt16)bytes.Length;

            List<byte> message = new List<byte>();
            foreach (byte item in CompressedNumberFormat.Compress(length))
                message.Add(item);

            foreach (byte item in bytes)
                message.Add(item);

            UInt16 cksum = (UInt16)SelmerelUtils.Crc16(message.ToArray(), message.Count);
            message.Add((byte)(cksum >> 8));
            message.Add((byte)(cksum & 0xFF));

            bytes = BinEscaper.EscapeBytes(message.ToArray());

            message.Clear();
            message.Add(10);

            foreach (byte item in bytes)
                message.Add(item);

            if (message[message.Count - 1] == 10)
                message.Add(0);

            return message.ToArray();
        }
    }
}
