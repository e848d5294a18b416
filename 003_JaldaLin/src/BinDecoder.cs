/*
 * Reassembles frames from a byte stream that may arrive split across calls, checks each frame's
 * CRC and turns its payload into XML reply text. The partial frame and the run of pending 0x0a
 * bytes are kept in static fields, so state carries over between calls and every received byte
 * must pass through here in order. A call returns one reply block for each frame it completes, or
 * an empty string if it completes none.
 */
using System.Collections.Generic;
using System.Text;
using System;

namespace JaldaLin
{
public static class BinDecoder
{
    private const string XML_PREFIX = "<?xml version=\"1.0\" ?>\n<reply>\n";
    private const string XML_SUFFIX = "</reply>\n";

    /// <summary>
    /// Holds the unescaped bytes of the frame being assembled: length prefix, payload, then two CRC
    /// bytes.
    /// </summary>
    public static List<byte> _bytes = new List<byte>();
    /// <summary>
    /// Length of the current run of 0x0a bytes; a run is only interpreted once another byte follows
    /// it, which may happen in a later call.
    /// </summary>
    private static int _startEscapeChars = 0;    

    public static string BinToString(byte[] bytes)
    {
        StringBuilder xml_string = new StringBuilder();
        ushort message_length = 0;
        int message_position_offset = 0;
        int message_position = 0;

        foreach (byte b in bytes)
        {
            if (b.Equals(10))
            {
                _startEscapeChars++;
                continue;
            }

            int escapedChars = _startEscapeChars / 2;

            // An odd run contains the single 0x0a that starts a frame, so the partial frame is
            // dropped; a run of 3 starts a frame whose first byte is a literal 0x0a.
            if (_startEscapeChars % 2 == 1)
            {
                _bytes.Clear();
                message_length = 0;
            }


            _startEscapeChars = 0;

            for (int i = 0; i < escapedChars; i++)
            {
                _bytes.Add(10);
            }


            _bytes.Add(b);


            // The length prefix may take two bytes, so it is read only once two bytes are
            // buffered.
            if (_bytes.Count >= 2)
            {
                if (message_length == 0)
                {
                    byte bl1 = _bytes[0];
                    byte bl2 = 0;

                    message_position_offset = (bl1 > 127 ? 2 : 1);

                    if (message_position_offset == 2)
                    {
                        bl2 = _bytes[1];
                    }

                    message_length = CompressedNumberFormat.Decompress2(bl1, bl2);

                    // Full frame size; a 5-byte payload with a one-byte prefix gives 1 + 5 + 2 =
                    // 8.
                    message_position = message_position_offset + message_length + 2;
                }

                if (_bytes.Count > message_position)
                {
                    // One extra byte is accepted only as the 0x00 that the encoder appends after a
                    // trailing 0x0a; any other overrun discards the frame.
                    if (_bytes.Count == message_position + 1 && _bytes[message_position] == 0 && _bytes[message_position - 1] == 10)
                    {
                        _bytes.RemoveAt(message_position);
                    }
                    else
                    {
                        _startEscapeChars = 0;
                        _bytes.Clear();
                        message_length = 0;
                        continue;
                    }
                }

                if (_bytes.Count == message_position)
                {
                    //NEED TO CALCULATE THE CRC
                    ushort crc = (ushort)SelmerelUtils.Crc16(_bytes.ToArray(), _bytes.Count - 2);
                    byte high = (byte)((crc >> 8) & 0xFF);
                    byte low = (byte)(crc & 0xFF);

                    // The CRC is stored high byte first. A mismatch discards the frame.
                    if (high != _bytes[_bytes.Count - 2] || low != _bytes[_bytes.Count - 1])
                    {
                        //INVALID CRC
                        _bytes.Clear();
                        message_length = 0;
                        continue;
                    }

                    //REMOVE BYTES FOR MESSAGE SIZE
                    for (int i = 0; i < message_position_offset; i++)
                    {
                        _bytes.RemoveAt(0);
                    }

                    _bytes.RemoveAt(_bytes.Count - 1);
                    _bytes.RemoveAt(_bytes.Count - 1);


                    string message = BinReceiveStringConverter.Convert(_bytes.ToArray());

                    xml_string.Append(XML_PREFIX);
                    xml_string.Append(message);
                    xml_string.Append(XML_SUFFIX);

                    _bytes.Clear();

                    message_length = 0;
                }


            }

        }


        return xml_string.ToString();
    }
}
}
